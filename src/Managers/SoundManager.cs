/*
 * Plays short one-shot answer sounds through a single AudioSource. PlaySuperPositiveSound plays
 * nothing; it marks the next PlayPositiveSound to use the fast clip, after which the mark is
 * cleared.
 */
using UnityEngine;

namespace MathMVP.Managers
{
    public class SoundManager : MonoBehaviour
    {
        public AudioClip PositiveSound;
        public AudioClip PositiveSuperFastSound;
        public AudioClip NegativeSound;
        public bool isSuperPositive;

        public AudioSource Player;

        private void Awake()
        {
            Player.loop = false;
        }

        public void PlaySuperPositiveSound()
        {
            isSuperPositive = true;
        }

        public void PlayPositiveSound()
        {
            if (isSuperPositive)
            {
                Player.clip = PositiveSuperFastSound;
            }
            else
            {
                Player.clip = PositiveSound;
            }
            Player.Play();
            isSuperPositive = false;
        }

        public void PlayNegativeSound()
        {
            // The fast mark is left untouched, so it still applies to the next positive sound.
            Player.clip = NegativeSound;
            Player.Play();
        }
    }
}
