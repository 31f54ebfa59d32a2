/*
 * Requests a list of videos from the Videos endpoint, starting after a given index, and turns each
 * entry of the response's "videos" array into a VideoDescriptor. The complete list goes out
 * through NotifyResult.
 */
using static Assets.Scripts.Engine.Properties;
using Assets.Scripts.Engine.Web;
using SimpleJson;
using System.Collections.Generic;
using UnityHttp;

namespace Assets.Scripts.Game.Video.Tasks
{
    /// <summary>
    /// Gets a list of <see cref="VideoDescriptor"/> objects.
    /// </summary>
    public class PullVideoListTask : WebServiceTask<List<VideoDescriptor>>
    {
        /// <summary>
        /// Creates a new <see cref="PullVideoListTask"/>.
        /// </summary>
        /// <param name="fromIndex">The initial index to return.</param>
        public PullVideoListTask(int fromIndex = 0)
            : base(GetUrl(fromIndex))
        {

        }

        protected override void HandleResult(Response response)
        {
            // The list keeps the order of the JSON array, and an empty array yields an empty list.
            List<VideoDescriptor> videoDescriptors = new List<VideoDescriptor>();

            JsonArray videoArray = response.AsJson["videos"].AsArray;

            foreach (JsonClass videoInfo in videoArray)
            {
                VideoDescriptor videoDesc = new VideoDescriptor();
                videoDesc.FromJson(videoInfo);
                videoDescriptors.Add(videoDesc);
            }

            NotifyResult(videoDescriptors);
        }

        private static string GetUrl(int fromIndex)
        {
            // With fromIndex 20 the URL is Endpoints.Videos followed by "?after=20&per_page=-1&",
            // trailing ampersand included.
            string url = Endpoints.Videos + "?";

            url += string.Format("after={0}&", fromIndex);
            url += string.Format("per_page={0}&", -1);
            
            return url;
        }
    }
}
