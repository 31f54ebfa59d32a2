using System;

namespace Assets.Scripts.Engine.Utils
{
    /// <summary>
    /// Randomises Actions and Invokes Randomised Actions
    /// </summary>
    public class ActionRandomizer : Randomizer<Action>
    {
        /// <see cref="Assets.Scripts.Engine.Utils.Randomizer{Action}.Randomize"/>
        public override Action Randomize()
        {
            // The picked action is invoked before it is returned. A null pick is returned without
            // being invoked.
            Action output = base.Randomize();
            if (output != null)
                output.Invoke();

            return output;
        }
    }
}
