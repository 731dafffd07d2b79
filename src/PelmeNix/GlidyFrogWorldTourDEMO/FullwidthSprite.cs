using UnityEngine;

namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    /// <summary>
    /// Scales the sprite once so its width matches the orthographic camera's view.
    /// </summary>
    public class FullwidthSprite : MonoBehaviour
    {
        static readonly object syncobj = new object();

        new Camera camera;

        internal bool fullwidthed = false;

        void Start()
        {
            lock (syncobj)
            {
                camera = Camera.main;

                if (!fullwidthed)
                {
                    SetFullwidth();
                }
            }
        }

        /// <summary>
        /// Tries again each frame until a sprite is assigned, because SetFullwidth does nothing
        /// while the renderer or sprite is null.
        /// </summary>
        void Update()
        {
            lock (syncobj)
            {
                if (!fullwidthed)
                {
                    SetFullwidth();
                }
            }
        }

        /// <summary>
        /// Fonction qui lorsque le jeu a correctement chargé
        /// sur le device change la taille du sprite pour
        /// faire en sorte qu'il prenne toute la largeur de
        /// l'écran.
        /// </summary>
        internal void SetFullwidth()
        {
            SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();

            if (spriteRenderer != null && spriteRenderer.sprite != null)
            {
                var width = spriteRenderer.sprite.bounds.size.x;
                // Visible width is 2 × orthographicSize × aspect; with size 5, aspect 0.5 and a
                // sprite 2.5 wide, the ratio is 2.
                float widthratio = 2f * camera.orthographicSize * camera.aspect / width;

                // Multiplies the existing scale, so a sprite scaled beforehand stays relative to
                // that value, and fullwidthed stops it being applied twice.
                transform.localScale *= widthratio;

                fullwidthed = true;
            }
        }
    }
}
