using CinemaDirector;
using Assets.Scripts.Game.States.PlayModule.NPC;
using UnityEngine;


namespace CinemaDirector
{
/// <summary>
/// Sets the mood of the npc that should respond to this event.
/// </summary>
[CutsceneItem("Actor", "Set Mood", CutsceneItemGenre.ActorItem)]
public class ActorMoodEvent : CinemaActorEvent
{
	/// <summary>
	/// Passed straight to the controller; its range is set by NPCController.SetMood.
	/// </summary>
	public float mood = 0;
	
	
	/// <summary>
	/// Trigger this event.
	/// </summary>
    public override void Trigger(GameObject actor)
	{
		// Events may fire with no bound actor; doing nothing is expected then.
		if (actor == null) 
			return;
		
		NPCController controller = actor.GetComponent<NPCController>();
		
		if (controller != null)
		{
			controller.SetMood(mood);
		}
		else
		{
			Debug.LogError("Actor does not have a controller. Unable to Talk.");
		}
    }

    public override void Reverse(GameObject actor)
    {
    }
}
}
