/*
 * Spins the object each frame about a random axis chosen in Start, at tumble times 100 over the
 * Rigidbody mass degrees per second, so heavier bodies turn slower.
 */
using UnityEngine;

public class AsteroidKineticRotateBySize : MonoBehaviour
{

    public float tumble= 2;
    private Vector3 randomSpin;
    private float mass;

    void Start()
    {
        mass = GetComponent<Rigidbody>().mass;
        randomSpin = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
    }

    void Update()
    {
        transform.Rotate(randomSpin, Time.deltaTime * (100 / mass) * tumble);
    }

}
