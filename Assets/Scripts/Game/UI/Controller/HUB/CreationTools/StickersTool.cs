/*
 * Builds the sticker and phrase picker for the prayer canvas. At initialisation it queues asset
 * loads for every sticker pack and every phrase set. On activation, only packs and phrase sets
 * found in the user's inventory become categories. In those categories, each item's callback
 * creates a StickerLayer or TextLayer through the parent controller and makes it the current
 * Layer. Input is passed to the base tool and then to the moveable-layer handling, so the selected
 * layer can be moved.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Input;
using Assets.Scripts.Engine.Localisation;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Layers;
using Assets.Scripts.Game.WorldDefinition;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.HUB.CreationTools
{
    internal class StickersTool : AbstractCreationTool
    {
        private readonly StickerCatalogue stickerCatalogue;

        public StickersTool(GameManager gameManager, AbstractController parent) : base(gameManager, parent)
        {
            stickerCatalogue = gameManager.GameDefinitions.StickerCatalogue;
        }

        public override ToolTypes ToolType => ToolTypes.Stickers;
        /// <summary>
        /// No layer exists when the tool opens; one is created only when the user picks a sticker
        /// or phrase.
        /// </summary>
        protected override bool CreateLayerWhenActivated => false;
        
        private StickerLayer StickerLayer => Layer as StickerLayer;
        private TextLayer TextLayer => Layer as TextLayer;
        protected override float MinLayerScale => 1.0f;
        
        private Dictionary<string, StickersPackDefinition> StickerPacks => ((GameManager)gameManager).GameDefinitions.StickersPacks;
        private Dictionary<string, PrayerPhrasesDefinition> PhraseDefinitions => ((GameManager) gameManager).GameDefinitions.PrayerPhrases;
        
        public override TaskChain GetInitialisationTasks(object initData)
        {
            TaskChain tasks = base.GetInitialisationTasks(initData);
            tasks.Add(GetAssetLoadingTasks());
            return tasks;
        }

        public TaskChain GetAssetLoadingTasks()
        {
            // Every pack and phrase set is loaded here regardless of inventory; ownership is
            // checked only when the UI is built.
            TaskChain tasks = new TaskChain(null, true);

            foreach (string packKey in StickerPacks.Keys)
            {
                StickersPackDefinition stickerDef = StickerPacks[packKey];
                // The load task is built by a delegate, so the asset list for this pack is
                // assembled only when the chain reaches this point; stickerDef is declared inside
                // the loop, so each delegate keeps its own pack.
                tasks.AddTaskDelegate(() =>
                {
                    List<AssetID> assets = new List<AssetID>();
                    List<string> stickerIDs = stickerDef.StickerIDs;
                    foreach (string stickerId in stickerIDs)
                    {
                        assets.Add(stickerCatalogue.Get(stickerId));
                    }
                    
                    // The pack icon is loaded only when the pack defines one; otherwise SetupUI
                    // falls back to the first sticker, which is already in the list.
                    if (stickerDef.Icon != null)
                    {
                        assets.Add(stickerDef.Icon);
                    }
                    
                    return CreateLoadAssetsTask(assets);
                });
            }

            foreach (string key in PhraseDefinitions.Keys)
            {
                PrayerPhrasesDefinition phraseDef = PhraseDefinitions[key];
                
                // The config task comes before the delegates that read Phrases; those delegates
                // read phraseDef.Phrases only when they run, later in the chain than this add.
                tasks.Add(phraseDef.GetLoadConfigTask());
                tasks.AddTaskDelegate(() => { return CreateLoadAssetsTask(phraseDef.IconAssetID); });
                tasks.AddTaskDelegate(() => { return CreateLoadAssetsTask(phraseDef.Phrases.Select(x => (AssetID) x.IconAssetID).ToList()); });
                tasks.AddTaskDelegate(() => { return CreateLoadAssetsTask(phraseDef.Phrases.Select(x => (AssetID) x.FontAssetID).ToList()); });

            }
            
            return tasks;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            TaskChain tasks = base.GetActivationTasks(activationData);
            
            tasks.AddFunctionCallTask(SetupUI);
            // Requires at least one category, so the user must own at least one sticker pack or
            // phrase set, or categories[0] throws.
            tasks.AddFunctionCallTask(() => SelectCategory(categories[0]));
            
            return tasks;
        }

        private void SetupUI()
        {
            //Go through bags of stickers available.. can add more later on when they get unlocked.
            foreach (StickersPackDefinition pack in StickerPacks.Values)
            {
                if (gameManager.User.Inventory.GetItemByID(pack.ID) != null)
                {
                    // The first sticker is the default category icon, so every owned pack must
                    // list at least one sticker ID.
                    AssetID iconAssetID = stickerCatalogue.Get(pack.StickerIDs[0]);
                    if (pack.Icon != null)
                    {
                        iconAssetID = pack.Icon;
                    }

                    Sprite icon = (Sprite)GetLoadedObject(iconAssetID);
                    CreationToolSubCategory category = AddCategory(icon, Color.white, (obj) => { SelectCategory(obj); });

                    float stickersScalar = pack.StickerScalar;
                    for (int j = 0; j < pack.StickerIDs.Count; j++)
                    {
                        // stickerID and stickerSprite are fresh locals on each iteration, so each
                        // item's callback adds its own sticker rather than the last one in the
                        // loop.
                        string stickerID = pack.StickerIDs[j];
                        Sprite stickerSprite = (Sprite)GetLoadedObject(stickerCatalogue.Get(stickerID));
                        AddSelectionItemArgs args = new AddSelectionItemArgs();
                        args.Image = stickerSprite;
                        args.HasBackground = true;
                        args.SelectionCallback = () => { AddSticker(stickerID, stickerSprite, stickersScalar); };

                        if (pack.UseLabel)
                        {
                            string localisedContentFilePath = pack.LocalisedContentFilePath;
                            // Labels are translated using the sticker ID as key, from the pack's
                            // own localised content file, then shown upper-cased.
                            string translation = Localisation.Get.GetTranslation(stickerID, localisedContentFilePath);
                            args.Text = translation.ToUpper();
                        }
                        
                        AddSelectionItem(category, args);
                    }
                }
            }
            
            AddPredefinedTextCategory();
        }

        private void AddSticker(string stickerID, Sprite sticker, float startScale)
        {
            // Every selection creates a new layer and makes it the current Layer; earlier layers
            // stay on the canvas.
            Layer = PrayerParentController.CreateLayer<StickerLayer>();
            StickerLayer.SetupLayerForSticker(stickerID, sticker, startScale);
            // Marked modified straight after creation; the phrase callback below does not set this
            // flag.
            Layer.LayerModified = true;
        }
        
        private void AddPredefinedTextCategory()
        {
            foreach (string key in PhraseDefinitions.Keys)
            {
                PrayerPhrasesDefinition phraseDef = PhraseDefinitions[key];
                // As with sticker packs, a phrase set appears only if its ID is an item in the
                // user's inventory.
                if (gameManager.User.Inventory.GetItemByID(phraseDef.ID) != null)
                {
                    Sprite categoryIcon = (Sprite)GetLoadedObject(phraseDef.IconAssetID);
                    CreationToolSubCategory phraseCategory = AddCategory(categoryIcon, Color.white, category => { SelectCategory(category); });
                    
                    for (int j = 0; j < phraseDef.Phrases.Count; j++)
                    {
                        PrayerPhrasesDefinition.PrayerPhrase phrase = phraseDef.Phrases[j];
                        Sprite itemIcon = GetLoadedObject<Sprite>(phrase.IconAssetID);
                        AddSelectionItemArgs selectArgs = new AddSelectionItemArgs();
                        selectArgs.Image = itemIcon;
                        selectArgs.Text = phrase.IconLabelText.ToUpper();
                        
                        selectArgs.ImageScale = 0.65f;
                        selectArgs.OverrideBackgroundColor = true;
                        selectArgs.BackgroundColor = phrase.Color;
                        selectArgs.HasBackground = true;
                        // Selecting a phrase creates a new text layer with the phrase's font,
                        // colour and translated text, and makes it the current Layer.
                        selectArgs.SelectionCallback = () =>
                        {
                            TextLayer textLayer = PrayerParentController.CreateLayer<TextLayer>();
                            Font f = GetLoadedObject<Font>(phrase.FontAssetID);
                            textLayer.SetText(f, phrase.FontAssetID, phrase.Color, Localisation.Get.GetTranslation(phrase.LocalisedTextID));
                            Layer = textLayer;
                        };

                        AddSelectionItem(phraseCategory, selectArgs);
                    }   
                }
            }
        }
        
        public override void ProcessInput(InputState input)
        {
            base.ProcessInput(input);

            // Base input is processed first, then the current layer is moved by the same input.
            ProcessMoveableLayerInput(input);
        }
    }
}
