/*
 * Plays the bet and button clips through one AudioSource with PlayOneShot, so quick repeats
 * overlap instead of cutting each other off. Instance is set in Awake, and the last one to wake
 * wins.
 */
using UnityEngine;

namespace AlleLio
{
    public class SoundManager : MonoBehaviour
    {
        public static SoundManager Instance { get; private set; }

        public AudioSource m_AudioSource;

        [Header("Clips")]
        public AudioClip m_BetSound;
        public AudioClip m_ButtonClickSound;

        private void Awake()
        {
            Instance = this;
        }

        public void PlayBetSound()
        {
            m_AudioSource.PlayOneShot(m_BetSound);
        }

        public void PlayButtonClickSound()
        {
            m_AudioSource.PlayOneShot(m_ButtonClickSound);
        }
    }
}
