/*
 * Canvas controller for a hue slider. Activation loads and instantiates the picker prefab, and
 * SetupUI wires the slider. Each slider change computes an RGB colour, shows it on the brush
 * image, stores it in BrushCol and bubbles COLOUR_PICKER_VALUE_CHANGED_EVENT upward. SetColour
 * works the other way, deriving a slider position from a colour; setting the slider value triggers
 * the same change handler.
 */
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.UI.Controller.HUB.CreationTools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Elements {
    internal class ColourPickerController : AbstractCanvasController {
        public static readonly string COLOUR_PICKER_VALUE_CHANGED_EVENT = "ColourPickerValueChanged";

        private const float ONE_SIXTH = 1.0f / 6.0f;
        private const float ONE_SIXTH_ANGLE = 360f / 6f;

        /// <summary>
        /// Peak angles on the 360 degree slider circle: red at 60, green at 180 and blue at 300.
        /// </summary>
        private const float R_ANGLE = 360f / 6f;
        private const float G_ANGLE = R_ANGLE * 3f;
        private const float B_ANGLE = R_ANGLE * 5f;

        private GameObject colourPickerObj;
        private RawImage colourPickerBrush;
        private Slider colourPickerSlider;

        /// <summary>
        /// Static, so the last slider position carries over to every later picker. The default of
        /// five sixths times 360 equals B_ANGLE.
        /// </summary>
        private static float brushColSliderPos = 0.8333333f;
        public Color BrushCol { get; private set; }

        public RectTransform GetTransform { get { return colourPickerObj.GetComponent<RectTransform>(); } }

        public readonly AssetID colourPickerID = new AssetID("Prefabs/UI/HUB/ColourPicker");

        public ColourPickerController (GameManager gameManager, AbstractController parent) : base (gameManager, parent, true )
        {
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            TaskChain activationChain = base.GetActivationTasks(activationData);
            activationChain.Add(CreateLoadAssetsTask(colourPickerID));
            activationChain.AddFunctionCallTask(SetupUI);

            return activationChain;
        }

        private void SetupUI()
        {
            colourPickerObj = InstantiateRootElement(colourPickerID, false);

            colourPickerSlider = colourPickerObj.transform.GetComponentNamed<Slider>("Slider");
            // The listener is added before the stored position is applied, so restoring the value
            // can run SliderChanged.
            colourPickerSlider.onValueChanged.AddListener(SliderChanged);

            colourPickerBrush = colourPickerObj.transform.GetComponentNamed<RawImage>("Brush");

            colourPickerSlider.value = brushColSliderPos;
        }

        void SliderChanged(float val)
        {
            brushColSliderPos = val;

            float angle = val * 360f;

            // Each channel is built from the absolute DeltaAngle between the slider angle and that
            // channel's peak, which runs from 0 to 180. That distance goes to Interpclamp with 1
            // and 0 over a 0 to 120 degree span. At the default angle of 300, blue's distance is
            // 0, while red's and green's are both 120.
            float red = MathUtils.Interpclamp(1f, 0f, Mathf.Abs(Mathf.DeltaAngle(angle, R_ANGLE)), 0f, ONE_SIXTH_ANGLE * 2f);
            float green = MathUtils.Interpclamp(1f, 0f, Mathf.Abs(Mathf.DeltaAngle(angle, G_ANGLE)), 0f, ONE_SIXTH_ANGLE * 2f);
            float blue = MathUtils.Interpclamp(1f, 0f, Mathf.Abs(Mathf.DeltaAngle(angle, B_ANGLE)), 0f, ONE_SIXTH_ANGLE * 2f);

            Color col = new Color(red, green, blue);
            colourPickerBrush.color = col;

            BrushCol = col;

            BubbleEventUp(COLOUR_PICKER_VALUE_CHANGED_EVENT, col);
        }

        /// <summary>
        /// Maps a colour back to a slider position by branching on which channels are non-zero,
        /// then assigns that position to the slider. The slider raises the change handler when the
        /// value differs.
        /// </summary>
        public void SetColour(Color col)
        {
            float slider = 0f;

            //red is start of rainbow
            if (col.r > 0)
            {
                if (col.g > 0)
                {
                    //red to dark green
                    slider = MathUtils.Interpclamp(ONE_SIXTH, 0.5f, col.r, 1f, 0f);
                }
                else
                {
                    if(col.r >= 0.5f)
                    {
                        slider = MathUtils.Interpclamp(0f, ONE_SIXTH, col.r, 0.5f, 1f);
                    }
                    else
                    {
                        slider = MathUtils.Interpclamp(1f-ONE_SIXTH, 1f, col.b, 0.5f, 1f);
                    }
                }
            }
            else
            {
                slider = MathUtils.Interpclamp(1f-ONE_SIXTH, 0.5f, col.b, 1f, 0f);
            }

            colourPickerSlider.value = slider;
        }
    }
}
