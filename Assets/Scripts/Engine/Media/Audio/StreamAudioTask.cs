/*
 * Streams an audio file from the web service audio location. When the task runs, it attaches an
 * AudioStreamer component and then hands over to the base streaming task.
 */
namespace Assets.Scripts.Engine.Media.Audio
{
    public class StreamAudioTask : StreamMediaTask
    {
        public StreamAudioTask( string filename )
        {
            url = Properties.WebServiceAudioLocation + filename;
        }
        
        protected override void RunTask()
        {
            Streamer = AddUtilityComponent < AudioStreamer >();
            
            base.RunTask();
        }

        public static string GetStreamedAudioFileExtension()
        {
            return ".mp3";
        }

    }
}
