/*
 * Provides free-text entry for the prayer canvas. Activation creates one category per font style,
 * each holding the same seven colour swatches, then opens the on-screen keyboard and creates an
 * empty black TextLayer as the current Layer. Each GameUpdate copies the keyboard's text into that
 * layer until the keyboard reports done. Choosing a category applies its font style, choosing a
 * swatch applies its colour, and Deactivate hides a keyboard that is still open.
 */
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Input;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Layers;
using UnityEngine;

namespace Assets.Scripts.Game.UI.Controller.HUB.CreationTools
{
    internal class TextTool : AbstractCreationTool
    {
        /// <summary>
        /// Pairs a font style with the sprite shown as its category icon.
        /// </summary>
        private struct TextToolCategoryDesc
        {
            public FontStyle style;
            public SpriteAssetID spriteID;
            
        
            public TextToolCategoryDesc(FontStyle style,SpriteAssetID spriteID)
            {
                this.style = style;
                this.spriteID = spriteID;
            }
        }
        
        
        private TouchScreenKeyboard keyboard;

        private readonly AssetID fontAssetID = new AssetID("Fonts/UI/toony_loons");

        private readonly SpriteAssetID brushColourSpriteID = new SpriteAssetID("Textures/UI/HUB/Paint/DefaultBrush", "DefaultBrush");

        /// <summary>
        /// One category is built per entry, in this order, and the first (Normal) is selected on
        /// activation.
        /// </summary>
        private readonly TextToolCategoryDesc[] textToolDescriptions =
        {
            new TextToolCategoryDesc(FontStyle.Normal, new SpriteAssetID("Textures/UI/ui_icons", "ui_type_normal")),
            new TextToolCategoryDesc(FontStyle.Italic, new SpriteAssetID("Textures/UI/ui_icons", "ui_type_italic")),
            new TextToolCategoryDesc(FontStyle.BoldAndItalic, new SpriteAssetID("Textures/UI/ui_icons", "ui_type_bold_italic"))
        };

        private readonly Color[] brushColours =
        {
            Color.black,
            Color.white,
            Color.red,
            Color.green,
            Color.blue,
            Color.yellow,
            Color.gray
        };

        public TextTool(AbstractGameManager gameManager, AbstractController parent) : base(gameManager, parent)
        {
        }

        public override ToolTypes ToolType => ToolTypes.Text;

        private TextLayer TextLayer => Layer as TextLayer;
        
        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            TaskChain tasks = base.GetInitialisationTasks(initData);
            
            // Each category icon sprite is queued as a separate load task after the font and the
            // swatch sprite.
            tasks.Add(CreateLoadAssetsTask(fontAssetID, brushColourSpriteID));
            
            foreach (TextToolCategoryDesc description in textToolDescriptions)
            {
                tasks.Add(CreateLoadAssetsTask(description.spriteID));
            }
            
            return tasks;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            TaskChain tasks = base.GetActivationTasks(activationData);
            
            tasks.AddFunctionCallTask(ActivateUI);
            tasks.AddFunctionCallTask(() => SelectCategory(categories[0]));
            
            return tasks;
        }

        private void ActivateUI()
        {
            Sprite brushColourSprite = (Sprite)GetLoadedObject(brushColourSpriteID);

            for (int i = 0; i < textToolDescriptions.Length; i++)
            {
                // Copied into a local on each iteration so each category's callback applies its
                // own style.
                TextToolCategoryDesc category = textToolDescriptions[i];
                Sprite icon = (Sprite)GetLoadedObject(category.spriteID);
                CreationToolSubCategory toolCategory = AddCategory(icon, Color.white, (obj) => { ChangeFontStyle(category.style, obj); } );

                for (int j = 0; j < brushColours.Length; j++)
                {
                    Color col = brushColours[j];
                    // The same swatch sprite is tinted with each colour; col is a per-iteration
                    // local, so each swatch sets its own colour.
                    AddSelectionItem(toolCategory, brushColourSprite, col, 0.65f, true, () => { ChangeColour(col); });
                }
            }

            string initialText = string.Empty;
            
            //Setup on-screen keyboard
            keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false, false, false);
            Font f = GetLoadedObject(fontAssetID) as Font;
            TextLayer textLayer = PrayerParentController.CreateLayer<TextLayer>();
            textLayer.SetText(f, fontAssetID, Color.black, initialText);
            // Setting Layer here means the TextLayer cast used by the style, colour and update
            // methods is non-null once activation has run.
            Layer = textLayer;
        }
        
        private void ChangeFontStyle(FontStyle style, CreationToolSubCategory category)
        {
            TextLayer.SetStyle(style);
            // Selecting the category also marks it as the current one in the UI after the style is
            // applied.
            SelectCategory(category);
        }
            
        private void ChangeColour(Color col)
        {
            TextLayer.SetColour(col);
        }

        public override void GameUpdate(float dt)
        {
            base.GameUpdate(dt);
            
            if (keyboard != null)
            {
                // The text is copied on every frame the keyboard is tracked, including the frame
                // it reports done, so the final input reaches the layer before the reference is
                // dropped.
                TextLayer.SetText(keyboard.text);
                if (keyboard.done)
                {
                    keyboard = null;
                }
            }
        }

        public override void Deactivate()
        {
            // Only a keyboard still tracked and active is hidden; after done the reference is
            // already null and nothing is done.
            if (keyboard != null && keyboard.active)
            {
                keyboard.active = false;
            }

            base.Deactivate();
        }

        public override void ProcessInput(InputState input)
        {
            base.ProcessInput(input);

            // As in the sticker tool, base input runs first and the current text layer is then
            // moved by it.
            ProcessMoveableLayerInput(input);
        }
    }
}
