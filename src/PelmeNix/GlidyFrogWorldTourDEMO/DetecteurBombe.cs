/*
 * Waits until the asset loader and loading screen report ready, then loads two frog sprites and
 * four sound clips from asset bundles, advancing the loading screen by one unit per asset. While
 * the game is not paused, Update tracks presses on the frog's own collider; two presses within the
 * half-second window start the Jump coroutine, which enlarges then shrinks the frog and swaps its
 * sprite. Update ends any jump after one second. A trigger whose object name starts with "bomb"
 * either sets off the explosion or, during a jump, counts as a dodge. Every sound plays through
 * one AudioSource, so a new sound cuts off the current one.
 */
using UnityEngine;
using System;
using System.Collections;
using Random = System.Random;

namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    public class DetecteurBombe : MonoBehaviour
    {
        /// <summary>
        /// Static, so Update and OnTriggerEnter2D are serialized across every instance of this
        /// class, not just within one.
        /// </summary>
        private static readonly object syncLock = new object();

        static readonly Random _randomizer = new Random();

        /// <summary>
        /// Stays null until Start has run; until then the tap test below never matches.
        /// </summary>
        Collider2D collider = null;

        public Explosion expl;

        /// <summary>
        /// True only during frames where the button is held down over this frog's collider; any
        /// other frame resets it.
        /// </summary>
        internal bool frogTapped = false;

        /// <summary>
        /// tapCount counts presses on the frog, and doubleTapTimer measures time since the first of
        /// them.
        /// </summary>
        int tapCount = 0;
        float doubleTapTimer = 0;

        /// <summary>
        /// Set by a double tap and cleared by Jump or by Update's one-second limit; while true,
        /// bombs are dodged.
        /// </summary>
        internal bool isJumping = false;
        float isJumpingTimer = 0f;

        public SpriteRenderer flyingfrogSR;
        Sprite jumpingFrog = null;
        Sprite flyingFrog = null;

        AudioSource audiosrc = null;

        private const string BOMB_APPROACHING = "sf-alarmradar";
        private const string BOMB_INCOMING = "vol";
        private const string BOMB_EXPLODING = "sfb-explosion2";
        private const string BOMB_AVOIDED = "sf-crowd8";

        AudioClip bombApproaching = null;
        AudioClip bombIncoming = null;
        AudioClip bombExploding = null;
        AudioClip bombAvoided = null;

        public GameObject warningDeBombe;

        /// <summary>
        /// Case-sensitive name prefix that marks a colliding object as a bomb.
        /// </summary>
        private const string bombStartsWith = "bomb";

        IEnumerator Start()
        {
            // Both singletons must be initialized before the bundles can be fetched or progress
            // reported.
            yield return new WaitUntil(() =>
            {
                return Singleton<AssetsLoadingHelper>.Instance.isInitialized && Singleton<LoadingScreen>.Instance.isInitialized;
            });

            collider = gameObject.GetComponent<CapsuleCollider2D>();

            var sprites = Singleton<AssetsLoadingHelper>.Instance.GetLoadedAssetBundle(AssetsBundlesEnum.sprites);

            var jumpingFrogRQ = sprites.LoadAssetAsync<Sprite>("jumpingfrog");
            yield return new WaitUntil(() => jumpingFrogRQ.isDone);
            jumpingFrog = jumpingFrogRQ.asset as Sprite;
            // Six calls in total, one per loaded asset.
            Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);

            var flyingFrogRQ = sprites.LoadAssetAsync<Sprite>("flyingfrog");
            yield return new WaitUntil(() => flyingFrogRQ.isDone);
            flyingFrog = flyingFrogRQ.asset as Sprite;
            Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);

            var sounds = Singleton<AssetsLoadingHelper>.Instance.GetLoadedAssetBundle(AssetsBundlesEnum.sounds);
            // Added at runtime, and shared by all four PlaySound methods.
            audiosrc = gameObject.AddComponent<AudioSource>();
            audiosrc.playOnAwake = false;
            audiosrc.loop = false;

            var bombApproachingRQ = sounds.LoadAssetAsync<AudioClip>(BOMB_APPROACHING);
            yield return new WaitUntil(() => bombApproachingRQ.isDone);
            bombApproaching = bombApproachingRQ.asset as AudioClip;
            Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);

            var bombIncomingRQ = sounds.LoadAssetAsync<AudioClip>(BOMB_INCOMING);
            yield return new WaitUntil(() => bombIncomingRQ.isDone);
            bombIncoming = bombIncomingRQ.asset as AudioClip;
            Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);

            var bombExplodingRQ = sounds.LoadAssetAsync<AudioClip>(BOMB_EXPLODING);
            yield return new WaitUntil(() => bombExplodingRQ.isDone);
            bombExploding = bombExplodingRQ.asset as AudioClip;
            Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);

            var bombAvoidedRQ = sounds.LoadAssetAsync<AudioClip>(BOMB_AVOIDED);
            yield return new WaitUntil(() => bombAvoidedRQ.isDone);
            bombAvoided = bombAvoidedRQ.asset as AudioClip;
            Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);
        }

        void Update()
        {
            lock (syncLock)
            {
                if (!Singleton<Deroulement>.Instance.jeuEnPause)
                {
                    if (isJumping)
                    {
                        isJumpingTimer += Time.deltaTime;
                    }

                    // Caps a jump at one second of unpaused time, even if the coroutine is still
                    // running.
                    if (isJumpingTimer >= 1f)
                    {
                        // Stopping by name only works because the coroutine is also started with
                        // its string name.
                        StopCoroutine("Jump");
                        transform.localScale = new Vector3(1f, 1f, 1f);
                        isJumping = false;
                        isJumpingTimer = 0f;
                        flyingfrogSR.sprite = flyingFrog;
                    }

                    if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
                    {
                        // A zero direction makes this a point test at the cursor's world position.
                        RaycastHit2D hit = Physics2D.Raycast(Helpers.ScreenToWorldPosition2D(Input.mousePosition), Vector2.zero);

                        if (hit.collider != null)
                        {
                            if (hit.collider == collider)
                            {
                                frogTapped = true;

                                // Only the press frame counts, so holding the button over the frog
                                // adds one tap, not one per frame.
                                if (Input.GetMouseButtonDown(0))
                                {
                                    tapCount++;
                                }
                            }
                            else
                            {
                                frogTapped = false;
                            }
                        }
                        else
                        {
                            frogTapped = false;
                        }
                    }
                    else
                    {
                        frogTapped = false;
                    }

                    // Starts in the same frame as the first tap and keeps accumulating until
                    // reset.
                    if (tapCount > 0)
                    {
                        doubleTapTimer += Time.deltaTime;
                    }

                    // Restarting the coroutine lets a new double tap reset a jump already in
                    // progress. For example, taps 0.3 s apart reach here before the timer passes
                    // 0.5 s.
                    if (tapCount >= 2)
                    {
                        StopCoroutine("Jump");
                        isJumping = true;
                        isJumpingTimer = 0f;
                        StartCoroutine("Jump");

                        doubleTapTimer = 0;
                        tapCount = 0;
                    }

                    // A lone tap expires after half a second, so a second tap at 0.6 s counts as a
                    // new first tap.
                    if (doubleTapTimer > 0.5f)
                    {
                        doubleTapTimer = 0;
                        tapCount = 0;
                    }
                }

                // Runs even while paused, so a sound that is playing is paused when the game
                // pauses.
                if (Singleton<Deroulement>.Instance.jeuEnPause && audiosrc.isPlaying)
                {
                    audiosrc.Pause();
                }
            }
        }

        /// <summary>
        /// Stop before swapping the clip, so the new clip always starts from its beginning.
        /// </summary>
        internal void PlaySoundApproaching()
        {
            audiosrc.Stop();
            audiosrc.clip = bombApproaching;
            audiosrc.Play();
        }

        internal void PlaySoundIncoming()
        {
            audiosrc.Stop();
            audiosrc.clip = bombIncoming;
            audiosrc.Play();
        }

        internal void PlaySoundExploding()
        {
            audiosrc.Stop();
            audiosrc.clip = bombExploding;
            audiosrc.Play();
        }

        internal void PlaySoundAvoided()
        {
            audiosrc.Stop();
            audiosrc.clip = bombAvoided;
            audiosrc.Play();
        }

        void OnTriggerEnter2D(Collider2D collision)
        {
            lock (syncLock)
            {
                // A bomb hit while not jumping always triggers the explosion flag and sound.
                // Outside training mode it also marks the game as bombed.
                if (!isJumping && collision != null && collision.gameObject.name.StartsWith(bombStartsWith))
                {
                    if (!Singleton<Deroulement>.Instance.trainingMode)
                    {
                        Singleton<Deroulement>.Instance.hasBeenBombed = true;
                    }
                    else
                    {
                        // The upper bound is exclusive, so this yields 0 or 1 with equal chance.
                        switch (_randomizer.Next(0, 2))
                        {
                            case 0:
                                Singleton<BulleBDManager>.Instance.StartCoroutine("SaySomething", "BULLE_BD_OH_NOOO");
                                break;
                            case 1:
                                Singleton<BulleBDManager>.Instance.StartCoroutine("SaySomething", "BULLE_BD_IT_HURTS");
                                break;
                        }
                    }

                    expl.mustExplode = true;
                    PlaySoundExploding();
                }

                // Cannot overlap with the branch above, because isJumping is checked in opposite
                // states.
                if (isJumping && collision != null && collision.gameObject.name.StartsWith(bombStartsWith))
                {
                    PlaySoundAvoided();
                    Singleton<BulleBDManager>.Instance.StartCoroutine("SaySomething", "TUTORIAL_029_NICE_DODGE");
                }
            }
        }

        /// <summary>
        /// Each loop step waits for the game to be unpaused and then for the end of the frame.
        /// Time.deltaTime is added after those waits, so the jump length is counted in frame time.
        /// </summary>
        internal IEnumerator Jump()
        {
            WaitForEndOfFrame waitEndOfFrame = new WaitForEndOfFrame();

            WaitUntil waituntilNonJeuEnPause = new WaitUntil(() =>
            {
                return !Singleton<Deroulement>.Instance.jeuEnPause;
            });

            flyingfrogSR.sprite = jumpingFrog;

            float scale = 1f;
            float pas = 0.1f;
            float jumptimer = 0;

            // Grows by 0.1 per frame until the scale passes 2, then holds for the rest of the
            // first half second. At 60 fps that is about 11 growth frames out of 30.
            while (jumptimer < 0.5f)
            {
                if (scale <= 2f)
                {
                    scale += pas;
                    transform.localScale = new Vector3(scale, scale, scale);
                }
                yield return waituntilNonJeuEnPause;
                yield return waitEndOfFrame;
                jumptimer += Time.deltaTime;
            }

            // Shrinks by 0.1 per frame. It stops early if Update clears isJumping, if the scale
            // reaches 1, or once a full second has passed.
            while (jumptimer < 1 && isJumping && scale > 1f)
            {
                if (scale > 1f)
                {
                    scale -= pas;
                    transform.localScale = new Vector3(scale, scale, scale);
                }
                yield return waituntilNonJeuEnPause;
                yield return waitEndOfFrame;
                jumptimer += Time.deltaTime;
            }

            // The reset is repeated here because the shrink loop can end with the scale still
            // above 1.
            flyingfrogSR.sprite = flyingFrog;
            transform.localScale = new Vector3(1f, 1f, 1f);
            isJumping = false;
            isJumpingTimer = 0f;
        }
    }
}
