using System;
using UnityEngine;

namespace Events.Triggers
{
	/// <summary>
	/// Base for triggers. Listeners subscribe to Fired, and FireTrigger raises it.
	/// </summary>
	public abstract class TriggerBase : MonoBehaviour
	{
		/// <summary>
		/// Wether or not this script should be removed once the trigger fired. Note that this only happens when the trigger 
		/// actually triggered another script. It will not be destroyed if no other script is listening.
		/// </summary>
        [SerializeField, Tooltip("Wether or not this script should be removed once the trigger fired. Note that this only happens when the trigger actually triggered another script. It will not be destroyed if no other script is listening.")]
        private bool destroyWhenFired;

		/// <summary>
		/// The event that is fired when everything was set up correctly. We pass the message along in case the owner of the trigger needs it. By default no arguments are passed.
		/// </summary>
		public event EventHandler Fired;

		/// <summary>
		/// Getter and Setter for destroyWhenFired.
		/// </summary>
		public bool DestroyWhenFired
		{
			get { return destroyWhenFired; }
			set { destroyWhenFired = value; }
		}


		/// <summary>
		/// Called when the trigger was triggered. Note that we send EventArgs.Empty in this samples. For info on more derived classes please refer to those classes.
		/// </summary>
		/// <param name="sender">The trigger calling this function.</param>
		/// <param name="e">EventArgs passed. As it is an empty base one there should be no need to add more here.</param>
        internal void FireTrigger(object sender, EventArgs e)
		{
			// With no subscribers nothing fires, and the component isn't destroyed even if
			// destroyWhenFired is set.
			if (Fired != null)
			{
				Fired (sender, e);
			
				if (destroyWhenFired)
				{
					// This removes only this component, not its GameObject.
					Destroy (this);
				}
			}
		}
	}
}
