/*
 * Loads a resource through Unity's WWW as a task. RunTask attaches a WWWLoader component,
 * subscribes to its Loaded and Error events, and starts it. The loader's coroutine waits for the
 * download and raises one of those events, which the task turns into a result or a fault. The url
 * gets the asset filepath prefix once, at construction.
 */
using System.Collections;
using Assets.Scripts.Engine.Task;
using UnityEngine;
using Assets.Scripts.Engine.Assets;

// task which loads any resource with a WWW

namespace Assets.Scripts.Engine.Web
{
    internal class WWWLoaderTask : AbstractTask<WWW>
    {
        private WWWLoader loader;
        private string url;

        public WWWLoaderTask(string url)
        {
            this.url = Asset.AbsoluteFilepathPrefix + url;
        }

        protected override void RunTask()
        {
            loader = AddUtilityComponent<WWWLoader>();
            loader.Loaded += HandleLoaderLoaded;
            loader.Error += HandleLoaderError;
            loader.Load(url);
        }

        protected virtual void HandleLoaderLoaded(WWW www)
        {
            NotifyResult(url, www);
        }

        protected virtual void HandleLoaderError(string error)
        {
            NotifyFault(error + " - " + url, error);
        }
    }

    internal class WWWLoader : UnityEngine.MonoBehaviour
    {
        public WWW Www { get; private set; }

        public event System.Action<WWW> Loaded;
        public event System.Action<string> Error;

        public void Load(string url)
        {
            StartCoroutine(LoadingCoroutine(url));
        }
   
        private IEnumerator LoadingCoroutine(string url)
        {
            Www = new WWW(url);
            yield return Www;

            // A null or empty error string counts as success; otherwise only Error fires, and an
            // event with no subscriber is skipped.
            if (string.IsNullOrEmpty(Www.error))
            {
                if (Loaded != null) Loaded(Www);
            }
            else
            {
                if (Error != null) Error(Www.error);
            }
        }
    }
}
