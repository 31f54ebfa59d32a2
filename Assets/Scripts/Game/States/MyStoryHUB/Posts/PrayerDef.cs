/*
 * A hub post that persists to and from JSON, with field names mapped through Persisted attributes.
 * Its own properties change only through the setter methods and Donate, while the nested types
 * hold the creator, timestamp, image and audio parts. A PostID of -1 marks a post the server has
 * not stored yet. Texture and AudioClip carry no attribute, so they exist only in memory.
 */
using Assets.Scripts.Engine.Persistence;
using SimpleJson;
using System;
using UnityEngine;

namespace Assets.Scripts.Game.States.MyStoryHUB.Posts {
	public class PrayerDef : BasePersistable {

		public PrayerDef() {
			// The nested objects are created up front so the setter methods can write into them
			// without null checks. CreatedAt is stamped with the moment of construction.
			FirebugDonationCount = 0;
			PostID = -1;
			Creator = new CreatorData();
			CreatedAt = new CreatedAtData();
			Image = new ImageData();
			Audio = new AudioData();
		}

		[Persisted( PersistedFieldName = "visibility" )]
		public PrayerVisibilityType Visibility {
			get; private set;
		}

		[Persisted( PersistedFieldName = "id" )]
		public int PostID {
			get; private set;
		}

		[Persisted( PersistedFieldName = "inspiration_id" )]
		public string InspirationID {
			get; private set;
		}

		[Persisted( PersistedFieldName = "prompt_id" )]
		public int PromptID {
			get; private set;
		}

		[Persisted( PersistedFieldName = "user" )]
		public CreatorData Creator {
			get; private set;
		}

		[Persisted( PersistedFieldName = "created_at" )]
		public CreatedAtData CreatedAt {
			get; private set;
		}

		[Persisted( PersistedFieldName = "image" )]
		public ImageData Image {
			get; private set;
		}

		[Persisted( PersistedFieldName = "text" )]
		public string Text {
			get; private set;
		}

		[Persisted( PersistedFieldName = "audio" )]
		public AudioData Audio {
			get; private set;
		}

		[Persisted( PersistedFieldName = "firebugDonationCount" )]
		public int FirebugDonationCount {
			get; private set;
		}

		[Persisted( PersistedFieldName = "firebugDonated" )]
		public bool FirebugDonated {
			get; private set;
		}

		public bool StoredRemotely {
			get {
				// Only a post that received a server id, such as one read back through FromJson,
				// counts as stored remotely.
				return PostID != -1;
			}
		}

		public void SetVisibility( PrayerVisibilityType visibility ) {
			Visibility = visibility;
		}

		public void SetInspirationID( string inspirationID ) {
			InspirationID = inspirationID;
		}

		/// <summary>
		/// Writes into the existing Creator object rather than replacing it.
		/// </summary>
		public void SetCreator( int userID, string displayName, int profileStickerID ) {
			Creator.ID = userID;
			Creator.Name = displayName;
			Creator.ProfileStickerID = profileStickerID;
		}

		public void SetText( string text ) {
			Text = text;
		}

		public void SetPrayerImageData(string imageFilepath, JsonArray stickerLayerData, Texture texture) {
			Image.ImageURL = imageFilepath;
			Image.StickerJsonData = stickerLayerData;
			Image.Texture = texture;
		}

		public void SetPrayerAudioData( string audioFilepath ) {
			Audio.AudioURL = audioFilepath;
		}

		public void SetPropmtID(int promptID)
		{
			this.PromptID = promptID;
		}

		public void Donate() {
			// Updates only local state. Each call adds one to the count, even if FirebugDonated is
			// already true.
			FirebugDonated = true;
			FirebugDonationCount++;
		}

		#region inner-classes
		public class CreatorData : BasePersistable {
			public CreatorData() {
			}

			[Persisted( PersistedFieldName = "id" )]
			public int ID {
				get; set;
			}

			[Persisted( PersistedFieldName = "displayName" )]
			public string Name {
				get; set;
			}

			[Persisted( PersistedFieldName = "stickerId" )]
			public int ProfileStickerID {
				get; set;
			}
		}

		public class CreatedAtData : BasePersistable {
			public CreatedAtData() {
				// Uses local time, split into separate fields down to the minute; seconds are
				// dropped.
				Year = DateTime.Now.Year;
				Month = DateTime.Now.Month;
				Day = DateTime.Now.Day;
				Hour = DateTime.Now.Hour;
				Minute = DateTime.Now.Minute;
			}

			[Persisted( PersistedFieldName = "year" )]
			public int Year {
				get; set;
			}

			[Persisted( PersistedFieldName = "month" )]
			public int Month {
				get; set;
			}

			[Persisted( PersistedFieldName = "day" )]
			public int Day {
				get; set;
			}

			[Persisted( PersistedFieldName = "hour" )]
			public int Hour {
				get; set;
			}

			[Persisted( PersistedFieldName = "minute" )]
			public int Minute {
				get; set;
			}
		}

		public class ImageData : BasePersistable {
			public ImageData() {

			}

			/// <summary>
			/// The sticker layer JSON array is kept as given and persisted unchanged.
			/// </summary>
			[Persisted( PersistedFieldName = "stickerJsonData" )]
			public JsonArray StickerJsonData {
				get; set;
			}

			[Persisted( PersistedFieldName = "imageUrl" )]
			public string ImageURL {
				get; set;
			}

			[Persisted( PersistedFieldName = "localUrl" )]
			public string LocalURL {
				get; set;
			}


			/// <summary>
			/// Runtime-only texture for display; it has no Persisted attribute.
			/// </summary>
			public Texture Texture {
				get; set;
			}
		}

		public class AudioData : BasePersistable {
			public AudioData() {

			}

			[Persisted( PersistedFieldName = "audioURL" )]
			public string AudioURL {
				get; set;
			}

			[Persisted( PersistedFieldName = "localUrl" )]
			public string LocalURL {
				get; set;
			}

			/// <summary>
			/// Runtime-only clip; only the two URLs are persisted.
			/// </summary>
			public AudioClip AudioClip {
				get; set;
			}
		}
		#endregion
	}
}
