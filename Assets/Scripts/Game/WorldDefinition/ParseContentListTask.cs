using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine;
using SimpleJson;


namespace Assets.Scripts.Game.WorldDefinition
{
    /// <summary>
    /// Flattens a nested JSON content list into full paths and calls the processor once per path,
    /// in list order, before reporting the result.
    /// </summary>
    class ParseContentListTask : AbstractTask<List<string>>
    {   
        private const string ITEMS_KEY = "Items";
        private const string PATH_KEY = "Path";

        /// <summary>
        /// The list of stories or quizzes to be parsed
        /// </summary>
        private TextAsset textAsset;

        /// <summary>
        /// The function used to process each file found in the list (textAsset)
        /// </summary>
        private Action<string> fileProcessorFunction;


        public ParseContentListTask(TextAsset textAsset, Action<string> fileProcessorFunction)
        {
            this.textAsset = textAsset;
            this.fileProcessorFunction = fileProcessorFunction;
        }

        protected override void RunTask()
        {
            JsonClass json = SimpleJson.Json.Parse(textAsset.text).AsObject;

            List<string> paths = Parse(json);

            foreach (string path in paths)
            {
                // go through each file referenced in the list and call the desired function to process them
                fileProcessorFunction.Invoke(path);
            }

            // Notify listeners that the Task has yielded its result
            NotifyResult("Parsed content List: " + paths.Count + " content items found.", paths);
        }


        /// <summary>
        /// Recursively parses a JSON list of items. List item names are appended to the Path
        /// </summary>
        private List<string> Parse(JsonClass obj)
        {
            List<string> result = new List<string>();

            // A node missing either Path or Items contributes nothing, so a malformed entry is
            // silently skipped rather than raising.
            if (obj.ContainsKey(PATH_KEY)
                && obj.ContainsKey(ITEMS_KEY))
            {
                string path = obj[PATH_KEY].Value;
                JsonArray items = obj[ITEMS_KEY].AsArray;

                foreach (JsonNode item in items)
                {
                    if (item is JsonData)
                    {
                        // Prefixes are plain concatenation: {Path:"A/", Items:[{Path:"B/",
                        // Items:["c"]}]} yields "A/B/c", so separators must be in the data.
                        result.Add(path + item.Value);
                    }
                    else
                    {
                        // Nested results already carry their own prefix; this adds the outer one,
                        // so depth n gets n prefixes.
                        result.AddRange(
                            Parse(item.AsObject).Select(f => path + f)
                        );
                    }
                }
            }

            return result;
        }
    }
}
