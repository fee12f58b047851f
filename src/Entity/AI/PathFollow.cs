/*
 * Follows a Path by moving the inherited Seek target onto the path's current node on every
 * steering request. At the end of the path it either restarts from the first node or raises the
 * state's end event, depending on loop.
 */
using UnityEngine;

namespace Entity.AI
{
    [RequireComponent (typeof(Path))]
    public class PathFollow : Seek
    {
        public Path path;
        public bool loop;

        #region MonoBehaviour

        void Awake ()
        {
            base.Awake ();
            //note difference bw set in awake and update
            Target = new GameObject ().transform;
        }

        void Start ()
        {
            Target.position = path.GetCurrentNode (transform.position);
            path.EndOfPathEvent.AddListener (EndOfPath);
        }

        void OnEnable ()
        {
            print ("script was enabled");
            // Resets the path to its first node each time this component is enabled.
            path.ReloadPath ();
        }

        #endregion MonoBehaviour

        public override SteeringIntention GetSteeringIntention ()
        {
            Vector3 currentNode = path.GetCurrentNode (transform.position);
            Target.position = currentNode;

            return base.GetSteeringIntention ();
        }


        private void EndOfPath ()
        {
            if (loop) {
                // Reloading sets the index back to 0, so the next request aims at the first node
                // again.
                path.ReloadPath ();
            } else {
                OnStateEndEvent.Invoke (GetState ());
            }
        }

        public override AIStateController.AiState GetState ()
        {
            return AIStateController.AiState.PathFollow;
        }
    }
}
