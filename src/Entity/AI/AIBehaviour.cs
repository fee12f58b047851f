/*
 * Base for an AI ship's steering behaviours. AIStateController gathers every one on its ship in
 * Start, each FixedUpdate runs the intention of the one whose GetState matches its currentState,
 * and listens to OnStateEndEvent, going Idle when the ended state is the current one.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Entity.AI
{
    /// <summary>
    /// Base of the steering behaviours that an AIStateController picks from by their state.
    /// </summary>
    public abstract class AIBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Transform target;

        protected AIStateController agent;

        public StateEvent OnStateEndEvent = new StateEvent ();

        [Serializable]
        public class StateEvent : UnityEvent<AIStateController.AiState>
        {
        }

        public Transform Target {
            get {
                return target;
            }
            set {
                target = value;
            }
        }

        #region MonoBehaviour Functions

        /// <summary>
        /// Subclasses that override Awake must call this one, or agent stays unset.
        /// </summary>
        public virtual void Awake ()
        {
            agent = GetComponent<AIStateController> ();
        }

        #endregion MonoBehaviour Functions

        public abstract SteeringIntention GetSteeringIntention ();

        public abstract AIStateController.AiState GetState ();
    }
}
