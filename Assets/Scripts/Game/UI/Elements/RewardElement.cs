/*
 * Shows a reward label. SetText activates the text object before assigning the string, so a hidden
 * label becomes visible.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Elements
{
    public class RewardElement : MonoBehaviour
    {
        public Text textObject;

        public void SetText(string strValue)
        {
            textObject.gameObject.SetActive(true);
            textObject.text = strValue;
        }
    }
}
