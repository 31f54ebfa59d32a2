/*
 * Holds a video's title, description, cover and thumbnail image URLs, playback URL and view count
 * as persistable data, each property tagged with the field name it is stored under.
 */
using Assets.Scripts.Engine.Persistence;

namespace Assets.Scripts.Game.Video
{
	public class VideoDescriptor : BasePersistable
	{
		public VideoDescriptor(){}

        /// <summary>
        /// Persisted names differ from the C# names, for example CoverImageUrl is stored as
        /// coverImage.
        /// </summary>
        [Persisted(PersistedFieldName = "title")]
        public string Title { get; private set; }

        [Persisted(PersistedFieldName = "description")]
        public string Description { get; private set; }

        [Persisted(PersistedFieldName = "coverImage")]
        public string CoverImageUrl { get; private set; }

        [Persisted(PersistedFieldName = "thumbnailImage")]
        public string ThumbnailImageUrl { get; private set; }

        [Persisted(PersistedFieldName = "videoUrl")]
        public string VideoUrl { get; private set; }

        [Persisted(PersistedFieldName = "viewCount")]
        public int ViewCount { get; private set; }
	}
}
