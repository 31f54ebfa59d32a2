/*
 * Keeps an on-disk JSON manifest of cached assets, with one entry per asset holding StringID,
 * Type, URL and Version, held in memory as the Assets array. LoadManifest must run before the
 * other methods see real data: it writes an empty manifest file if none exists, then parses the
 * file. DeleteAsset changes only the in-memory array, while SaveAsset inserts or updates an entry
 * and then rewrites the whole file, so a deletion reaches disk on the next save.
 */
using System.IO;
using SimpleJson;

namespace Assets.Scripts.Engine.Assets {
    class LocalAssetManifest {
        private readonly string AssetManifestPath;

        public JsonArray Assets {
            get;
            private set;
        }

        private JsonNode jsonNode;

        public LocalAssetManifest(string filepath) {
            jsonNode = new JsonNode();
            Assets = new JsonArray();
            AssetManifestPath = filepath;
        }

        public void LoadManifest() {
            if (!File.Exists(AssetManifestPath)) {
                string manifestJson = "{\r\n";
                manifestJson += "\t\"Assets\":[\r\n";
                manifestJson += "\t\t\r\n";
                manifestJson += "\t]\r\n";
                manifestJson += "}";

                File.WriteAllText(AssetManifestPath, manifestJson);
            }

            jsonNode = Json.Parse(File.ReadAllText(AssetManifestPath));

            // Assets is a child of jsonNode, so edits made through it appear when SaveAsset
            // serialises jsonNode.
            Assets = jsonNode["Assets"].AsArray;
        }

        public void DeleteAsset(Asset asset) {
            JsonNode nodeToDelete = null;
            foreach (JsonNode jAsset in Assets.Children) {
                if (jAsset["StringID"].Value == asset.StringID) {
                    nodeToDelete = jAsset;
                    break;
                }
            }

            Assets.Remove(nodeToDelete);
        }

        public void SaveAsset(Asset asset) {
            JsonClass jAsset = null;

            foreach (JsonNode temp in Assets.Children) {
                if (temp["StringID"].Value == asset.StringID) {
                    jAsset = temp as JsonClass;
                    break;
                }
            }

            // An entry is matched by StringID; a match is updated in place, otherwise a new object
            // is filled in and then appended.
            bool isNewAsset = jAsset == null;
            if (isNewAsset) {
                jAsset = new JsonClass();
            }

            jAsset["StringID"] = asset.StringID;
            jAsset["Type"] = asset.Type.ToString();
            jAsset["URL"] = asset.Url;
            jAsset["Version"] = asset.Version;

            if (isNewAsset) {
                Assets.Add(jAsset);
            }

            StreamWriter writer = new StreamWriter(AssetManifestPath);
            writer.Write(jsonNode.ToString());
            writer.Close();
        }

        public string GetVersion(string assetID) {
            foreach (JsonNode jAsset in Assets.Children) {
                if (jAsset["StringID"].Value == assetID) {
                    return (string)jAsset["Version"];
                }
            }

            // Returns null for an ID with no entry, so any non-null version from the caller
            // compares as different.
            return null;
        }
    }
}
