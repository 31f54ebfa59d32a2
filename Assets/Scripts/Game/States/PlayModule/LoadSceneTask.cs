/*
 * A task that loads a scene asynchronously. RunTask starts LoadLevel through GameManager's
 * coroutine runner and reports "Scene loaded" with a null GameObject result through the callback
 * it passes.
 */
using Assets.Scripts.Engine.Task;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule
{
    public class LoadSceneTask : AbstractTask <GameObject>
    {
        //variables
        private string              sceneName;
        private AsyncOperation      sceneObj;

        public LoadSceneTask(string sceneName)
        {
            this.sceneName = sceneName;
        }

        protected override void RunTask()
        {
            GameManager.TriggerCoroutine(LoadLevel, () => NotifyResult("Scene loaded", null));
        }

        public global::System.Collections.IEnumerator LoadLevel()
        {
            sceneObj = Application.LoadLevelAsync(sceneName);
            // Yielding the AsyncOperation makes the coroutine resume only after Unity has finished
            // loading the scene.
            yield return sceneObj;
        }
    }
}
