/*
 * Waits until the FullwidthSprite on the same object reports fullwidthed. Then, if there is a
 * Rigidbody2D, gives it the constant velocity (xvel, yvel) once. Nothing in this component changes
 * the velocity afterwards.
 */
using System.Collections;
using UnityEngine;

namespace PelmeNix.GlidyFrogWorldTourDEMO {

    public class ScrollingObject : MonoBehaviour {

        private Rigidbody2D rigidbody;
        public float xvel;
        public float yvel;
        private FullwidthSprite fssprite;

        IEnumerator Start() {

            this.fssprite = this.gameObject.GetComponent<FullwidthSprite>();

            yield return new WaitUntil(() => {
                return this.fssprite.fullwidthed;
            });

            rigidbody = this.gameObject.GetComponent<Rigidbody2D>();

            // Démarrage
            if (rigidbody != null) {
                rigidbody.velocity = new Vector2(xvel, yvel);
            }
        }
    }
}
