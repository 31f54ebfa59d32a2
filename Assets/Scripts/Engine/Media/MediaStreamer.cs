/*
 * A MonoBehaviour that downloads media with Unity's WWW inside a coroutine and reports the outcome
 * through events. It raises Ready with the request once the subclass says the media is ready, or
 * Error with a message on failure or cancellation.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Engine.Media
{
    public abstract class MediaStreamer : MonoBehaviour
    {
        public event Action < WWW > Ready;
        public event Action < string > Error;
        
        public WWW Www { get; private set; }

        public void Load(string url)
        {
            StartCoroutine( LoadingCoroutine( url ) );
        }

        private IEnumerator LoadingCoroutine(string url)
        {
            Www = new WWW(url);

            // Keeps waiting while the request exists, the subclass is not ready and no error is
            // set. When Cancel sets Www to null, the loop ends at its next check and "Stream
            // cancelled" is reported.
            while(Www != null && !IsReady() && string.IsNullOrEmpty(Www.error))
            {
                yield return Www;
            }

            if ( Www == null )
            {
                if ( Error != null )
                {
                    Error("Stream cancelled");
                }
            }
            else if ( string.IsNullOrEmpty( Www.error ) )
            {
                if ( Ready != null )
                {
                    Ready( Www );
                }
            }
            else
            {
                if ( Error != null )
                {
                    Error( Www.error );
                }
            }
        }

        protected abstract bool IsReady();

        public void Cancel()
        {
            if ( Www != null )
            {
                Www.Dispose();
                Www = null;
            }
        }
        public abstract float GetDuration();
    }
}
