/*
 * Carries one behaviour's steering request: a state tag, a movement direction, a facing direction,
 * a throttle and a weight. New instances start with zero movement and throttle and a weight of 1,
 * so a behaviour that returns one untouched asks for no motion.
 */
using UnityEngine;

namespace Entity.AI
{
    public class SteeringIntention
    {
        public SteeringIntention()
        {
            Movement = new Vector3(0f, 0f, 0f);
            Throttle = 0f;
            Weight = 1f;
        }

        public AIStateController.AiState state;

        public Vector3 Movement
        {
            get;
            set;
        }

        public bool RotationSet
        {
            get;
            private set;
        }

        private Vector3 rotationDirection;
        public Vector3 RotationDirection
        {
            get{ return rotationDirection;}
            set{ rotationDirection = value;}
        }
        public float Throttle
        {
            get;
            set;
        }

        public float Weight
        {
            get;
            set;
        }

        #region Overrides

        /// <summary>
        /// Lists every field on one line for debug logging.
        /// </summary>
        public override string ToString()
        {

            return string.Format(
                "State: {0}, Movement: {1}, RotationSet: {2}, Throttle: {3}, Weight: {4}, RotationDirection: {5}",
                state, Movement, RotationSet, Throttle, Weight, RotationDirection
            );
        }

        #endregion Overrides
    }
}
