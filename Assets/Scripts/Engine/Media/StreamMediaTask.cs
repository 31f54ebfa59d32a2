/*
 * Connects a MediaStreamer to the task system. Running the task subscribes to the streamer's
 * events and starts the load, then reports either the WWW as the result or the error as a fault.
 */
using Assets.Scripts.Engine.Task;

namespace Assets.Scripts.Engine.Media
{
    public class StreamMediaTask : AbstractTask < UnityEngine.WWW >
    {
        protected string url;
        
        public StreamMediaTask()
        {
            url = string.Empty;
        }

        public StreamMediaTask( string url )
        {
            this.url = url;
        }

       public MediaStreamer Streamer { get; protected set; }
        
        /// <summary>
        /// Streamer must be set before this runs; subclasses assign it and then call the base
        /// method.
        /// </summary>
        protected override void RunTask()
        {
            Streamer.Ready += HandleStreamReady;
            Streamer.Error += HandleStreamError;

            Streamer.Load(url);
        }

        protected virtual void HandleStreamReady( UnityEngine.WWW  www )
        {
            NotifyResult( url, www );
        }

        protected virtual void HandleStreamError( string error )
        {
            NotifyFault( error + " - " + url, error );
        }

        public void Cancel()
        {
            Streamer.Cancel();
        }

    }
}
