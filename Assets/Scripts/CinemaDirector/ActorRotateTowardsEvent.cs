using CinemaDirector;
using Assets.Scripts.Game.States.PlayModule.NPC;
using UnityEngine;

namespace CinemaDirector
{
/// <summary>
/// Causes the actor to look at another object in the scene.
/// </summary>
[CutsceneItem("Actor", "Rotate Towards", CutsceneItemGenre.ActorItem)]
public class ActorRotateTowardsEvent : CinemaActorEvent
{
	/// <summary>
	/// A null target is passed on to RotateTowards unchanged.
	/// </summary>
	[SerializeField] private Transform target = null;
	
	
	/// <summary>
	/// Trigger this event.
	/// </summary>
    public override void Trigger(GameObject actor)
	{
		if (actor == null) 
			return;
		
		NPCController controller = actor.GetComponent<NPCController>();

        if (controller != null)
        {
            controller.RotateTowards(target);
        }
        else
        {
            Debug.LogError("Actor does not have a controller. Unable to Rotate.");
        }
    }

    public override void Reverse(GameObject actor)
    {
    }
}
}
