/*
 * Presents one tile of the horizontal content selector in one of several visual states, set by the
 * controller that creates it. Each Set method toggles the same serialized containers, texts and
 * background material, so the last call decides what shows. The lower strip shows a score, a star
 * row or full-width text, one at a time. The unavailable, coming-soon and locked states make the
 * tile's Button non-interactive, and none of the methods here turns it back on.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Game.UI.Elements;

namespace Assets.Scripts.Game.UI.Controller.HorizontalContentSelector
{
	public class HorizontalContentPageItem : MonoBehaviour
	{
		public Button Button;

		[SerializeField] private Sprite starOn;
		[SerializeField] private Sprite starOff;
		[SerializeField] private Image background;
		[SerializeField] private Text title;
		[SerializeField] private Text description;
		[SerializeField] private Image newIcon;
		[SerializeField] private RectTransform lockedContainer;
		[SerializeField] private RectTransform availableContainer;
		[SerializeField] private Material newMaterial;
		[SerializeField] private Material availableMaterial;
		[SerializeField] private Material unavailableMaterial;
		[SerializeField] private RectTransform starContainer;
		[SerializeField] private Image[] stars;
		[SerializeField] private RectTransform scoreContainer;
		[SerializeField] private Text score;
		[SerializeField] private Text lowerFullWidthText;
		[SerializeField] private LocalisedText requiredRank;

		/// <summary>
		/// newContent picks the highlighted material and shows the new icon; with false the plain
		/// available material is used.
		/// </summary>
		public void SetAvailable( string title, string description, bool newContent = true )
		{
			availableContainer.gameObject.SetActive( true );
			lockedContainer.gameObject.SetActive( false );
			this.title.gameObject.SetActive( true );
			this.description.gameObject.SetActive( true );

			this.title.text = title;
			this.description.text = description;
			background.material = newContent ? newMaterial : availableMaterial;
			newIcon.gameObject.SetActive( newContent );
		}

		public void SetUnavailable()
		{
			// Title, rank requirement and new icon are hidden; the description's visibility is
			// left as it was.
			availableContainer.gameObject.SetActive( false );
			newIcon.gameObject.SetActive( false );
			title.gameObject.SetActive( false );
			lockedContainer.gameObject.SetActive( true );
			background.material = unavailableMaterial;
			requiredRank.gameObject.SetActive( false );
			Button.interactable = false;
		}
		
		public void SetComingSoon( string title, string description )
		{
			availableContainer.gameObject.SetActive( true );
			scoreContainer.gameObject.SetActive( false );
			starContainer.gameObject.SetActive( false );
			lowerFullWidthText.gameObject.SetActive( true );
			// The label is a fixed English string, not a localised one.
			lowerFullWidthText.text = "Coming Soon";
			newIcon.gameObject.SetActive( false );
			this.title.gameObject.SetActive( true );
			this.description.gameObject.SetActive( true );
			this.title.text = title;
			this.description.text = description;
			lockedContainer.gameObject.SetActive( false );
			background.material = unavailableMaterial;
			requiredRank.gameObject.SetActive( false );
			Button.interactable = false;
		}
		
		public void SetLocked( string title, int rankRequired )
		{
			availableContainer.gameObject.SetActive( false );
			newIcon.gameObject.SetActive( false );
			this.title.gameObject.SetActive( true );
			this.description.gameObject.SetActive( false );
			lockedContainer.gameObject.SetActive( true );
			// Only the format value is set here. Whether the rank text shows is left to earlier
			// calls or the prefab, since SetUnavailable, SetComingSoon and SetPersonality hide it.
			this.requiredRank.SetFormatValues( rankRequired );
			
			this.title.text = title;
			background.material = unavailableMaterial;
			Button.interactable = false;
		}

		public void SetScore( int score )
		{
			starContainer.gameObject.SetActive( false );
			scoreContainer.gameObject.SetActive( true );
			this.score.text = score.ToString();
		}

		public void SetStars( params bool[] starsAchieved )
		{
			scoreContainer.gameObject.SetActive( false );
			starContainer.gameObject.SetActive( true );

			// One flag per star, in order: SetStars(true, false) shows stars[0] on and stars[1]
			// off. Stars beyond the flags keep their sprite, and more flags than stars throws.
			for( int i = 0; i < starsAchieved.Length; i++ )
			{
				Image currentStar = stars[i];
				currentStar.sprite = starsAchieved[i] ? starOn : starOff;
			}
		}

		public void SetPersonality( string personality = "" )
		{
			requiredRank.gameObject.SetActive( false );
			scoreContainer.gameObject.SetActive( false );
			lowerFullWidthText.gameObject.SetActive( true );
			starContainer.gameObject.SetActive( false );

			// Null or empty shows "..." as a placeholder.
			lowerFullWidthText.text = ( string.IsNullOrEmpty( personality ) ) ? "..." : personality;
			
		}
	}
}
