/*
 * A task runs bare or with callbacks for result, fault and abort, and the last two may be left
 * out.
 */
using System;

namespace Assets.Scripts.Engine.Task
{
    public interface ITask
    {
        void Execute();

        void Execute(Action resultCallback, Action<object> faultCallback = null, Action<object> abortCallback = null);

        void Abort();
    }

}
