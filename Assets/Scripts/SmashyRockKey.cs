using Assets.Scripts.Game.States.PlayModule.InteractiveObject;

/// <summary>
/// A pickup that records whether it has been collected. The flag is cleared in OnStart and set in
/// OnPickedUp.
/// </summary>
public class SmashyRockKey : Pickup
{
    public bool HasPickedUp { get; private set; }

    protected override void OnStart()
    {
        base.OnStart();
        HasPickedUp = false;
    }

    protected override void OnPickedUp()
    {
        base.OnPickedUp();
        HasPickedUp = true;
    }

    /// <summary>
    /// Does not call the base method. It only deactivates the object once the pickup animation
    /// ends.
    /// </summary>
    protected override void OnPickedUpAnimationEnd()
    {
        gameObject.SetActive(false);
    }
}
