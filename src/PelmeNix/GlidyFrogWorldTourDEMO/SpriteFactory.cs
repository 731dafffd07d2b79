/*
 * Loads two sound clips and eight fly textures from asset bundles, builds one hidden template
 * object per fly type, and hands out copies of those templates on request. Start waits for the
 * loading screen and the asset helper to report ready, then runs Initialize, which loads each
 * asset one after another and reports progress after each one. Each texture is turned into a
 * template by GenerateSprite and kept in dicoSpritesObjects under its fly type. GetMouches clones
 * a template, so it only works once Initialize has stored that type; isInitialized turns true
 * after all eight types are in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    public class SpriteFactory : Singleton<SpriteFactory>
    {
        #region Members

        private const string MOUCHE_IDLE_AUDIO_FILE = "sf_mouche_01";
        private const string MOUCHE_TOUCHED_AUDIO_FILE = "prout";

        public GameObject uiBarPanel;
        public GameObject nuageGlidy;
        public GameObject warningDeMoucheToxique;

        private Dictionary<MouchesEnum, Texture2D> dicoSpritesTextures = new();
        private Dictionary<MouchesEnum, GameObject> dicoSpritesObjects = new();

        private AssetBundle spritesBundle;
        private AssetBundle soundsBundle;

        private AudioClip moucheIdleAudioclip;
        private AudioClip moucheTouchedAudioclip;

        /// <summary>
        /// Set only at the very end of Initialize, so a true value means both clips and all eight
        /// templates exist.
        /// </summary>
        internal bool isInitialized = false;

        #endregion
        protected SpriteFactory() { }

        /// <summary>
        /// Must match the number of ProgressOnLoad calls in Initialize, which is 10 (2 clips plus 8
        /// textures). Adding or removing an asset means changing this value too.
        /// </summary>
        internal int GetInitialLoadingEventsNumber()
        {
            return 10;
        }

        private IEnumerator Start()
        {
            // The asset bundles are read through AssetsLoadingHelper and progress goes to
            // LoadingScreen, so both must be ready before Initialize starts.
            yield return new WaitUntil(() => Singleton<LoadingScreen>.Instance.isInitialized && Singleton<AssetsLoadingHelper>.Instance.isInitialized);
            yield return StartCoroutine(nameof(Initialize));
        }

        private IEnumerator Initialize()
        {
            // GetLoadedAssetBundle is called in Initialize, not earlier, because the bundles are
            // only asked for after the wait in Start.
            spritesBundle = Singleton<AssetsLoadingHelper>.Instance.GetLoadedAssetBundle(AssetsBundlesEnum.sprites);
            soundsBundle = Singleton<AssetsLoadingHelper>.Instance.GetLoadedAssetBundle(AssetsBundlesEnum.sounds);

            // Start loading images and sounds
            AssetBundleRequest moucheIdleAudioClipRQ = soundsBundle.LoadAssetAsync<AudioClip>(MOUCHE_IDLE_AUDIO_FILE);
            // The clips are loaded before any texture because GenerateSprite copies
            // moucheIdleAudioclip and moucheTouchedAudioclip into each template. If the order were
            // swapped, those fields would still be null and the templates would get no sound.
            yield return new WaitUntil(() => moucheIdleAudioClipRQ.isDone);
            moucheIdleAudioclip = moucheIdleAudioClipRQ.asset as AudioClip;

            Singleton<LoadingScreen>.Instance.ProgressOnLoad();

            AssetBundleRequest moucheTouchedAudioClipRQ = soundsBundle.LoadAssetAsync<AudioClip>(MOUCHE_TOUCHED_AUDIO_FILE);
            yield return new WaitUntil(() => moucheTouchedAudioClipRQ.isDone);
            moucheTouchedAudioclip = moucheTouchedAudioClipRQ.asset as AudioClip;

            Singleton<LoadingScreen>.Instance.ProgressOnLoad();

            // The asset name is the enum name in lower case, so Mouche_001 is looked up as
            // "mouche_001". Dictionary.Add throws if the key already exists, so Initialize must
            // run only once.
            AssetBundleRequest mouche_001RQ = spritesBundle.LoadAssetAsync<Texture2D>(MouchesEnum.Mouche_001.ToString().ToLowerInvariant());
            yield return new WaitUntil(() => mouche_001RQ.isDone);
            dicoSpritesTextures.Add(MouchesEnum.Mouche_001, mouche_001RQ.asset as Texture2D);
            dicoSpritesObjects.Add(MouchesEnum.Mouche_001, GenerateSprite(MouchesEnum.Mouche_001, dicoSpritesTextures[MouchesEnum.Mouche_001]));

            Singleton<LoadingScreen>.Instance.ProgressOnLoad();

            AssetBundleRequest mouche_002RQ = spritesBundle.LoadAssetAsync<Texture2D>(MouchesEnum.Mouche_002.ToString().ToLowerInvariant());
            yield return new WaitUntil(() => mouche_002RQ.isDone);
            dicoSpritesTextures.Add(MouchesEnum.Mouche_002, mouche_002RQ.asset as Texture2D);
            dicoSpritesObjects.Add(MouchesEnum.Mouche_002, GenerateSprite(MouchesEnum.Mouche_002, dicoSpritesTextures[MouchesEnum.Mouche_002]));

            Singleton<LoadingScreen>.Instance.ProgressOnLoad();

            AssetBundleRequest mouche_003RQ = spritesBundle.LoadAssetAsync<Texture2D>(MouchesEnum.Mouche_003.ToString().ToLowerInvariant());
            yield return new WaitUntil(() => mouche_003RQ.isDone);
            dicoSpritesTextures.Add(MouchesEnum.Mouche_003, mouche_003RQ.asset as Texture2D);
            dicoSpritesObjects.Add(MouchesEnum.Mouche_003, GenerateSprite(MouchesEnum.Mouche_003, dicoSpritesTextures[MouchesEnum.Mouche_003]));

            Singleton<LoadingScreen>.Instance.ProgressOnLoad();

            AssetBundleRequest mouche_004RQ = spritesBundle.LoadAssetAsync<Texture2D>(MouchesEnum.Mouche_004.ToString().ToLowerInvariant());
            yield return new WaitUntil(() => mouche_004RQ.isDone);
            dicoSpritesTextures.Add(MouchesEnum.Mouche_004, mouche_004RQ.asset as Texture2D);
            dicoSpritesObjects.Add(MouchesEnum.Mouche_004, GenerateSprite(MouchesEnum.Mouche_004, dicoSpritesTextures[MouchesEnum.Mouche_004]));

            Singleton<LoadingScreen>.Instance.ProgressOnLoad();

            AssetBundleRequest mouche_005RQ = spritesBundle.LoadAssetAsync<Texture2D>(MouchesEnum.Mouche_005.ToString().ToLowerInvariant());
            yield return new WaitUntil(() => mouche_005RQ.isDone);
            dicoSpritesTextures.Add(MouchesEnum.Mouche_005, mouche_005RQ.asset as Texture2D);
            dicoSpritesObjects.Add(MouchesEnum.Mouche_005, GenerateSprite(MouchesEnum.Mouche_005, dicoSpritesTextures[MouchesEnum.Mouche_005]));

            Singleton<LoadingScreen>.Instance.ProgressOnLoad();

            AssetBundleRequest mouche_006RQ = spritesBundle.LoadAssetAsync<Texture2D>(MouchesEnum.Mouche_006.ToString().ToLowerInvariant());
            yield return new WaitUntil(() => mouche_006RQ.isDone);
            dicoSpritesTextures.Add(MouchesEnum.Mouche_006, mouche_006RQ.asset as Texture2D);
            dicoSpritesObjects.Add(MouchesEnum.Mouche_006, GenerateSprite(MouchesEnum.Mouche_006, dicoSpritesTextures[MouchesEnum.Mouche_006]));

            Singleton<LoadingScreen>.Instance.ProgressOnLoad();

            AssetBundleRequest mouche_007RQ = spritesBundle.LoadAssetAsync<Texture2D>(MouchesEnum.Mouche_007.ToString().ToLowerInvariant());
            yield return new WaitUntil(() => mouche_007RQ.isDone);
            dicoSpritesTextures.Add(MouchesEnum.Mouche_007, mouche_007RQ.asset as Texture2D);
            dicoSpritesObjects.Add(MouchesEnum.Mouche_007, GenerateSprite(MouchesEnum.Mouche_007, dicoSpritesTextures[MouchesEnum.Mouche_007]));

            Singleton<LoadingScreen>.Instance.ProgressOnLoad();

            AssetBundleRequest mouche_008RQ = spritesBundle.LoadAssetAsync<Texture2D>(MouchesEnum.Mouche_008.ToString().ToLowerInvariant());
            yield return new WaitUntil(() => mouche_008RQ.isDone);
            dicoSpritesTextures.Add(MouchesEnum.Mouche_008, mouche_008RQ.asset as Texture2D);
            dicoSpritesObjects.Add(MouchesEnum.Mouche_008, GenerateSprite(MouchesEnum.Mouche_008, dicoSpritesTextures[MouchesEnum.Mouche_008]));

            Singleton<LoadingScreen>.Instance.ProgressOnLoad();

            isInitialized = true;
        }

        /// <summary>
        /// Templates are inactive by default and outlive scene loads. Because Instantiate keeps the
        /// active state, every clone from GetMouches also starts inactive until other code turns it
        /// on.
        /// </summary>
        private GameObject GenerateSprite(MouchesEnum moucheType, Texture2D texture, bool active = false)
        {
            // Initialiser un nouvel objet de mouche
            GameObject mouche = new GameObject(moucheType.ToString());

            if (mouche != null)
            {
                // Add a SpriteRenderer component to the sprite object
                SpriteRenderer spriteRenderer = mouche.AddComponent<SpriteRenderer>();
                // The rect covers the whole texture, and the pivot of (0.5, 0.5) puts the sprite's
                // origin at its centre.
                Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5F, 0.5F));

                if (spriteRenderer != null && sprite != null)
                {
                    // Set the sprite of the SpriteRenderer
                    spriteRenderer.sprite = sprite;

                    spriteRenderer.maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;
                }

                // Add Rigidbody2D
                Rigidbody2D rb2D = mouche.AddComponent<Rigidbody2D>();

                if (rb2D != null)
                {
                    rb2D.isKinematic = false;
                    // A non-kinematic body with zero gravity reacts to physics but doesn't fall.
                    rb2D.gravityScale = 0f;
                }

                // Add Collider2D
                CircleCollider2D circleCollider2D = mouche.AddComponent<CircleCollider2D>();

                if (circleCollider2D != null)
                {
                    // As a trigger, the collider reports overlaps without pushing other bodies
                    // away.
                    circleCollider2D.isTrigger = true;
                }

                // Add Mouche logic
                Mouche moucheScript = mouche.AddComponent<Mouche>();
                
                if (moucheScript != null)
                {
                    moucheScript.TypeMouche = moucheType;
                    // Speed goes down and resistance goes up as the enum value grows. For a value
                    // of 3, Vitesse is 8 - 3 = 5 and Resistance is 3 + 1 = 4.
                    moucheScript.Vitesse = 8 - (int)moucheType;
                    moucheScript.Resistance = (int)moucheType + 1;
                    // This test matches the one before adding the warning object below, so only
                    // these two types are toxic and only they carry the warning.
                    moucheScript.toxic = (moucheScript.TypeMouche == MouchesEnum.Mouche_004) || (moucheScript.TypeMouche == MouchesEnum.Mouche_007);
                    moucheScript.isBoss = false;
                }

                // Add audio
                AudioSource audioIdle = mouche.AddComponent<AudioSource>();

                if (audioIdle != null)
                {
                    // With playOnAwake set, each clone starts its idle sound when it is made
                    // active.
                    audioIdle.playOnAwake = true;
                    audioIdle.volume = 0.5f;
                    // The pitch grows with the enum value. A value of 3 multiplies the pitch by 1
                    // + 3/10 = 1.3.
                    audioIdle.pitch *= 1f + ((int)moucheType / 10f);
                    AudioClip clip = moucheIdleAudioclip;
                    
                    if (clip != null)
                    {
                        audioIdle.clip = clip;
                        audioIdle.loop = true;
                        audioIdle.Play();
                    }
                }

                // This second AudioSource holds the touched clip without playing it. Both sources
                // are found by the order in which they were added, so reordering these blocks
                // changes which one is first.
                AudioSource audioTouched = mouche.AddComponent<AudioSource>();

                if (audioTouched != null)
                {
                    audioTouched.playOnAwake = false;
                    audioTouched.volume = 0.5f;
                    audioTouched.pitch *= 1f + ((int)moucheType / 10f);
                    AudioClip clip = moucheTouchedAudioclip;

                    if (clip != null)
                    {
                        audioTouched.clip = clip;
                        audioTouched.loop = false;
                    }
                }

                // Setting sprite scale
                mouche.transform.localScale = new Vector3(.7f, .7f, .7f);

                mouche.SetActive(active);

                // Marking the sprite as not to be destroyed between scenes
                DontDestroyOnLoad(mouche);

                if (moucheType == MouchesEnum.Mouche_004 || moucheType == MouchesEnum.Mouche_007)
                {
                    GameObject dangerToxique = Instantiate(warningDeMoucheToxique);
                    // The GUID suffix gives each warning instance a unique name.
                    dangerToxique.name = $"warning_{Guid.NewGuid()}";
                    dangerToxique.gameObject.SetActive(true);
                    // Parenting the warning to the fly makes it move with the fly and be cloned
                    // along with the template.
                    dangerToxique.transform.parent = mouche.transform;
                }
            }

            return mouche;
        }

        /// <summary>
        /// Calling this before Initialize has stored moucheType throws KeyNotFoundException. A
        /// count of 0 returns an empty list.
        /// </summary>
        internal List<Mouche> GetMouches(MouchesEnum moucheType, int nbSprites, bool isDegagezLesMouchesStage= false)
        {
            List<Mouche> resultat = new List<Mouche>(nbSprites);

            for (short i = 0; i < nbSprites; i++)
            {
                GameObject obj = Instantiate(dicoSpritesObjects[moucheType]);

                // The number is 1-based and padded to three digits. With Mouche_002 and i = 2, the
                // name is "Mouche_002_003_<guid>".
                obj.name = $"{moucheType}_{(i + 1):000}_{Guid.NewGuid()}";

                Mouche mouche = obj.GetComponent<Mouche>();

                if (mouche != null)
                {
                    // Each clone gets the UI bar and cloud objects set on this factory, along with
                    // the stage flag passed in.
                    mouche.SetScreenBounds(uiBarPanel, null, nuageGlidy, isDegagezLesMouchesStage);
                }

                // The entry is added even when no Mouche component was found, so the list always
                // has nbSprites entries.
                resultat.Add(mouche);
            }

            return resultat;
        }
    }
}
