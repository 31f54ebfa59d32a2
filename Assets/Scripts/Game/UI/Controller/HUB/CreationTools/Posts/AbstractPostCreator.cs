/*
 * Base component for the post layout creators, holding Screen.height fractions for padding, the
 * description strip and the profile picture.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Posts
{
	[ExecuteInEditMode]
	public class AbstractPostCreator : MonoBehaviour
	{
		[SerializeField]
		protected float BORDER_PADDING_FRACTION = 0.0175f;
		[SerializeField]
		protected float DESCRIPTION_HEIGHT_FRACTION = 0.05f;

		protected const float PROFILE_PIC_SIZE_FRACTION = 0.175f;
	}
}
