/*
 * Plays the game's sounds through two sources: button, stand, win and loose clips as one-shots on
 * m_AudioSource, which can overlap one another, and the run clip as a loop on m_LoopSource that
 * plays until StopWheelRotateSound stops it.
 */
using UnityEngine;

namespace HorseRace
{
    public class SoundManager : MonoBehaviour
    {
        public static SoundManager Instance { get; private set; }

        public AudioSource m_AudioSource;
        [Tooltip("Plays the looping run sound of the race")]
        public AudioSource m_LoopSource;

        [Header("Clips")]
        public AudioClip m_ButtonClickSound;
        public AudioClip m_HorseAtStandSound;
        public AudioClip m_HorseRunSound;
        public AudioClip m_WinSound;
        public AudioClip m_LooseSound;

        private void Awake()
        {
            // Each Awake overwrites Instance, so the last SoundManager to wake is the one that
            // BetAmount and other callers reach.
            Instance = this;
        }

        public void PlayButtonClickSound()
        {
            m_AudioSource.PlayOneShot(m_ButtonClickSound);
        }

        public void PlayHorseAtStandSound()
        {
            m_AudioSource.PlayOneShot(m_HorseAtStandSound);
        }

        public void PlayHorseRun()
        {
            m_LoopSource.clip = m_HorseRunSound;
            m_LoopSource.loop = true;
            // Play restarts the loop from its start if it was already playing.
            m_LoopSource.Play();
        }

        public void StopWheelRotateSound()
        {
            m_LoopSource.Stop();
        }

        public void PlayWinSound()
        {
            m_AudioSource.PlayOneShot(m_WinSound);
        }

        public void PlayLooseSound()
        {
            m_AudioSource.PlayOneShot(m_LooseSound);
        }
    }
}
