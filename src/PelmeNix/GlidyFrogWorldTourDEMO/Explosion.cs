/*
 * Shows a flashing, pulsing explosion sprite whenever another script sets mustExplode. Update
 * starts the Explode coroutine when the flag turns on. If the flag is cleared mid-run, Update
 * stops it and hides the sprite. Explode toggles visibility 16 times, two end-of-frame waits per
 * step, then clears both flags itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    public class Explosion : MonoBehaviour
    {
        static readonly object synclock = new object();

        /// <summary>
        /// Set from outside to request an explosion, and cleared by Explode when it finishes.
        /// </summary>
        internal bool mustExplode;

        /// <summary>
        /// Savoir si l'explosion a lieu pendant un coroutine
        /// </summary>
        private bool isExploding;

        SpriteRenderer sr;

        void Start()
        {
            lock (synclock)
            {
                sr = gameObject.GetComponent<SpriteRenderer>();
                sr.enabled = false;
            }
        }

        void Update()
        {
            lock (synclock)
            {
                if (mustExplode && !isExploding)
                {
                    StartCoroutine("Explode");
                    isExploding = true;
                }
                else if (!mustExplode && isExploding)
                {
                    StopCoroutine("Explode");
                    sr.enabled = false;
                    isExploding = false;
                }
            }
        }

        IEnumerator Explode()
        {
            WaitForEndOfFrame waitEndOfFrame = new WaitForEndOfFrame();

            isExploding = true;

            int counter = 0;
            bool srActive = false;

            while (counter < 16)
            {
                srActive = !srActive;
                sr.enabled = srActive;

                // The sprite is visible on even counters. Counters 0, 4, 8 and 12 show it small at
                // 0.6, other visible steps at 1.5. For example, counter 2 is visible at 1.5.
                transform.localScale = (counter % 4 == 0 && srActive) ? new Vector3(.6f, .6f, 1) : new Vector3(1.5f, 1.5f, 1f);

                // On attends d'abord que le jeu ne soit plus en pause
                // Ainsi, le Wait For End Of Frame ne compte pas dans le compte à rebours
                yield return new WaitUntil(() =>
                {
                    return !Singleton<Deroulement>.Instance.jeuEnPause;
                });
                yield return waitEndOfFrame;
                yield return waitEndOfFrame;

                counter++;
            }

            // Clearing both flags together keeps Update from restarting the coroutine or hiding
            // the sprite again.
            mustExplode = false;
            isExploding = false;
        }
    }
}
