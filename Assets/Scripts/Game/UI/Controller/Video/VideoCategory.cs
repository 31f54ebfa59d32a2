/*
 * Pairs a localisation ID with a list of videos. A null list at construction becomes empty, but
 * SetVideos stores whatever list it is given.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Video;

namespace Assets.Scripts.Game.UI.Controller.Video
{
	class VideoCategory
	{
		public VideoCategory(string localisationID, List<VideoDescriptor> videos = null)
		{
			LocalisationID = localisationID;
			Videos = videos;
			if(Videos == null)
				Videos = new List<VideoDescriptor>();
		}

		public List<VideoDescriptor> Videos { get; private set; }

		public string LocalisationID { get; private set; }

		public void SetVideos (List<VideoDescriptor> videos)
		{
			Videos = videos;
		}
	}
}
