/*
 * A MonoBehaviour for a pickup icon loaded from a prefab. The static Instantiate method creates
 * and optionally parents and names it, Awake finds the icon Image, and SetIconImage sets its
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.States.PlayModule.UI
{
	public class PickupIcon : MonoBehaviour 
	{
		private const string PREFAB_PATH = "BPM/UI/PickupIcon";
		private Image iconImage;

		/// <summary>
		/// Returns null if the resource does not instantiate as a GameObject. An empty name keeps
		/// the instance's default name.
		/// </summary>
		public static PickupIcon Instantiate(Transform parent = null, string name = "")
		{
			var pickupIconObject = Instantiate(Resources.Load(PREFAB_PATH)) as GameObject;
			if(pickupIconObject == null)
			{
				return null;
			}

			if (parent != null) 
				pickupIconObject.transform.parent = parent;

			if (name != string.Empty)
				pickupIconObject.name = name;

			var component = pickupIconObject.GetComponent<PickupIcon>();

			return component;
		}

		void Awake () 
		{
			// Requires the prefab to have a child path Background/Icon with an Image. SetIconImage
			// depends on the reference found here.
			iconImage = transform.FindChild("Background").FindChild("Icon").GetComponent<Image>();
		}

		void Update () 
		{
		}

		public void SetIconImage(Sprite iconSprite)
		{
			iconImage.sprite = iconSprite;
		}

		public void FadeOut()
		{
			// Destroys the icon right away, with no fade.
			Destroy(gameObject);
		}
	}
}
