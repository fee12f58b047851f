using System;
using System.Collections.Generic;
using Events.Triggers;
using UnityEngine;

namespace Events.Actions
{
	/// <summary>
	/// An action that listens to its triggers and is itself a trigger, so actions can chain.
	/// </summary>
	public abstract class ActionBase : TriggerBase
	{
		/// <summary>
		/// The list of triggers which this action will listen to. Add as many as you like and remove the unsused ones.
		/// </summary>
		[SerializeField]
		internal List<TriggerBase> triggers;

		/// <summary>
		/// True when at least one of the triggers was triggered and wasTriggered was not yet resetted this frame.
		/// </summary>
		internal bool wasTriggered;

		/// <summary>
		/// Getter for the triggers.
		/// </summary>
		public List<TriggerBase> Triggers
		{
			get { return triggers; }
		}

		/// <summary>
		/// Getter for wasTriggered.
		/// </summary>
		public bool WasTriggered
		{
			get { return wasTriggered; }
		}


        internal virtual void Awake()
		{
			// triggers must hold no null entries when Awake runs, or subscribing throws.
			foreach (var trigger in triggers)
			{
                trigger.Fired += OnTrigger;
			}

		}

		/// <summary>
		/// Updates the ActionBase. The override has to call the base.
		/// </summary>
        internal virtual void Update()
		{
			// Clears the per-frame flag. Overrides that skip the base call keep it set.
			wasTriggered = false;
		}

        internal void OnDestroy()
        {
            foreach (var trigger in triggers)
            {
                trigger.Fired -= OnTrigger;
            }
        }

		/// <summary>
		/// Called when at least one of the triggers was triggered. The override has to listen to the event.
		/// </summary>
		/// <param name="sender">The trigger calling this function.</param>
		/// <param name="e">Arguments passed. See TriggerBase for derived classes with more info on this.</param>
        internal abstract void OnTrigger(object sender, EventArgs e);
	}
}
