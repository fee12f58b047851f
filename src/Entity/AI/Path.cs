/*
 * Holds an ordered route built from this object's child transforms and hands out the current
 * waypoint, advancing when a position comes within 3 units. Reaching the last node raises
 * EndOfPathEvent, which followers use to loop or stop.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Entity.AI
{
    public class Path : MonoBehaviour
    {
        public List<Transform> nodes;
        int currentNodeIndex = 0;
        public UnityEvent EndOfPathEvent = new UnityEvent ();

        void Awake ()
        {
            nodes = new List<Transform> ();
            ReloadPath ();
        }

        public void ReloadPath ()
        {
            // Rebuilds from the children in hierarchy order and restarts at the first node; the
            // list must be non-empty before GetCurrentNode is called.
            nodes.Clear ();

            foreach (Transform node in transform) {
                nodes.Add (node);
            }

            currentNodeIndex = 0;
        }

        public Vector3 GetCurrentNode (Vector3 position)
        {
            var curTF = nodes [currentNodeIndex];
            var curDist = Vector3.Distance (position, curTF.position);

            // Within 3 units the index moves on and the new node is returned in the same call.
            if (curDist < 3) {
                Debug.Log ("cur node was: " + curTF);
                if (currentNodeIndex < Length - 1) {
                    currentNodeIndex++;
                    Debug.Log ("currentNodeIndex was: " + (currentNodeIndex - 1) + " now: " + currentNodeIndex + " length: " + Length);
                    curTF = nodes [currentNodeIndex];
                    Debug.Log ("cur node now: " + curTF);
                } else {
                    Debug.Log ("Reached end of path");
                    // The index stays on the last node, so this fires again on every call made
                    // while still within 3 units.
                    EndOfPathEvent.Invoke ();
                }
            }

            return curTF.position;
        }

        public int Length {
            get {
                return nodes.Count;
            }
        }

        #region MonoBehaviour

        void OnDrawGizmos ()
        {
            Vector3 diff;
            var originalColor = Gizmos.color;
            Gizmos.color = Color.magenta;
            // Draws one ray per consecutive pair, so n nodes give n - 1 segments.
            for (int i = 0; i < nodes.Count - 1; i++) {
                var start = nodes [i].position;
                var end = nodes [i + 1].position;
                diff = end - start;
                Gizmos.DrawRay (start, diff);
            }
            Gizmos.color = originalColor;
        }

        #endregion MonoBehaviour
    }
}
