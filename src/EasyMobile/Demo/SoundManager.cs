/*
 * Keeps a single sound player alive across scene loads and plays clips on request through its
 * AudioSource.
 */
using UnityEngine;

namespace EasyMobile.Demo {
    [RequireComponent(typeof(AudioSource))]
    public class SoundManager : MonoBehaviour {
        public static SoundManager Instance { get; private set; }
        public AudioClip button;
        private AudioSource audioSource;

        void Awake() {
            // Later copies destroy themselves, so Instance stays the first one.
            if (Instance == null) {
                Instance = this;
                DontDestroyOnLoad(gameObject);
            } else {
                Destroy(gameObject);
            }
        }


        /// <summary>
        /// PlaySound relies on this having run first.
        /// </summary>
        void Start() {
            audioSource = GetComponent<AudioSource>();

        }

        public void PlaySound(AudioClip sound) {
            audioSource.PlayOneShot(sound);
        }
    }
}
