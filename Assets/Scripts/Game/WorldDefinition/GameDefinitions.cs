/*
 * Builds and stores the game's static world data and its catalogue of content items, loaded in two
 * task chains that callers run. GetLoadStaticContentTasks loads rank definitions, cities with
 * their districts, and loading factoids. GetLoadContentItemsTasks loads the per-type content
 * lists, the sticker catalogue and the timeline, then localises and configures each item and
 * builds combined indexes. Both chains fill collections that the constructor creates, and each
 * step reads what earlier steps wrote, so the order of steps in each chain must be kept. The
 * getters at the end read those collections once loading has finished.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Assets.Task;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.Timeline;
using Assets.Scripts.Game.WorldDefinition.Quiz;
using Assets.Scripts.Game.WorldDefinition.Tasks;
using SimpleJson;

using UnityEngine;

namespace Assets.Scripts.Game.WorldDefinition
{
    /// <summary>
    /// Owns every definition collection and exposes them read-only by reference; they fill only
    /// when the task chains returned by its load methods run.
    /// </summary>
    public class GameDefinitions
    {
        /// <summary>
        /// Prefix for every asset path built here, including the content file paths handed to item
        /// constructors.
        /// </summary>
        private const string ROOT_DIRECTORY = "WorldDefinition/";

        /// <summary>
        /// These names are both the asset file names under ROOT_DIRECTORY and the keys of the
        /// file-to-collection mapping in GetLoadContentItemsTasks.
        /// </summary>
        private const string BPM_LIST_FILE_NAME = "BPMList";
        private const string BIBLE_STORIES_LIST_FILE_NAME = "BibleStoriesList";
        private const string FACTUAL_QUIZ_LIST_FILE_NAME = "FactualQuizList";
        private const string PROFILING_QUIZ_LIST_FILE_NAME = "ProfilingQuizList";
        private const string STICKERS_FILE_NAME = "StickersList";
        private const string PRAYER_PHRASES_FILE_NAME = "PrayerPhrasesList";
        private const string PROMPTS_LIST_FILE_NAME = "PromptsList";
        private const string DAILY_QUESTIONS_LIST_FILE_NAME = "DailyQuestionList";
        private const string STICKER_CATALOGUE_FILE_NAME = "StickerCatalogue";

        /// <summary>
        /// These three assets are loaded together in the first step of GetLoadStaticContentTasks.
        /// </summary>
        private readonly AssetID loadingFactoidsAssetID = new AssetID(ROOT_DIRECTORY + "LoadingFactoidsList");
        private readonly AssetID cityListAssetID = new AssetID(ROOT_DIRECTORY + "Cities");
        private readonly AssetID rankDefinitionsAssetID = new AssetID(ROOT_DIRECTORY + "RankDefinitions");

        /// <summary>
        /// Collections are created up front so the load tasks can add into them, and so the mapping
        /// built in GetLoadContentItemsTasks holds these same instances. Timeline is not set here
        /// and stays null until the timeline parse task reports its result.
        /// </summary>
        public GameDefinitions()
        {
            Cities = new Dictionary<string, CityDefinition>();
            Districts = new Dictionary<string, DistrictDefinition>();

            BPMs = new Dictionary<string, BPMDefinition>();
            BibleStories= new Dictionary<string,BibleStoryDefinition> ();
            FactualQuizes = new Dictionary<string, FactualQuizDefinition>();
            ProfilingQuizes = new Dictionary<string, ProfilingQuizDefinition>();
            StickersPacks = new Dictionary<string, StickersPackDefinition>();
            PrayerPhrases = new Dictionary<string, PrayerPhrasesDefinition>();
            Prompts = new Dictionary<string, PromptsDefinition>();
            LoadingFactoids = new LoadingFactoids();

            RankDefinitions = new List<RankDefinition>();
            DailyQuestions = new Dictionary<string, DailyQuestionDefinition>();

            CubeContent = new Dictionary<string, AbstractContentItemDefinition>();
            CubeContentByType = new Dictionary<string, List<AbstractContentItemDefinition>>();

            StickerCatalogue = new StickerCatalogue(ROOT_DIRECTORY + STICKER_CATALOGUE_FILE_NAME);
        }

        public StickerCatalogue StickerCatalogue { get; private set;}

        public List<RankDefinition> RankDefinitions { get; private set;}

        /// <summary>
        /// Assigned whole from ParseTimelineEventsTask's result rather than filled in place.
        /// </summary>
        public List<TimelineYear> Timeline { get; private set; }
        public Dictionary<string, CityDefinition> Cities { get; private set; }
        public Dictionary<string, DistrictDefinition> Districts { get; private set; }

        #region Lists of loaded bits of content
        public Dictionary<string, BPMDefinition> BPMs { get; private set; }
        public Dictionary<string, BibleStoryDefinition> BibleStories { get; private set; }
        public Dictionary<string, FactualQuizDefinition> FactualQuizes{ get; private set; }
        public Dictionary<string, ProfilingQuizDefinition> ProfilingQuizes { get; private set; }
        public Dictionary<string, StickersPackDefinition> StickersPacks{ get; private set; }
        public Dictionary<string, PrayerPhrasesDefinition> PrayerPhrases{ get; private set; }
        public Dictionary<string, PromptsDefinition> Prompts{ get; private set; }
        /// <summary>
        /// Every item from all content collections, keyed by ID; a single ID used in two
        /// collections makes Dictionary.Add throw when this is built.
        /// </summary>
        public Dictionary<string, AbstractContentItemDefinition> CubeContent { get; private set; }
        public Dictionary<string, DailyQuestionDefinition> DailyQuestions { get; private set; }
        public LoadingFactoids LoadingFactoids { get; private set; }
        /// <summary>
        /// Keys are the fixed type names added near the end of GetLoadContentItemsTasks; both quiz
        /// kinds share the "Quiz" list.
        /// </summary>
        public Dictionary<string, List<AbstractContentItemDefinition>> CubeContentByType { get; private set; }
        /// <summary>
        /// Read from the rank file's maxNumericRank field, not computed from RankDefinitions.
        /// </summary>
        public int MaximumRank { get; private set; }
        #endregion

        /// <summary>
        /// Returns the chain without running it. Later steps index loadedAssets, so they depend on
        /// the load task's OnResult having filled it first; a missing asset there raises
        /// KeyNotFoundException.
        /// </summary>
        public ITask GetLoadStaticContentTasks()
        {
            var loadedAssets = new Dictionary<AssetID, Asset>();
            var tasks = new TaskChain();

            var assetLoadTask = new LoadAssetsTask(new List<AssetID>{ cityListAssetID, loadingFactoidsAssetID, rankDefinitionsAssetID });
            // Collects results into a local dictionary captured by the later closures, which is
            // how loaded assets reach the steps that follow.
            assetLoadTask.OnResult += (assets) => {
                                        assets.ForEach(asset => loadedAssets.Add(asset.Key, asset.Value));
                                      };
            tasks.Add(assetLoadTask);


            // Expects a JSON object with a "definitions" array of objects, each parsed into a
            // RankDefinition and appended in file order; that order later sets the Previous/Next
            // links and the first-match lookup for BPM ranks.
            tasks.AddFunctionCallTask(() => {
                                        var rankDefinitionsFile = loadedAssets[rankDefinitionsAssetID].LoadedObj as TextAsset;
                                        var node = Json.Parse(rankDefinitionsFile.text);
                                        var rankDefinitions = node["definitions"].AsArray;
                                        foreach(JsonClass rankDefinition in rankDefinitions)
                                        {
                                            RankDefinition def = new RankDefinition();
                                            def.FromJson(rankDefinition);
                                            RankDefinitions.Add(def);
                                        }
                            MaximumRank = node["maxNumericRank"].AsInt;
                                      }, true);

            // Must follow rank parsing, since it links the entries that step appended.
            tasks.AddFunctionCallTask(SetupRankDefinitions, true);

            // Wrapped in a delegate so the city file is read and its per-city load tasks are built
            // only when this step runs, after the asset load has finished.
            tasks.AddTaskDelegate(() => {
                                    var file = loadedAssets[cityListAssetID].LoadedObj as TextAsset;
                                    return GetCityLoadTasks(file);
                                  }, true);

            // Runs after the city load tasks, so each city's Districts has been filled before it
            // is merged.
            tasks.AddFunctionCallTask(PopulateDistricts, true);

            tasks.AddTaskDelegate(() => {
                                      var file = loadedAssets[loadingFactoidsAssetID].LoadedObj as TextAsset;
                                      return LoadingFactoids.GetLoadTasks(file);
                                  }, true);

            return tasks;
        }

        /// <summary>
        /// Returns the chain without running it. It adds into dictionaries that already exist, so
        /// running it a second time on the same instance would throw on duplicate keys in Add.
        /// </summary>
        public ITask GetLoadContentItemsTasks()
        {
            var tasks = new TaskChain();

            // Maps each list file name to the dictionary its items go into; the values are typed
            // as IDictionary so one loop can handle every content type.
            var contentCollectionMapping = new Dictionary<string, IDictionary>();
            contentCollectionMapping.Add(BPM_LIST_FILE_NAME, BPMs);
            contentCollectionMapping.Add(BIBLE_STORIES_LIST_FILE_NAME, BibleStories);
            contentCollectionMapping.Add(STICKERS_FILE_NAME, StickersPacks);
            contentCollectionMapping.Add(PRAYER_PHRASES_FILE_NAME, PrayerPhrases);
            contentCollectionMapping.Add(FACTUAL_QUIZ_LIST_FILE_NAME, FactualQuizes);
            contentCollectionMapping.Add(PROFILING_QUIZ_LIST_FILE_NAME, ProfilingQuizes);
            contentCollectionMapping.Add(PROMPTS_LIST_FILE_NAME, Prompts);
            contentCollectionMapping.Add(DAILY_QUESTIONS_LIST_FILE_NAME, DailyQuestions);

            List<AssetID> assetsToLoad = new List<AssetID>();
            // One AssetID per mapped file; the parse steps below build new AssetIDs from the same
            // paths and look them up in loadedAssets, which relies on equal paths giving equal
            // keys.
            contentCollectionMapping.Keys.ForEach(fileName => assetsToLoad.Add(new AssetID(ROOT_DIRECTORY + fileName)));

            var loadedAssets = new Dictionary<AssetID, Asset>();
            var assetLoadTask = new LoadAssetsTask(assetsToLoad);
            assetLoadTask.OnResult += (assets) =>
                                        {
                                            assets.ForEach(asset => loadedAssets.Add(asset.Key, asset.Value));
                                        };
            tasks.Add(assetLoadTask);

            tasks.Add(StickerCatalogue.GetLoadAndParseTasks());

            foreach (var fileToContent in contentCollectionMapping)
            {
                var assetID = new AssetID(ROOT_DIRECTORY + fileToContent.Key);

                //Strip off Dictionary decoration to get the items type
                var type = fileToContent.Value.GetType().GetGenericArguments()[1];
                tasks.Add(BuildContentParseTask(loadedAssets, assetID, fileToContent.Value, type));
            }

            // Parses timeline events independently of the content lists and replaces Timeline with
            // the result.
            var timelineEventsTask = new ParseTimelineEventsTask();
            timelineEventsTask.OnResult += list => Timeline = list;
            tasks.Add(timelineEventsTask);

            // Built in a delegate because the item dictionaries are only filled by the parse steps
            // above. Each item type adds a different set of localise and config tasks, in the
            // order shown per item.
            tasks.AddTaskDelegate(() => {
                                    var loaders = new TaskChain();

                                    StickersPacks.Values.ForEach(t => {
                                        loaders.Add(t.GetLoadConfigTask());
                                        loaders.Add(t.GetLocaliseContentTask());
                                        loaders.Add(t.GetLocaliseDescriptorTask());
                                    });

                                    BibleStories.Values.ForEach(t => {
                                                                loaders.Add(t.GetLocaliseDescriptorTask());
                                    });

                                    PrayerPhrases.Values.ForEach(t => {
                                        loaders.Add(t.GetLocaliseDescriptorTask());
                                    });

                                    FactualQuizes.Values.ForEach(t => {
                                        loaders.Add(t.GetLocaliseContentTask());
                                        loaders.Add(t.GetLocaliseDescriptorTask());
                                        loaders.Add(t.GetLoadConfigTask());
                                    });

                                    ProfilingQuizes.Values.ForEach(t => {
                                        loaders.Add(t.GetLocaliseContentTask());
                                        loaders.Add(t.GetLocaliseDescriptorTask());
                                        loaders.Add(t.GetLoadConfigTask());
                                    });

                                    BPMs.Values.ForEach(t => {
                                        loaders.Add(t.GetLocaliseDescriptorTask());
                                        loaders.Add(t.GetLoadConfigTask());
                                    });

                                    Prompts.Values.ForEach(t => {
                                        loaders.Add(t.GetLocaliseDescriptorTask());
                                        loaders.Add(t.GetLocaliseContentTask());
                                        loaders.Add(t.GetLoadConfigTask());
                                    });

                                    DailyQuestions.Values.ForEach(t => {
                                        loaders.Add(t.GetLocaliseDescriptorTask());
                                        loaders.Add(t.GetLocaliseContentTask());
                                    });

                                    return loaders;
                                  }, true);


            // Merges every content collection into CubeContent after localisation and config; keys
            // must be unique across all eight collections, or Add throws.
            tasks.AddFunctionCallTask(() => {
                                    BPMs.ForEach(t => CubeContent.Add(t.Key, t.Value));
                                    FactualQuizes.ForEach(t => CubeContent.Add(t.Key, t.Value));
                                    ProfilingQuizes.ForEach(t => CubeContent.Add(t.Key, t.Value));
                                    StickersPacks.ForEach(t => CubeContent.Add(t.Key, t.Value));
                                    PrayerPhrases.ForEach(t => CubeContent.Add(t.Key, t.Value));
                                    BibleStories.ForEach(t => CubeContent.Add(t.Key, t.Value));
                                    Prompts.ForEach(t => CubeContent.Add(t.Key, t.Value));
                                    DailyQuestions.ForEach(t => CubeContent.Add(t.Key, t.Value));
            }, true);

            // Each Bible story gets the IDs of prompts whose ParentContentID equals its own ID, in
            // Prompts' enumeration order; a story with no matching prompts gets an empty list.
            // Needs both collections parsed first.
            tasks.AddFunctionCallTask(() => {
                                        BibleStories.Values.ForEach(bs => bs.PromptContentList = Prompts.Values.
                                                                        Where(p => p.ParentContentID == bs.ID).
                                                                        Select(p => p.ID).
                                                                        ToList());
                                      }, true);

            // Creates every type bucket before filling it, so the indexers below find their keys.
            tasks.AddFunctionCallTask(() => {
                                            CubeContentByType.Add("Bpm", new List< AbstractContentItemDefinition>());
                                            CubeContentByType.Add("Quiz", new List< AbstractContentItemDefinition>());
                                            CubeContentByType.Add("Sticker", new List< AbstractContentItemDefinition>());
                                            CubeContentByType.Add("PrayerPhrase", new List< AbstractContentItemDefinition>());
                                            CubeContentByType.Add("BibleStory", new List< AbstractContentItemDefinition>());
                                            CubeContentByType.Add("Video", new List< AbstractContentItemDefinition>());
                                            CubeContentByType.Add("Prompt", new List< AbstractContentItemDefinition>());
                                            CubeContentByType.Add("DailyQuestion", new List<AbstractContentItemDefinition>());

                                            CubeContentByType["Bpm"].AddRange(BPMs.Values.Cast<AbstractContentItemDefinition>().ToList());
                                            CubeContentByType["Quiz"].AddRange(FactualQuizes.Values.Cast<AbstractContentItemDefinition>().ToList());
                                            CubeContentByType["Quiz"].AddRange(ProfilingQuizes.Values.Cast<AbstractContentItemDefinition>().ToList());
                                            CubeContentByType["Sticker"].AddRange(StickersPacks.Values.Cast<AbstractContentItemDefinition>().ToList());
                                            CubeContentByType["PrayerPhrase"].AddRange(PrayerPhrases.Values.Cast<AbstractContentItemDefinition>().ToList());
                                            CubeContentByType["BibleStory"].AddRange(BibleStories.Values.Cast<AbstractContentItemDefinition>().ToList());
                                            CubeContentByType["Prompt"].AddRange(Prompts.Values.Cast<AbstractContentItemDefinition>().ToList());
                                            CubeContentByType["DailyQuestion"].AddRange(DailyQuestions.Values.Cast<AbstractContentItemDefinition>().ToList());
                                      }, true);
            // Each BPM takes the NumericRankValue of the first rank in list order whose Rewards
            // contain its ID; with no match, RequiredRank is left as it was. Needs
            // RankDefinitions, so the static content chain must already have run.
            tasks.AddFunctionCallTask(()=>
                                          {
                                              BPMs.Values.ForEach(bpm =>
                                                                      {
                                                                          RankDefinition rank = RankDefinitions.FirstOrDefault(r=>r.Rewards.Contains(bpm.ID));
                                                                          if (rank != null)
                                                                          {
                                                                              bpm.RequiredRank = rank.NumericRankValue;
                                                                          }
                                                                      });

                                          }, true);
            return tasks;
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown ID rather than returning null.
        /// </summary>
        public BPMDefinition GetBPMDefinition(string bpmID)
        {
            return BPMs[bpmID];
        }

        /// <summary>
        /// Looks in factual quizzes first, then profiling quizzes, and returns null when neither
        /// holds the ID.
        /// </summary>
        public QuizDefinition GetQuizDefinition(string quizID)
        {
            if (FactualQuizes.ContainsKey(quizID))
            {
                return FactualQuizes[quizID];
            }
            if (ProfilingQuizes.ContainsKey(quizID))
            {
                return ProfilingQuizes[quizID];
            }
            return null;
        }

        /// <summary>
        /// Expects a JSON object with a "Cities" array whose entries give Name and Path. Each city
        /// is registered by name at once and its load tasks are chained in file order; a repeated
        /// name makes Cities.Add throw.
        /// </summary>
        private ITask GetCityLoadTasks(TextAsset cityList)
        {
            TaskChain tasks = new TaskChain();

            JsonNode jsonNode = Json.Parse(cityList.text);
            var jsonClass = jsonNode.AsObject;
            var cityArray = jsonClass["Cities"].AsArray;
            foreach (JsonNode node in cityArray)
            {
                string name = node["Name"].Value;
                string configPath = node["Path"].Value;

                // Path is used as the asset ID as given, without ROOT_DIRECTORY.
                CityDefinition cityDefinition = new CityDefinition(name, new AssetID(configPath));
                Cities.Add(name, cityDefinition);

                tasks.Add(cityDefinition.GetLoadTasks());
            }
            return tasks;
        }

        /// <summary>
        /// Merges all cities' districts into one dictionary, so a district key used by two cities
        /// makes Add throw.
        /// </summary>
        private void PopulateDistricts()
        {
            foreach (CityDefinition cityDef in Cities.Values)
            {
                foreach (var districtDef in cityDef.Districts)
                {
                    Districts.Add(districtDef.Key, districtDef.Value);
                }
            }
        }

        /// <summary>
        /// Returns the text after the last '/', for example "Stickers/Pack01" gives "Pack01". With
        /// no '/', LastIndexOf gives -1, so the start index is 0 and the whole string is returned.
        /// </summary>
        private string GetID(string file)
        {
            return file.Substring(file.LastIndexOf("/") + 1);
        }

        /// <summary>
        /// Defers reading the list asset until the task runs, after the asset load. For each file
        /// entry, the item's ID comes from GetID, and the item is built by reflection with (ID,
        /// full path), so each content type needs a constructor taking two strings or
        /// CreateInstance throws.
        /// </summary>
        private ITask BuildContentParseTask(Dictionary<AssetID, Asset> assetsLoaded, AssetID assetID, IDictionary contentCollection, Type type)
        {
            return new TaskDelegate(() => {
                                        var list = assetsLoaded[assetID].LoadedObj as TextAsset;

                                        return new ParseContentListTask(list, (file) => {
                                                var contentID = GetID(file);
                                                contentCollection.Add(contentID, Activator.CreateInstance(type, contentID, ROOT_DIRECTORY + file));
                                        });
                                    });
        }

        /// <summary>
        /// Links ranks into a doubly linked chain in list order. For A, B, C: at i=1
        /// B.PreviousRank=A and A.NextRank=B; at i=2 C.PreviousRank=B and B.NextRank=C. A's
        /// PreviousRank and C's NextRank are never assigned here.
        /// </summary>
        private void SetupRankDefinitions()
        {
            for (int i = 0; i < RankDefinitions.Count; i++)
            {
                RankDefinition item = RankDefinitions[i];
                if (i > 0)
                {
                    RankDefinition prevItem;
                    item.PreviousRank = prevItem = RankDefinitions[i-1];
                    prevItem.NextRank = item;
                }
            }
        }
    }
}
