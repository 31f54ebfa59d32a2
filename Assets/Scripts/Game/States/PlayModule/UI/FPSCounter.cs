/*
 * Shows the average frames per second in a child Text and recomputes it every half second.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.States.PlayModule.UI
{
    public class FPSCounter : MonoBehaviour
	{
		/// <summary>
		/// refresh interval in seconds.
		/// </summary>
		private const float REFRESH_RATE = 0.5f;

		private Text text;
		private int frames;
		private float timer;


		private void Awake()
		{
			text = GetComponentInChildren<Text>();
		}


	    private void Update()
		{
			// Unscaled time keeps the reading correct when the time scale is changed.
			timer += Time.unscaledDeltaTime;
			frames++;

            if (!(timer >= REFRESH_RATE)) return;

            // Example: 30 frames in 0.51 s displays "FPS: 58.8".
            text.text = string.Format("FPS: {0:0.#}", (frames / timer));
            timer = frames = 0;
        }
	}
}
