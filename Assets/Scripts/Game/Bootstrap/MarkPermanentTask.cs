/*
 * Bootstrap step that finds every active root-level object and attaches MarkPermanentMono to each
 * one that lacks it, so those objects survive scene loads, then reports how many roots it found.
 */
using Assets.Scripts.Engine.Task;
using UnityEngine;
using System.Linq;

namespace Assets.Scripts.Game.Bootstrap
{
    class MarkPermanentTask : AbstractTask<object>
    {
        void MarkObjectsAsPermanent()
        {
            var rootLevelTransforms = Object.FindObjectsOfType<Transform>().Where(x => x.parent == null).ToList();
            foreach (var transform in rootLevelTransforms)
            {
                // The check stops a second component being added to roots that already carry one.
                if (transform.gameObject.GetComponent<MarkPermanentMono>() == null)
                {
                    transform.gameObject.AddComponent<MarkPermanentMono>();
                }
            }

            // The count covers every root found, including ones already marked, not only the newly
            // marked ones.
            NotifyResult(rootLevelTransforms.Count + " objects are now marked as permanent");
        }

        protected override void RunTask()
        {
            MarkObjectsAsPermanent();
        }
    }
}
