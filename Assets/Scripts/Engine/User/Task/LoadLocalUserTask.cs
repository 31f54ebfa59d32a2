/*
 * Loads the given user's saved data synchronously when the task runs and reports that same User
 * instance as the result.
 */
namespace Assets.Scripts.Engine.User.Task
{
    using Engine.Task;

    class LoadLocalUserTask : AbstractTask<User>
    {
        private User user;

        public LoadLocalUserTask(User user)
        {
            this.user = user;
        }

        protected override void RunTask()
        {
            this.user.Load();
            this.NotifyResult("Loaded local user [" + this.user.ID + "]", this.user);
        }
    }
}
