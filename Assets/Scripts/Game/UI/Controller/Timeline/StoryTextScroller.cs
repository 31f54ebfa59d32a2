/*
 * Runs a timed scroll over a Text element: each Update call moves the given scrollbar from the top
 * toward the bottom in proportion to the time elapsed. While a scroll runs, the canvas group is
 * not interactable. When the elapsed time passes the duration, the completion callback is called
 * and Stop restores the saved text and interactability. Scroll must be called before Update has
 * any effect, and Update must be driven by the owner every frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Game.UI.Controller;


namespace Assets.Scripts.Game.UI.Controller.Timeline
{
	internal class StoryTextScroller
	{
		private const int SCROLL_THRESHOLD = 70;

		private string text;
		private Text textComponent;
		private Scrollbar scrollbar;
		
		private float timeElapsed;
		private float duration;
		private CanvasGroup canvasGroup;

		private System.Action onScrollingCompleteCallback;
		private bool affectScrollBar;


		public StoryTextScroller()
		{

		}

		public bool IsScrolling{ get; private set; }

		public void Scroll(Text textComponent, CanvasGroup canvasGroup, Scrollbar scrollbar, float duration, System.Action onScrollingCompleteCallback, bool scrollDown = true)
		{
			this.onScrollingCompleteCallback = onScrollingCompleteCallback;

			this.scrollbar = scrollbar;
			
			this.duration = duration;

			this.textComponent = textComponent;
			// The text is saved here so Stop can write it back to the component.
			this.text = textComponent.text;

			this.canvasGroup = canvasGroup;
			this.canvasGroup.interactable = false;

			this.timeElapsed = 0.0f;

			// When scrollDown is false, the timer and completion callback still run but the
			// scrollbar is left alone.
			this.affectScrollBar = scrollDown;
			
			IsScrolling = true;
		}

		public void Stop()
		{
			// A null textComponent marks an idle scroller, so a second Stop, or a Stop before any
			// Scroll, does nothing.
			if(textComponent != null)
			{
				IsScrolling = false;
				
				this.textComponent.text = text;

				this.canvasGroup.interactable = true;
				
				textComponent = null;
				canvasGroup = null;
				text = null;
				scrollbar = null;
				duration = 0;
			}
		}
		
		public void Update(float dt)
		{
			if(textComponent != null)
			{
				timeElapsed += dt;

				// value is the fraction of the duration that has passed; for example, 1.5 seconds
				// into a 3 second scroll it is 0.5.
				float value = timeElapsed / duration;


				if(scrollbar != null)
				{
					// Scrollbar value 1 is the top, so the scrollbar moves from 1 down to 0; at
					// 0.5 progress it sits at 0.5, and it is clamped once progress passes 1.
					float calculatedValue = 1.0f - value;

					if(affectScrollBar)
					{
						scrollbar.value = Mathf.Clamp(calculatedValue, 0, 1);
					}
				}
				
				if(value > 1)
				{
					// The callback runs before Stop, so when it runs, the text and interactability
					// have not been restored yet.
					onScrollingCompleteCallback();
					Stop();
				}
			}
		}
	}
}
