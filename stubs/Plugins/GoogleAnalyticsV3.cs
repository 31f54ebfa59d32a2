// Replacement of the Google Analytics (V3) plugin for Unity: keeps the session state and logs each hit with Debug.Log; sends nothing.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    private bool sessionStarted;
    private int pendingHits;

    public void StartSession()
    {
        sessionStarted = true;
        Hit("session start");
    }

    public void StopSession()
    {
        Hit("session stop");
        sessionStarted = false;
    }

    /// <summary>Hits are only logged, so dispatching just empties the queue count.</summary>
    public void DispatchHits()
    {
        Debug.Log("GoogleAnalyticsV3: dispatched " + pendingHits + " hit(s)");
        pendingHits = 0;
    }

    public void LogScreen(string title)
    {
        Hit("screen " + title);
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Hit("event " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
    }

    public void LogException(string exceptionDescription, bool isFatal)
    {
        Hit("exception " + exceptionDescription + (isFatal ? " (fatal)" : ""));
    }

    public void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel)
    {
        Hit("timing " + timingCategory + " / " + timingInterval + " ms / " + timingName + " / " + timingLabel);
    }

    public void LogSocial(string socialNetwork, string socialAction, string socialTarget)
    {
        Hit("social " + socialNetwork + " / " + socialAction + " / " + socialTarget);
    }

    private void Hit(string what)
    {
        pendingHits++;
        Debug.Log("GoogleAnalyticsV3: " + what + (sessionStarted ? "" : " (no session)"));
    }
}
