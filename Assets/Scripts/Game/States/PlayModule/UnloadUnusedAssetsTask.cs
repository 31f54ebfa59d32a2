/*
 * A task that clears the game's loaded-object cache, then unloads unused Unity assets in a
 * coroutine. It reports a result message when the coroutine finishes.
 */
using System.Collections;
using Assets.Scripts.Engine.Task;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule
{
    public class UnloadUnusedAssetsTask : AbstractTask<GameObject>
    {
        protected override void RunTask()
        {
            GameManager.TriggerCoroutine(UnloadUnusedAssets, () => NotifyResult("Unused assets removed"));
        }

        private IEnumerator UnloadUnusedAssets()
        {
			GameManager.AssetDatabase.ClearLoadedObjects();

            // Waits for the end of the frame after clearing the cache, then starts the unload and
            // yields until the unload operation finishes.
            yield return new WaitForEndOfFrame();
            var asyncOp = Resources.UnloadUnusedAssets();
            yield return asyncOp;
        }
    }
}
