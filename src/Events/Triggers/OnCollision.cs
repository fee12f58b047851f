using System;
using UnityEngine;

namespace Events.Triggers
{
	/// <summary>
	/// Can be attached to GameObjects with a physics component. Will fire the event once the physics engine fires OnCollisionEnter.
	/// </summary>
	public class OnCollision : TriggerBase
	{
        [SerializeField, Tooltip("Additionally to the physics settings, this trigger can ignore collision on certain layers.")]
        private LayerMask collisionMask;

        public LayerMask CollisionMask
        {
            get { return collisionMask; }
            set { collisionMask = value; }
        }

        private void OnCollisionEnter(Collision collision)
		{
			// This passes only when the layer's bit is already in the mask. An empty mask fires
			// nothing.
			if (collisionMask == (collisionMask | (1 << collision.gameObject.layer)))
			{
				FireTrigger (this, new OnCollisionArgs(collision));
			}
		}
	}

	public class OnCollisionArgs: EventArgs {
		public OnCollisionArgs(Collision collision) {
			this.Collision = collision;
		}

		public Collision Collision { get; private set; }
	}
}
