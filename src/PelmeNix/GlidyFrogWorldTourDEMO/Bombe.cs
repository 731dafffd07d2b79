/*
 * Places the object at the top centre of the screen's safe area with an initial downward velocity
 * of 15, and destroys it once no camera renders it.
 */
using UnityEngine;

namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    public class Bombe : MonoBehaviour
    {
        private Rigidbody2D rigidbody;
        
        // Start is called before the first frame update
        void Start()
        {
            rigidbody = this.gameObject.GetComponent<Rigidbody2D>();

            Vector3 screenPos = new Vector3(Screen.safeArea.xMax / 2, Screen.safeArea.yMax, 0);
            transform.position = Helpers.ScreenToWorldPosition2D(screenPos);

            rigidbody.velocity = new Vector2(0, -15f);
        }

        private void OnBecameInvisible()
        {
            Destroy(this.gameObject);
        }
    }
}
