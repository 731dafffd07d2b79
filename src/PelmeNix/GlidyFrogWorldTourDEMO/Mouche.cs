/*
 * Drives one falling sprite. Start finds the sprite's components and picks a hit sound plus an
 * idle or boss loop from its AudioSources by clip name. The first instance to start also fills a
 * static table of random steps that every instance shares. FixedUpdate gives the body a downward
 * velocity whenever it is at rest, and Update jitters the position with values read from that
 * table, clamped to the bounds that SetScreenBounds works out from the safe area and the sprite's
 * size. TakeDamage makes the sprite edible once its resistance is used up, and OnBecameInvisible
 * takes a non-boss sprite out of play when it drops below the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using PelmeNix.Extensions;

namespace PelmeNix.GlidyFrogWorldTourDEMO {
    public class Mouche : MonoBehaviour, ISpriteMoveLimited {

        /// <summary>
        /// Static, so Start and Update of every instance run one at a time under it, including the
        /// one-time fill of the shared rndMvt table.
        /// </summary>
        private static readonly System.Object syncObj = new System.Object();

        // Camera utilisée si non spécifiée
        private Camera camera;

        // Param
        public MouchesEnum TypeMouche;
        /// <summary>
        /// Hit points left; TakeDamage subtracts from it and the sprite becomes edible at zero or
        /// below.
        /// </summary>
        public float Resistance = 0;
        /// <summary>
        /// Fall speed, scaled by SceneManager.RegleVitesseMouches; FixedUpdate's velocity and
        /// Update's vertical jitter both use it.
        /// </summary>
        public float Vitesse;
        public bool toxic = false;
        internal float minYisDegagezLesMouchesStage;
        internal float minYclassicStage;

        // Composants
        private Rigidbody2D rigidbody;
        private Collider2D collider;

        // internal
        internal bool canBeEaten = false;
        public bool isBoss = false;
        internal bool isActivated = false;
        internal bool isLost = false;

        // private
        private const string TOUCHED_AUDIO_FILE = "prout";
        private const string IDLE_AUDIO_FILE = "sf_mouche_01";
        private const string BOSS_AUDIO_FILE = "sf_guepe";
        /// <summary>
        /// Stays null if no attached clip is named like TOUCHED_AUDIO_FILE, which PlayProut checks
        /// for.
        /// </summary>
        private AudioSource touchedaudioSource;
        /// <summary>
        /// Start, Update and OnBecameInvisible use this without a null check, so the object needs
        /// an AudioSource holding the matching idle or boss clip.
        /// </summary>
        private AudioSource idleaudioSource;

        // Mouvement
        private bool m_ShuttingDown;
        internal const int maxRndMvt = 6000;
        /// <summary>
        /// Update resets moucheRndCounter once it passes twice the table length; indexes are
        /// wrapped by the modulo anyway, so this only keeps the counter from growing.
        /// </summary>
        private const int maxClampCounter = 2 * maxRndMvt;
        private const int zero = 0;
        /// <summary>
        /// Start offset into rndMvt for this sprite; PlaceMouches hands out 10, 70, 130 and so on,
        /// so sprites read different stretches of the same table.
        /// </summary>
        internal int moucheRndNumber = zero;
        private int moucheRndCounter = 0;
        /// <summary>
        /// Shared by all instances and built only while still null.
        /// </summary>
        private static int[] rndMvt;
        /// <summary>
        /// Clamp bounds for Update, in world units. They start at 0, so they must be set (as
        /// SetScreenBounds does) before Update moves the sprite, or it is clamped to the origin.
        /// </summary>
        public float minX { get; set;}
        public float maxX { get; set;}
        public float minY { get; set;}
        public float maxY { get; set; }
        /// <summary>
        /// When true, FixedUpdate and Update leave the sprite alone and OnBecameInvisible skips its
        /// lost check.
        /// </summary>
        public bool isEaten { get; set; }

        private void OnApplicationQuit() {

            m_ShuttingDown = true;
        }

        private void OnDestroy() {

            m_ShuttingDown = true;
        }

        void Start () {

            lock (syncObj) {

                if (camera == null) {
                    camera = Camera.main;
                }

                rigidbody = gameObject.GetComponent<Rigidbody2D>();
                collider = gameObject.GetComponent<Collider2D>();

                // Each AudioSource is matched by clip name: the hit sound first, then either the
                // boss or the normal idle loop depending on isBoss. Sources that match nothing are
                // skipped.
                AudioSource[] audioClips = gameObject.GetComponents<AudioSource>();
                short audioClipsCounter = 0;
                while (audioClips != null && audioClipsCounter < audioClips.Length) {
                    if (audioClips[audioClipsCounter].clip.name.Equals(TOUCHED_AUDIO_FILE)) {
                        touchedaudioSource = audioClips[audioClipsCounter];
                        audioClipsCounter++;
                        continue;
                    }
                    if (isBoss && audioClips[audioClipsCounter].clip.name.Equals(BOSS_AUDIO_FILE)) {
                        idleaudioSource = audioClips[audioClipsCounter];
                        audioClipsCounter++;
                        continue;
                    }
                    if (!isBoss && audioClips[audioClipsCounter].clip.name.Equals(IDLE_AUDIO_FILE)) {
                        idleaudioSource = audioClips[audioClipsCounter];
                        audioClipsCounter++;
                        continue;
                    }
                    audioClipsCounter++;
                }

                // The idle loop starts after z/50 seconds. For example, z = 25 gives a 0.5 s
                // delay.
                idleaudioSource.PlayDelayed(gameObject.transform.position.z / 50);

                // Next(-1, 2) has an exclusive upper bound, so each entry is a step of -1, 0 or 1.
                System.Random rnd = new System.Random();
                moucheRndCounter = 0;
                // calcul une fois pour toutes les positions future possibles
                if (rndMvt == null) {
                    rndMvt = new int[maxRndMvt];
                    while (moucheRndCounter < maxRndMvt) {
                        rndMvt[moucheRndCounter] = rnd.Next(-1, 2); // génère aléatoirement -1, 0 ou 1
                        moucheRndCounter ++;
                    }
                    // Reset so this instance's own reads start from the beginning of its offset.
                    moucheRndCounter = 0;
                }
            }
        }

        /// <summary>
        /// Time.deltaTime inside FixedUpdate is the fixed step. With Vitesse 2, level 8 and a 0.02
        /// s step: (2 + 8/8) * 0.02 * 25 = 1.5, so the velocity becomes (0, -1.5). The clamp keeps
        /// the fall between 0.1 and 25000 units per second, and the velocity is set only when it is
        /// exactly zero.
        /// </summary>
        private void FixedUpdate() {

            if (!this.isLost && !this.isEaten && isActivated) {

                if (rigidbody.velocity.Equals(Vector2.zero) && !Singleton<Deroulement>.Instance.jeuEnPause) {

                    float projVel = (this.Vitesse + Singleton<Deroulement>.Instance.level/8F) * Time.deltaTime * 25.0F;
                    rigidbody.velocity = new Vector2(0, Mathf.Clamp(-(projVel), -25000f, -0.1f));
                }
            }
        }

        // Update is called once per frame
        void Update () {

            if (m_ShuttingDown) {
                return;
            }

            lock (syncObj) {

                if (!this.isLost && !Singleton<Deroulement>.Instance.jeuEnPause && rigidbody != null && !this.isEaten) {

                    // Each frame pre-increments the counter twice and reads two entries. The first
                    // moves x, scaled by TypeMouche * 5 + 1 (type value 2 gives -11, 0 or 11 units
                    // per second). The second moves y, scaled by Vitesse. Both results are clamped
                    // to the min/max bounds.
                    this.transform.position = new Vector3(
                        Mathf.Clamp(this.transform.position.x + (rndMvt[(moucheRndNumber + ++moucheRndCounter) % maxRndMvt]) * Time.deltaTime * ((int) TypeMouche * 5 + 1), minX, maxX),
                        Mathf.Clamp(this.transform.position.y + (rndMvt[(moucheRndNumber + ++moucheRndCounter) % maxRndMvt]) * Time.deltaTime * (this.Vitesse), minY, maxY),
                        this.transform.position.z);

                    if (moucheRndCounter > maxClampCounter) {

                        moucheRndCounter = 0;
                    }
                }

                // The idle loop follows the pause flag even after the sprite is lost or eaten.
                if (Singleton<Deroulement>.Instance.jeuEnPause && idleaudioSource.isPlaying) {
                    idleaudioSource.Pause();
                }
                else {
                    if (!Singleton<Deroulement>.Instance.jeuEnPause && !idleaudioSource.isPlaying) {
                        idleaudioSource.UnPause();
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the renderer leaves every camera. Only a non-boss sprite whose screen y is
        /// below the safe area's bottom edge, while the game is not paused, counts as escaped.
        /// Leaving through the sides or the top is ignored. Disabling the component stops its
        /// Update and FixedUpdate.
        /// </summary>
        private void OnBecameInvisible() {

            if (m_ShuttingDown) {
                return;
            }

            try {

                if (transform != null) {

                    Vector3 objPos = transform.position;

                    if (camera != null && !isEaten && !isLost) {

                        Vector3 screenObjPos = Helpers.WorldToScreenPosition2D(transform.position);

                        if (Singleton<Deroulement>.Instance != null && !Singleton<Deroulement>.Instance.jeuEnPause && !isBoss && screenObjPos.y < Screen.safeArea.yMin) {

                            idleaudioSource.Stop();

                            this.isLost = true;
                            this.enabled = false;
                            return;
                        }
                    }
                }
            }
            catch (Exception ex) {
                // Any failure here also marks the sprite lost and disables it, so it leaves play
                // instead of staying half-handled.
                Debug.LogError("#### com.PelmeNix.GlidyFrogWorldTour Exception dans Mouche.OnBecameInvisible");
                Debug.LogException(ex);
                this.isLost = true;
                this.enabled = false;
            }
        }

        /// <summary>
        /// Resistance can go below zero; this method only ever sets canBeEaten to true, never back.
        /// </summary>
        internal void TakeDamage(int damage) {

            if (m_ShuttingDown) {
                return;
            }

            Resistance -= damage;

            if (Resistance <= 0) {

                canBeEaten = true;
            }

            // Unity cannot start a coroutine on an inactive object, so the hit sound is skipped
            // when the object is inactive.
            if (this.gameObject.activeSelf) {

                StartCoroutine("PlayProut");
            }
        }


        /// <summary>
        /// Plays the hit sound if one was found in Start, then yields once.
        /// </summary>
        internal IEnumerator PlayProut() {

            if (touchedaudioSource != null) {
                touchedaudioSource.Play();
            }

            yield return null;
        }

        /// <summary>
        /// Only the sprite renderer and the safe area are used. Without a SpriteRenderer the bounds
        /// are left unchanged.
        /// </summary>
        public void SetScreenBounds(GameObject uiBarPanel = null, GameObject bonusBarPanel = null, GameObject glidyFrog = null, bool isDegagezLesMouchesStage = false) {

            if (m_ShuttingDown) {
                return;
            }

            if (camera == null) {
                camera = Camera.main;
            }

            // SafeArea
            Rect safeArea = UnityEngine.Screen.safeArea;

            float safeXMin = safeArea.xMin;
            float safeXMax = safeArea.xMax;
            float safeYMin = safeArea.yMin;
            float safeYMax = safeArea.yMax;

            SpriteRenderer spriteRenderer = this.GetComponent<SpriteRenderer>();

            // Sprite width
            if (spriteRenderer != null) {

                Bounds localSpriteBounds = spriteRenderer.bounds;

                // distance en pixel
                float objEcranWidth = Helpers.Distance2D(Helpers.WorldToScreenPosition2D(new Vector3(localSpriteBounds.size.x, 0, 0)), Helpers.WorldToScreenPosition2D(new Vector3(0, 0, 0)));
                float objEcranHeigth = Helpers.Distance2D(Helpers.WorldToScreenPosition2D(new Vector3(0, localSpriteBounds.size.y, 0)), Helpers.WorldToScreenPosition2D(new Vector3(0, 0, 0)));

                // Calcul en coord ecran
                Vector3 screenMin = new Vector3(safeXMin + objEcranWidth/2, 0, 0);
                Vector3 screenMax = new Vector3(safeXMax - objEcranWidth/2, 0, 0);
                Vector3 screenMinY = new Vector3(0, safeYMin - objEcranHeigth*2, 0);
                Vector3 screenMaxY = new Vector3(0, safeYMax - objEcranHeigth/2, 0);

                // Traduis en monde
                Vector3 worldMin = Helpers.ScreenToWorldPosition2D(screenMin);
                Vector3 worldMax = Helpers.ScreenToWorldPosition2D(screenMax);
                Vector3 worldMinY = Helpers.ScreenToWorldPosition2D(screenMinY);
                Vector3 worldMaxY = Helpers.ScreenToWorldPosition2D(screenMaxY);

                minX = worldMin.x;
                maxX = worldMax.x;
                minY = worldMinY.y;
                maxY = worldMaxY.y;
            }
        }
    }
}
