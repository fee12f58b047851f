/*
 * Gives the Rigidbody a random starting spin of at most tumble radians per second.
 */
using UnityEngine;

public class RandomRotator : MonoBehaviour
{
	public float tumble;
	
	void Start()
	{
		GetComponent<Rigidbody>().angularVelocity = Random.insideUnitSphere * tumble;
	}
}
