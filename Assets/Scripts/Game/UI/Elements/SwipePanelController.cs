/*
 * Turns a vertical ScrollRect into a pager that snaps between whole screens. Initialisation waits
 * one frame and then runs SetupUI, which finds the panel and its "Items" content and counts how
 * many parent-heights the content spans. ProcessInput records where a touch that begins inside the
 * panel started. When that same finger lifts, it moves screenIndex by one if the drag was long
 * enough. GameUpdate then eases the scroll position toward targetSwipeVal whenever no swipe is in
 * progress. The initialisation tasks must finish before GameUpdate or ProcessInput runs, since
 * both use the references that SetupUI assigns.
 */
using UnityEngine;
using UnityEngine.UI;

using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Input;
using Assets.Scripts.Engine.Utils.Extensions;

namespace Assets.Scripts.Game.UI.Elements
{
	class SwipePanelController : AbstractCanvasController
	{
		/// <summary>
		/// Gap in normalized position below which easing stops and the scroll value is set to the
		/// target exactly.
		/// </summary>
		private const float MIN_ERROR = 0.001f;
		private ScrollRect scrollRect;
		private RectTransform parentTransform;
		private RectTransform itemsTransform;
		private int numScreens;
		private int screenIndex;
		private bool swiping;
		private float startSwipeVal;
		private int swipeFingerID;
		/// <summary>
		/// Starts at 0 with screenIndex 0, so until a swipe succeeds GameUpdate eases the panel
		/// toward normalized y 0.
		/// </summary>
		private float targetSwipeVal;

		public SwipePanelController(AbstractGameManager gameManager, AbstractController parent)
            : base(gameManager, parent, true)
		{

		}

		public override TaskChain GetInitialisationTasks(object initData = null)
		{
			TaskChain chain = base.GetInitialisationTasks(initData);

			// SetupUI reads rect heights, so it runs after a frame has ended rather than right
			// after the base initialisation tasks.
			chain.Add(new WaitTillEndOfFrameTask());
			chain.Add(new FunctionCallTask(SetupUI));

			return chain;
		}

		private void SetupUI()
		{
			FindAndSetRootElement("SelectionPanel", true);

			scrollRect = RootTransform.GetFirstInChildren<ScrollRect>();

			parentTransform = this.RootTransform.GetComponent<RectTransform>();
			itemsTransform = RootTransform.GetComponentNamed<RectTransform>("Items");

			// Rounds up so a partly filled last screen still counts; items 2500 tall in an
			// 800-tall parent give 3.125, so numScreens is 4.
			numScreens = Mathf.CeilToInt(itemsTransform.rect.height / parentTransform.rect.height);
		}

		public override void GameUpdate(float dt)
		{
			base.GameUpdate(dt);

			float diff = Mathf.Abs(targetSwipeVal - scrollRect.normalizedPosition.y);
			if(!swiping && diff > MIN_ERROR)
			{
				// Each update covers 10% of the remaining gap, so a gap of 0.5 becomes 0.45, then
				// 0.405, and so on until the snap below.
				scrollRect.normalizedPosition = Vector2.Lerp(scrollRect.normalizedPosition, new Vector2(scrollRect.normalizedPosition.x, targetSwipeVal), 0.1f);
				diff = Mathf.Abs(targetSwipeVal - scrollRect.normalizedPosition.y);
				if(diff < MIN_ERROR)
				{
					scrollRect.normalizedPosition = new Vector2(scrollRect.normalizedPosition.x, targetSwipeVal);
				}
			}

		}

		public override void ProcessInput(InputState input)
		{
			base.ProcessInput(input);

			foreach (GameTouch t in input.GameTouches)
			{
				if (t.TouchState == GameTouchState.Began)
				{
					// Only a touch that begins inside the panel starts a swipe, and only that
					// finger's release ends it, so other fingers are ignored.
					if(parentTransform.ContainsPoint(t.TouchPosition))
					{
						swiping = true;
						startSwipeVal = scrollRect.normalizedPosition.y;
						swipeFingerID = t.FingerID;
					}
				}
				else if(swiping)
				{
					if(t.TouchState == GameTouchState.Ended || t.TouchState == GameTouchState.Canceled)
					{
						if(t.FingerID == swipeFingerID)
						{
							swiping = false;
							// A positive value means normalized y dropped during the drag, which
							// moves screenIndex down toward 0.
							float val = startSwipeVal - scrollRect.normalizedPosition.y;
							float diff = Mathf.Abs(val);
							// With 4 screens one screen is a third of the normalized range, so a drag
							// must exceed about 0.083 to change screen.
							float swipeLength = 1f / (numScreens - 1);
							if(diff > swipeLength * 0.25f)
							{
								if(val >= 0)
								{
									screenIndex--;
								}
								else
								{
									screenIndex++;
								}

								// screenIndex is clamped to the real screens, so the target stays
								// within 0 to 1 after repeated swipes past either end.
								screenIndex = Mathf.Clamp(screenIndex, 0, numScreens - 1);
								// With 4 screens and screenIndex 2, the target is 2/3 of the
								// normalized range.
								targetSwipeVal = swipeLength * screenIndex;
							}
						}
					}
				}
			}
		}
	}
}
