/*
 * Flashes the Image on this GameObject between its starting color and magenta while twinkle is
 * true, and restores that color on demand. Start caches the Image and its color. Update adds frame
 * time and flips the color each time the threshold is reached. Inanimate clears both flags and
 * restores the cached color. All three take the same lock.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    public class TwinklingStar : MonoBehaviour
    {
        private readonly object syncObj = new object();

        internal bool twinkle = false;
        /// <summary>
        /// Records whether magenta is currently showing, so each flip picks the other color.
        /// </summary>
        private bool twinkled = false;
        private Image star;
        private Color initialColor;

        private float twinkleCounter = 0f;

        void Start()
        {
            lock (syncObj)
            {
                star = gameObject.GetComponent<Image>();
                if (star != null)
                {
                    initialColor = star.color;
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
            lock (syncObj)
            {
                if (twinkle == true)
                {
                    twinkleCounter += Time.deltaTime;
                    // The threshold scales with timeScale: at 1 the color flips every 0.2 s of
                    // frame time, at 0.5 every 0.1 s; at 0 the color holds.
                    if (Time.timeScale > 0f && twinkleCounter >= .2f * Time.timeScale)
                    {
                        // Zeroing the counter, rather than subtracting the threshold, drops any
                        // leftover time, so a long frame still gives only one flip.
                        twinkleCounter = 0f;
                        if (twinkled == true)
                        {
                            star.color = initialColor;
                            twinkled = false;
                        }
                        else
                        {
                            star.color = Color.magenta;
                            twinkled = true;
                        }
                    }
                }
            }
        }

        internal void Inanimate()
        {
            lock (syncObj)
            {
                twinkle = false;
                twinkled = false;
                if (star != null)
                {
                    star.color = initialColor;
                }
            }
        }
    }
}
