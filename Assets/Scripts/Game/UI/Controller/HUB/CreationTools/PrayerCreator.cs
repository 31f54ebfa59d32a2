/*
 * Sets up an off-screen canvas on which a prayer is composed from stacked layers, and turns those
 * layers to and from JSON. Initialisation loads the renderer and layer-template prefabs, and
 * activation instantiates the renderer and gives its camera a render texture sized from the
 * requested width. CreateLayer instantiates the template under the renderer, builds a typed Layer
 * around it by reflection and appends it to Layers. Layers is the shared list that the serialise,
 * deserialise, reload and destroy methods all walk in order. Deactivate destroys everything
 * activation created.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Layers;
using SimpleJson;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Game.UI.Controller.HUB.CreationTools
{
    public class PrayerCreator : AbstractController
    {
        /// <summary>
        /// JSON keys of each serialised layer entry: the layer's class name, and a nested object
        /// that the layer fills itself.
        /// </summary>
        private const string LAYER_TYPE = "layerType";
        private const string LAYER_DATA = "layerData";
        
        /// <summary>
        /// Null until SetupRenderer has run during activation, so CanvasRT can only be read after
        /// activation.
        /// </summary>
        public Camera CanvasCamera { get; private set; }
        
        private GameObject temporaryCameraObj;

        private GameObject rendererObj;
        
        private Transform backgroundTransform;

        /// <summary>
        /// Both prefabs are queued for loading in GetInitialisationTasks, and SetupRenderer and
        /// CreateLayer later fetch them with GetLoadedObject.
        /// </summary>
        private readonly AssetID canvasRendererAssetID = new AssetID("Prefabs/UI/HUB/PrayerCanvasRenderer");
        private readonly AssetID layerAssetID = new AssetID("Prefabs/UI/HUB/LayerTemplate");

        public PrayerCreator(AbstractGameManager gameManager, AbstractController parent) : base(gameManager, parent)
        {
            Layers = new List<Layer>();
        }
        
        public RenderTexture CanvasRT => CanvasCamera.targetTexture;

        public List<Layer> Layers { get; private set; }
        
        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            TaskChain tasks = base.GetInitialisationTasks(initData);
            
            tasks.Add(CreateLoadAssetsTask(layerAssetID, canvasRendererAssetID));
            
            return tasks;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            // activationData must be a non-null PrayerCreatorArgs; otherwise the cast or the
            // PrayerWidth read throws before any task is queued.
            PrayerCreatorArgs args = (PrayerCreatorArgs) activationData;

            // Height is width divided by the aspect ratio, e.g. width 1024 with ratio 0.75 gives
            // 1365.33, which SetupRenderer truncates to 1365 pixels.
            Vector2 canvasResolution = new Vector2(args.PrayerWidth, args.PrayerWidth / GameConfig.MyStoryHUBValues.CreationsAspectRatio);
            
            TaskChain tasks = base.GetActivationTasks(activationData);
            
            // The renderer is built as a task after the base activation tasks, using the
            // resolution already computed here.
            tasks.AddFunctionCallTask(()=>SetupRenderer(canvasResolution));
            
            return tasks;
        }

        private void SetupRenderer(Vector2 canvasResolution)
        {
            // Creates a bare camera at the origin with a far clip plane of 1; it is kept only so
            // that Deactivate can destroy it.
            temporaryCameraObj = new GameObject("TempCamera");
            temporaryCameraObj.transform.position = Vector3.zero;
            Camera cam = temporaryCameraObj.AddComponent<Camera>();
            cam.farClipPlane = 1;

            GameObject document = (GameObject)GetLoadedObject(canvasRendererAssetID);
            rendererObj = (GameObject) Object.Instantiate(document, document.transform.position, document.transform.rotation);
            // BaseCanvas is the background that CreateLayer uses as the reference for the
            // position, rotation and scale of every new layer.
            backgroundTransform = rendererObj.GetComponentNamed<Transform>("BaseCanvas");
            CanvasCamera = rendererObj.GetComponentNamed<Camera>("Camera");
            CanvasCamera.GetComponent<TextureRenderCamera>().SetTexture(new RenderTexture((int)canvasResolution.x, (int)canvasResolution.y, 1));
        }

        /// <summary>
        /// Calls Recreate on each existing layer, in list order, with the supplied loaded assets.
        /// </summary>
        public void LoadLayers(Dictionary<AssetID, Asset> layerAssets)
        {
            foreach (Layer layer in Layers)
            {
                layer.Recreate(layerAssets);
            }
        }
        
        public override void Deactivate()
        {
            // Layer objects are destroyed and the list is cleared first, so a later activation
            // starts with an empty Layers list.
            DestroyLayers();
            Object.Destroy(rendererObj);
            Object.Destroy(temporaryCameraObj);
            base.Deactivate();
        }

        public Layer CreateLayer<T>(Type toolType) where T : Layer
        {
            // Each layer sits 0.1 units further along the background's negative forward axis than
            // the previous one, e.g. with two layers already present the new one is offset by 0.3.
            GameObject layerObj = 
                (GameObject)Object.Instantiate(
                    GetLoadedObject(layerAssetID), 
                    backgroundTransform.position - (Layers.Count + 1) * backgroundTransform.forward * 0.1f,
                    backgroundTransform.rotation);
            layerObj.transform.SetParent(rendererObj.transform);
            layerObj.transform.localScale = backgroundTransform.localScale;

            object[] constructorArgs = {
                layerObj,
                toolType
            };
            // T must declare a public constructor whose parameters accept a GameObject and a Type;
            // if none exists GetConstructor returns null and the Invoke call throws.
            Type[] paramTypes = Type.GetTypeArray(constructorArgs);
            System.Reflection.ConstructorInfo constructorInfo = typeof(T).GetConstructor(paramTypes);

            T layerObjectT = (T)constructorInfo.Invoke(constructorArgs);
            Layers.Add(layerObjectT);
            
            return layerObjectT;
        }

        public void DestroyLayers()
        {
            foreach (Layer layer in Layers)
            {
                Object.Destroy(layer.LayerObject);
            }
            Layers.Clear();
        }

        /// <summary>
        /// Appends one entry per layer, in list order, as {layerType: class name, layerData: object
        /// filled by the layer's ToJson}.
        /// </summary>
        public void SerialiseLayers(JsonArray jLayers)
        {
            foreach (Layer layer in Layers)
            {
                JsonClass jLayerType = new JsonClass();
                JsonClass jLayerData = new JsonClass();
                jLayerType[LAYER_TYPE] = layer.GetType().Name;
                jLayerType[LAYER_DATA] = jLayerData;
                layer.ToJson(jLayerData);
                jLayers.Add(jLayerType);
            }
        }

        /// <summary>
        /// A null array is ignored; new layers are appended after any already in Layers, each
        /// created through CreateLayer so it gets the next depth offset.
        /// </summary>
        public void DeserialiseLayers(JsonArray jLayers)
        {
            if (jLayers != null)
            {
                foreach (JsonNode jLayer in jLayers)
                {
                    string layerType = jLayer[LAYER_TYPE];
                    Layer layer = null;

                    // Only the exact name StickerLayer makes a sticker layer; any other or missing
                    // type name makes a TextLayer.
                    if (layerType == "StickerLayer")
                    {
                        layer = CreateLayer<StickerLayer>(typeof(StickersTool));
                    }
                    else
                    {
                        layer = CreateLayer<TextLayer>(typeof(StickersTool));
                    }

                    JsonNode layerData = jLayer[LAYER_DATA];
                    layer.FromJson(layerData);
                }
            }
        }
    }
}
