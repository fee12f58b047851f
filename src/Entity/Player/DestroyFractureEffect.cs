/*
 * Swaps a ship's intact mesh for its pre-built fractured version. Start caches the first
 * FracturedObject found among the children, including inactive ones. Either Fracture overload then
 * hides mainMesh and activates that object, logging timestamps around the swap.
 */
using System;
using UnityEngine;
using Utility;

namespace Entity.Player
{
    public class DestroyFractureEffect : MonoBehaviour
    {
        public GameObject mainMesh;
        private FracturedObject fracturedObject;
        private GameObject fractureMeshParent;

        private void Start()
        {
            // Inactive children are searched because the fractured mesh stays hidden until
            // Fracture is called. If there is none, the [0] index throws.
            fracturedObject = GetComponentsInChildren<FracturedObject>(true)[0];
            fractureMeshParent = fracturedObject.gameObject;
        }

        public void Fracture(Vector3 velocity)
        {
            Debug.Log(DateTime.Now.ToString("HH:mm:ss.fff") + " fracture start");
            
            mainMesh.SetActive(false);
            fractureMeshParent.SetActive(true);
            // Draws a green line five times the velocity back from the ship, visible in the Scene
            // view for 50 seconds.
            Debug.DrawLine(transform.position, transform.position - velocity * 5f, Color.green, 50f);

            Debug.Log(DateTime.Now.ToString("HH:mm:ss.fff") + " fracture end");
        }
        
        public void Fracture()
        {
            Debug.Log(DateTime.Now.ToString("HH:mm:ss.fff") + " fracture start: " + gameObject);
            
            mainMesh.SetActive(false);
            fractureMeshParent.SetActive(true);

            Debug.Log(DateTime.Now.ToString("HH:mm:ss.fff") + " fracture end: " + gameObject);
        }
    }
}
