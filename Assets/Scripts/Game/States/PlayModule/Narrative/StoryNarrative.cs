/*
 * Queues a story narrative once, the first time a collider enters this trigger, and replaces the
 * narrative manager's idle lines with this object's idle set when that set has any entries.
 */
using Assets.Scripts.Game.States.PlayModule.System;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Narrative
{
	public class StoryNarrative : AbstractNarrative
	{
		#region Unity Inspector Serialized Fields
		[SerializeField]
		public Narrative linearNarrative;
		[SerializeField]
		public Narrative idleNarrative;
		#endregion

		private bool triggered;
		
		public void QueueNarrative()
		{
			BPMManager.Instance.NarrativeManager.AddNarrative( linearNarrative.data );
			BPMManager.Instance.NarrativeManager.ClearIdleNarrative();
			// An empty idle set leaves the idle narrative cleared rather than keeping the previous
			// one.
			if( idleNarrative.data.Count > 0 )
			{
				BPMManager.Instance.NarrativeManager.IdleNarrative( idleNarrative.data );
			}
		}
		
		protected override void OnTriggerEnter( Collider other )
		{
			base.OnTriggerEnter( other );
			
			if( !( this.triggered ) )
			{
				this.triggered = true;
				this.QueueNarrative();
			}
		}
	}
}
