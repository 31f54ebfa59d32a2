/*
 * On Awake, rescales a LayoutElement's preferred width and height from originalScreenResolution to
 * the current screen, then adds a fixed offset.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Elements
{
    [RequireComponent(typeof(LayoutElement))]
    public class LayoutElementScaler : MonoBehaviour
    {
        [SerializeField]
        private Vector2 originalScreenResolution;
        [SerializeField]
        private Vector2 offset;


        void Awake()
        {
            
            LayoutElement layoutElement = GetComponent<LayoutElement>();

            Vector2 scale = new Vector2(layoutElement.preferredWidth / originalScreenResolution.x, layoutElement.preferredHeight / originalScreenResolution.y);
            Vector2 newScale = new Vector2(Screen.width * scale.x, Screen.height * scale.y);

            // A preferred width of 300 at a design width of 1920 becomes 200 on a 1280-wide
            // screen; offset.x is then added unscaled.
            layoutElement.preferredWidth = newScale.x + offset.x;
            layoutElement.preferredHeight = newScale.y + offset.y;
            
        }
    }
}
