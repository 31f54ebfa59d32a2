/*
 * Loads the loading-screen factoids: a JSON descriptor gives the factoid count and the path of a
 * localisation file, that file is added to the localisation data, and random factoid keys are then
 * handed out. GetLoadTasks fixes the order: parse first, then register the localisation file (this
 * needs LocalisedContentFilePath from the parse step), then set IsLoaded.
 */
using System;
using UnityEngine;

using SimpleJson;

using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Localisation;


namespace Assets.Scripts.Game.WorldDefinition
{
    public class LoadingFactoids
    {
        /// <summary>
        /// Base localisation key e.g. the first factoid is factoid_id_1 the second is factoid_id_2 and so on
        /// </summary>
        private const string BASE_LOCALISATION_ID = "factoid_id_";



        public LoadingFactoids()
        {
   
        }

        public bool IsLoaded { get; private set; }

        /// <summary>
        /// Hoe many factoids are there in the list
        /// </summary>
        public int FactoidsAmount { get; private set; }


        /// <summary>
        /// path to the localised file containing all the factoids
        /// </summary>
        public string LocalisedContentFilePath { get; private set; }


        public TaskChain GetLoadTasks(TextAsset loadingFactoidsList)
        {
            TaskChain taskChain = new TaskChain();

            taskChain.Add(ParseLoadingFactoids(loadingFactoidsList));
            taskChain.Add(GetLocaliseContentTask());
            // Added last in the chain, so IsLoaded is only set after both earlier tasks.
            taskChain.AddFunctionCallTask(() => { this.IsLoaded = true; });

            return taskChain;
        }

        public ITask ParseLoadingFactoids(TextAsset loadingFactoidsList)
        {
            FunctionCallTask task = new FunctionCallTask(() => 
            {
                JsonNode json = SimpleJson.Json.Parse(loadingFactoidsList.text);

                // The JSON key is read exactly as spelled here ("FactoidsAmmount"), so the data
                // file must use the same spelling.
                this.FactoidsAmount = json["FactoidsAmmount"].AsInt;
                this.LocalisedContentFilePath = json["LocalisationFilePath"];
            });

            return task;
        }


        public ITask GetLocaliseContentTask()
        {
            FunctionCallTask task = new FunctionCallTask(() => 
            {
                string fileName = this.LocalisedContentFilePath;
                // The body runs when the task runs, not when it is built, so it reads the path
                // that ParseLoadingFactoids has already stored.
                Localisation.Get.AddLocalisedData(fileName, fileName);
            });
            

            return task;
        }

        public string GetRandomFactoidLocalisationID()
        {
            // Unity's integer Random.Range excludes its upper bound, so the indices are 1-based:
            // with FactoidsAmount 5 the index is 1 to 5, giving keys factoid_id_1 to factoid_id_5.
            // With FactoidsAmount 0, Range(0, 0) returns 0, so the key is factoid_id_1.
            int factoidIndex = 1 + UnityEngine.Random.Range(0, FactoidsAmount);
            return BASE_LOCALISATION_ID + factoidIndex;
        }
    }


}
