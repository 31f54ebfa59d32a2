// Replacement of Unity Test Tools' integration-test API: Pass/Fail record the result for whoever runs the test.
using System;

public static class IntegrationTest
{
    /// <summary>True after Pass, false after Fail, null before either.</summary>
    public static bool? LastResult { get; private set; }
    public static string LastMessage { get; private set; }

    /// <summary>Raised with the result and the message on each Pass or Fail.</summary>
    public static event Action<bool, string> ResultReported;

    public static void Pass() => Report(true, null);

    public static void Fail(string reason) => Report(false, reason);

    private static void Report(bool passed, string message)
    {
        LastResult = passed;
        LastMessage = message;
        ResultReported?.Invoke(passed, message);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class DynamicTestAttribute : Attribute
    {
        public readonly string SceneName;
        public DynamicTestAttribute(string sceneName) { SceneName = sceneName; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TimeoutAttribute : Attribute
    {
        public readonly float Seconds;
        public TimeoutAttribute(float seconds) { Seconds = seconds; }
    }
}
