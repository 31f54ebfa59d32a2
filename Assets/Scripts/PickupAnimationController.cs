/*
 * Plays the pickup animation and raises OnPickedUpAnimationEndEvent when OnPickedUpAnimationEnd
 * runs. Pickup listens for that event to destroy itself.
 */
using static Assets.Scripts.Game.States.PlayModule.Character.Player.PlayerAudio;
using UnityEngine;
using UnityEngine.Events;

public class PickupAnimationController : MonoBehaviour
{
    public event UnityAction OnPickedUpAnimationEndEvent;

    public BPMAudio OnPickupSound;

    public void PlayPickUpAnimation()
    {
        var animation = this.GetComponent<Animation>();
        animation.CrossFade("pickup_picked_up");
        // CrossFade starts pickup_picked_up, and PlayQueued plays pickup_disappear once that clip
        // ends.
        animation.PlayQueued("pickup_disappear");

        if (this.OnPickupSound != null)
        {
            this.OnPickupSound.PlayAsSFX();
        }
    }

    protected void OnPickedUpAnimationEnd()
    {
        if (this.OnPickedUpAnimationEndEvent != null)
        {
            this.OnPickedUpAnimationEndEvent();
        }
    }
}
