/*
 * A countdown driven by its owner's FixedUpdate(dt) calls. It adds to Elapsed while active and
 * unpaused and reports IsCompleted once Elapsed reaches Duration. OnCompleted runs the constructor
 * callback, then the OnComplete event. It never checks for completion itself, so the owner must
 * poll it and fire it.
 */
using System;

public class Timer
{
    public event Action OnComplete;

    public float Duration { get; private set; }
    public float Elapsed { get; private set; }
    public bool Active { get; private set; }
    public bool Paused { get; private set; }

    private Action callback;


    public Timer(float duration, Action callback)
    {
        Duration = duration;
        this.callback = callback;
        Elapsed = 0f;
        Active = Paused = false;
    }

    public void Start()
    {
        Active = true;
        Elapsed = 0f;
    }

    public void Play()
    {
        Active = true;
        Paused = false;
    }

    public void Pause()
    {
        if (Active) Paused = true;
    }

    public void FixedUpdate(float dt)
    {
        if (Active && !Paused)
        {
            Elapsed += dt;
        }
    }

    public bool IsCompleted()
    {
        // A zero or negative Duration counts as completed at once, even before any update.
        return Elapsed >= Duration;
    }

    public void OnCompleted()
    {
        if (callback != null) callback();
        if (OnComplete != null) OnComplete();
    }
}
