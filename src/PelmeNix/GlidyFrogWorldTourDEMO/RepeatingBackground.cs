/*
 * Loops a vertical background tile, and needs a FullwidthSprite on the same object. Start waits
 * until that component reports fullwidthed, then measures the sprite's scaled height. It places
 * the tile at y = 0, or one height above that when isRepeater is set. Once a tile sinks more than
 * one height below zero, FixedUpdate moves it up by two heights, so a pair of tiles can take
 * turns.
 */
using System.Collections;
using UnityEngine;

namespace PelmeNix.GlidyFrogWorldTourDEMO {

    public class RepeatingBackground : MonoBehaviour {

        private float backgroundVerticalLength;
        private FullwidthSprite fssprite;
        public bool isRepeater = false;

        IEnumerator Start() {

            this.fssprite = this.gameObject.GetComponent<FullwidthSprite>();

            yield return new WaitUntil(() => {
                return this.fssprite.fullwidthed;
            });

            var spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();

            // Height
            if (spriteRenderer != null && spriteRenderer.sprite != null) {

                backgroundVerticalLength = spriteRenderer.sprite.bounds.size.y * this.transform.localScale.y;
            }

            if (isRepeater) {

                this.transform.position = new Vector3(0, this.backgroundVerticalLength, 0);
            }
            else {

                this.transform.position = new Vector3(0, 0, 0);
            }
        }

        void FixedUpdate() {

            if (this.transform.position.y < -backgroundVerticalLength) {
                this.RepositionBackground();
            }
        }

        internal void RepositionBackground() {

            // Example: height 10 and y = -10.2 give y = 9.8. A tile with no sprite keeps a height
            // of 0, so it is never shifted.
            Vector3 groundOffSet = new Vector3(0, backgroundVerticalLength * 2, 0);
            this.transform.position = this.transform.position + groundOffSet;
        }
    }

}
