/*
 * Owns the running timers. RequestTimer creates and starts one, and Update advances each by dt and
 * collects the ones that have finished. It fires and removes those after the loop, so callbacks
 * that add or cancel timers do not change the list while it is being enumerated.
 */
using System;
using System.Collections.Generic;

public class TimerManager
{
    List<Timer> timers;

    public TimerManager()
    {
        timers = new List<Timer>();
    }

    public Timer RequestTimer(float duration, Action callback)
    {
        Timer timer = new Timer(duration, callback);
        timers.Add(timer);
        timer.Start();
        return timer;
    }

    public void CancelTimer(Timer timer)
    {
        if (timer != null) timers.Remove(timer);
    }

    public void Update(float dt)
    {
        List<Timer> expiredTimers = new List<Timer>();

        foreach (Timer timer in timers)
        {
            timer.FixedUpdate(dt);

            if (timer.IsCompleted())
            {
                expiredTimers.Add(timer);
            }
        }

        HandleExpiredTimers(expiredTimers);
    }

    private void HandleExpiredTimers(List<Timer> expiredTimers)
    {
        foreach (Timer timer in expiredTimers)
        {
            // A callback that cancels its own timer is harmless, since the Remove that follows
            // then finds nothing.
            timer.OnCompleted();
            timers.Remove(timer);
        }
    }
}
