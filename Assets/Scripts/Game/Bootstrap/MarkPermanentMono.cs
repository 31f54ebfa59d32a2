/*
 * Keeps its GameObject alive across scene loads by calling DontDestroyOnLoad on wake.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Bootstrap
{
    class MarkPermanentMono : MonoBehaviour
    {
        void Awake()
        {
            DontDestroyOnLoad(this.gameObject);
        }
    }
}
