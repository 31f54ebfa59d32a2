/*
 * Cutscene actor event that makes an NPC say a line, optionally fires an animation on it, and then
 * pauses the running cutscene with the PausedToTalk reason. Reverse is empty, so scrubbing back
 * past the event undoes nothing.
 */
using System;
using CinemaDirector;
using Assets.Scripts.Game.States.PlayModule.NPC;
using UnityEngine;

namespace CinemaDirector
{
/// <summary>
/// Allows the actor associated with this event to talk..
/// </summary>
[CutsceneItem("Actor", "Talk", CutsceneItemGenre.ActorItem)]
public class ActorTalkEvent : CinemaActorEvent
{

    [SerializeField] private string speech = string.Empty;
    [SerializeField] private string actorAnimation = "Talk";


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
            controller.Talk(speech);
            // An empty or null actorAnimation skips the animation call, so the actor speaks
            // without any extra animation.
            if (!String.IsNullOrEmpty(actorAnimation))
            {
                controller.TriggerAnimation(actorAnimation);                
            }

            // The pause is only requested after a controller was found, so an actor without a
            // controller logs an error and the cutscene keeps playing.
            Cutscene.Pause(Cutscene.EventType.PausedToTalk);
        }
        else
        {
            Debug.LogError(actor.gameObject.name + " does not have a controller. Unable to Talk.");
        }
    }
    

    public override void Reverse(GameObject actor)
    {
    }
}

}
