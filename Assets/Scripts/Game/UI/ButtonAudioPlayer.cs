using Assets.Scripts.Engine.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI
{
    /// <summary>
    /// Plays a configured clip on the SFX channel of an AudioManager whenever the Button on the
    /// same object is clicked.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class ButtonAudioPlayer : MonoBehaviour
    {
        public AudioClip audioClip;
        /// <summary>
        /// Shared by all instances; each Start searches only while it is still null, so the first
        /// lookup that finds a manager serves every button.
        /// </summary>
        private static AudioManager audioManager;
        private Button button;
        private AudioSource audioSource;

        private void Start()
        {
            if (audioManager == null)
            {
                audioManager = FindObjectOfType<AudioManager>();
            }
            button = GetComponent<Button>();
            button.onClick.AddListener(PlaySound);
        }

        private void PlaySound()
        {
            // With no manager found, clicks are silently ignored.
            if (audioManager)
            {
                audioManager.PlayOneOffAudio(AudioChannelType.SFX, audioClip);
            }
        }
    }
}
