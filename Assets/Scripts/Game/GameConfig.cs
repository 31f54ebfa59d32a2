/*
 * Loads the game's build config JSON from a Resources text asset and exposes its sections as typed
 * static properties. ParseGlobalValues must run before any property is read; each section is a
 * BasePersistable filled by FromJson from one named JSON object, using the field names given in
 * its Persisted attributes.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.Persistence;
using Assets.Scripts.Game.WorldDefinition;
using SimpleJson;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public static class GameConfig
    {
        private const string BUILD_CONFIG_FILEPATH = "GameConfig";

        /// <summary>
        /// Every section is null until ParseGlobalValues has run.
        /// </summary>
        public static DefaultInventoryValues DefaultInventoryValues { get; private set; }
        public static DefaultAudioValues DefaultAudioValues { get; private set; }
        public static RewardValues RewardValues { get; private set; }
        public static MyStoryHUBValues MyStoryHUBValues { get; private set; }
        public static TimingValues TimingValues { get; private set;}



        /// <summary>
        /// Calling it again replaces every section with a freshly parsed one.
        /// </summary>
        public static void ParseGlobalValues()
        {
            //parse the json
            string gameConfigJson = GetGlobalJson();
            JsonNode node = Json.Parse(gameConfigJson);
            JsonClass valuesClass = node.AsObject;

            RewardValues = new RewardValues();
            // Keys are read by exact name, and the config mixes snake_case and camelCase, so each
            // key must match the file's spelling.
            RewardValues.FromJson(valuesClass["rewards"].AsObject);

            DefaultInventoryValues = new DefaultInventoryValues();
            DefaultInventoryValues.FromJson(valuesClass["default_inventory"].AsObject);

            DefaultAudioValues = new DefaultAudioValues();
            DefaultAudioValues.FromJson(valuesClass["defaultAudio"].AsObject);

            MyStoryHUBValues = new MyStoryHUBValues();
            MyStoryHUBValues.FromJson(valuesClass["myStoryHUB"].AsObject);

            TimingValues = new TimingValues();
            TimingValues.FromJson(valuesClass["timingValues"].AsObject);
        }

        private static string GetGlobalJson()
        {
            // Resources.Load returns null when no asset exists at this path, and the cast gives
            // null for a non-text asset; in either case reading text throws.
            TextAsset asset = Resources.Load(BUILD_CONFIG_FILEPATH) as TextAsset;
            return asset.text;
        }
    }


    /// <summary>
    /// Starting inventory: item IDs that seeding looks up as product IDs for a new user, plus a
    /// currency amount.
    /// </summary>
    public class DefaultInventoryValues : BasePersistable
    {

        public DefaultInventoryValues()
        {

        }

        [Persisted(PersistedFieldName = "items")]
        public List<string> Items { get; private set; }

        [Persisted(PersistedFieldName = "currency")]
        public int Currency { get; private set; }
    }

    /// <summary>
    /// Reward amounts per game activity, each read from its own nested JSON object.
    /// </summary>
    public class RewardValues : BasePersistable
    {

        public RewardValues()
        {

        }

        [Persisted(PersistedFieldName = "accountRegister")]
        public Reward AccountRegistration { get; private set; }

        [Persisted(PersistedFieldName = "biblePrompt")]
        public Reward BiblePrompt { get; private set; }

        [Persisted(PersistedFieldName = "quest")]
        public Reward Quest { get; private set; }

        [Persisted(PersistedFieldName = "dailyQuestion")]
        public Reward DailyQuestion { get; private set; }

        [Persisted(PersistedFieldName = "quiz")]
        public Reward Quiz { get; private set; }

        [Persisted(PersistedFieldName = "quizRepeat")]
        public Reward QuizRepeat { get; private set; }

        [Persisted(PersistedFieldName = "generousCitizen")]
        public Reward GenerousCitizen { get; private set; }

        /// <summary>
        /// Nested persistable, so every reward entry is parsed from its own object into a firebugs
        /// and experience pair.
        /// </summary>
        public class Reward : BasePersistable
        {

            public Reward()
            {

            }

            [Persisted(PersistedFieldName = "firebugs")]
            public int Firebugs { get; private set; }

            [Persisted(PersistedFieldName = "experience")]
            public int Experience { get; private set; }
        }
    }

    /// <summary>
    /// Initial on or off state for music and for sound effects.
    /// </summary>
    public class DefaultAudioValues : BasePersistable
    {

        public DefaultAudioValues()
        {

        }

        [Persisted(PersistedFieldName = "musicEnabled")]
        public bool MusicEnabled { get; private set; }

        [Persisted(PersistedFieldName = "sfxEnabled")]
        public bool SFXEnabled { get; private set; }
    }

    /// <summary>
    /// Settings for the creations hub: an aspect ratio, a recording duration and an audio frequency
    /// value.
    /// </summary>
    public class MyStoryHUBValues : BasePersistable
    {

        public MyStoryHUBValues()
        {

        }

        [Persisted(PersistedFieldName = "creationsAspectRatio")]
        public float CreationsAspectRatio { get; private set; }

        [Persisted(PersistedFieldName = "audioRecordingDuration")]
        public float AudioRecordingDuration { get; private set; }

        [Persisted(PersistedFieldName = "audioFrequency")]
        public int AudioFrequency { get; private set; }
    }


}
