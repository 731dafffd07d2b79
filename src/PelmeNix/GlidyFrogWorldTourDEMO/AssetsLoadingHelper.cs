/*
 * Loads the game's asset bundles from the StreamingAssets folder one after another at startup and
 * hands them out by enum key. Start resets the map of stored bundles and the per-enum loaded
 * flags. It then runs LoadAllBundlesFromFile, which awaits LoadFromFile for each enum value, waits
 * until every flag is true and sets isInitialized. Each load step stores its bundle, marks its
 * flag and advances the loading screen, so callers should wait for isInitialized before calling
 * GetLoadedAssetBundle. LoadAllBundlesFromURL follows the same path through UnityWebRequest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;

namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    public class AssetsLoadingHelper : Singleton<AssetsLoadingHelper>
    {
        /// <summary>
        /// Bundles that finished loading, keyed by enum; only the two load methods fill it.
        /// </summary>
        Dictionary<AssetsBundlesEnum, AssetBundle> assetsBundles;
        /// <summary>
        /// One flag per enum value, false until that bundle is stored; the load-all waits read it.
        /// </summary>
        Dictionary<AssetsBundlesEnum, bool> loadedBundles;
        internal bool isInitialized = false;
        private static readonly object syncObj = new object();

        protected AssetsLoadingHelper() {}

        //helpers

        /// <summary>
        /// Utilisé pour connaître le nb d'événements de chargement de scène à attendre
        /// </summary>
        /// <returns></returns>
        internal int GetInitialLoadingEventsNumber()
        {
            // Matches the progress units the load methods report for the five bundles in their
            // switch: 1 each for sounds, sprites, languages and stuff, and 2 for ui, 6 in all.
            return 6;
        }

        private IEnumerator Start()
        {
            lock(syncObj)
            {
                assetsBundles = new Dictionary<AssetsBundlesEnum, AssetBundle>();

                loadedBundles = new Dictionary<AssetsBundlesEnum, bool>();
                // Seeding every enum value with false makes the later WaitUntil wait for all of
                // them, not just those already loaded.
                foreach (AssetsBundlesEnum bundle in Enum.GetValues(typeof(AssetsBundlesEnum)))
                {
                    loadedBundles.Add(bundle, false);
                }

                yield return LoadAllBundlesFromFile();
            }
        }

        IEnumerator LoadAllBundlesFromFile()
        {
            lock(syncObj)
            {
                foreach (AssetsBundlesEnum bundle in Enum.GetValues(typeof(AssetsBundlesEnum)))
                {
                    // Yielding the nested coroutine makes Unity finish each bundle before starting
                    // the next, so loads run strictly in enum order.
                    yield return LoadFromFile(bundle);
                }
                    
                yield return new WaitUntil(() => loadedBundles.Values.All(x => x == true));

                isInitialized = true;
            }
        }

        IEnumerator LoadAllBundlesFromURL()
        {
            lock(syncObj)
            {
                foreach (AssetsBundlesEnum bundle in Enum.GetValues(typeof(AssetsBundlesEnum)))
                {
                    yield return LoadFromURL(bundle);
                }
                    
                // Waits for every flag, so one failed download keeps this from finishing and
                // isInitialized stays false.
                yield return new WaitUntil(() => loadedBundles.Values.All(x => x == true));

                isInitialized = true;
            }
        }

        /// <summary>
        /// Returns null when the bundle has not been stored yet, since TryGetValue leaves the out
        /// value at its default.
        /// </summary>
        internal AssetBundle GetLoadedAssetBundle(AssetsBundlesEnum bundleName)
        {
            lock(syncObj)
            {
                AssetBundle toReturn;
                assetsBundles.TryGetValue(bundleName, out toReturn);
                return toReturn;
            }
        }

        IEnumerator LoadFromFile(AssetsBundlesEnum bundleName)
        {
            lock(syncObj)
            {
                // Stays null for any enum value with no case below.
                AssetBundleCreateRequest bundleRQ = null;

                switch(bundleName)
                {
                    case AssetsBundlesEnum.sounds:
                        bundleRQ = AssetBundle.LoadFromFileAsync(Path.Combine(Application.streamingAssetsPath, "soundsbundle"));
                        break;

                    case AssetsBundlesEnum.sprites:
                        bundleRQ = AssetBundle.LoadFromFileAsync(Path.Combine(Application.streamingAssetsPath, "spritesbundle"));
                        break;

                    case AssetsBundlesEnum.languages:
                        bundleRQ = AssetBundle.LoadFromFileAsync(Path.Combine(Application.streamingAssetsPath, "languagesbundle"));
                        break;

                    case AssetsBundlesEnum.ui:
                        bundleRQ = AssetBundle.LoadFromFileAsync(Path.Combine(Application.streamingAssetsPath, "uibundle"));
                        break;

                    case AssetsBundlesEnum.stuff:
                        bundleRQ = AssetBundle.LoadFromFileAsync(Path.Combine(Application.streamingAssetsPath, "stuffbundle"));
                        break;
                }

                // Polled once per frame until the async request reports done.
                yield return new WaitUntil(() => bundleRQ.isDone);
                
                // Dictionary.Add throws if this key was stored before, so each bundle can be
                // loaded only once per run of Start.
                assetsBundles.Add(bundleName, bundleRQ.assetBundle);
                loadedBundles[bundleName] = true;
                
                // The ui bundle counts as two loading-screen steps, every other bundle as one.
                if(bundleName == AssetsBundlesEnum.ui)
                {
                    Singleton<LoadingScreen>.Instance.ProgressOnLoad(2);
                }
                else
                {
                    Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);
                }
            }
        }

        IEnumerator LoadFromURL(AssetsBundlesEnum bundleName)
        {
            lock(syncObj)
            {
                string url = string.Empty;

                switch(bundleName)
                {
                    case AssetsBundlesEnum.sounds:
                        url = Path.Combine(Application.streamingAssetsPath, "soundsbundle");
                        break;

                    case AssetsBundlesEnum.sprites:
                        url = Path.Combine(Application.streamingAssetsPath, "spritesbundle");
                        break;

                    case AssetsBundlesEnum.languages:
                        url = Path.Combine(Application.streamingAssetsPath, "languagesbundle");
                        break;

                    case AssetsBundlesEnum.ui:
                        url = Path.Combine(Application.streamingAssetsPath, "uibundle");
                        break;

                    case AssetsBundlesEnum.stuff:
                        url = Path.Combine(Application.streamingAssetsPath, "stuffbundle");
                        break;
                }

                UnityWebRequest request = UnityWebRequestAssetBundle.GetAssetBundle(url);
                yield return request.SendWebRequest();

                // On error the bundle is neither stored nor flagged, yet progress is still
                // reported below so the loading bar keeps moving.
                if ( request.isNetworkError || request.isHttpError )
                {
                    Debug.LogError(request.error);
                }
                else
                {
                    assetsBundles.Add(bundleName, DownloadHandlerAssetBundle.GetContent(request));
                    loadedBundles[bundleName] = true;
                }
                
                if(bundleName == AssetsBundlesEnum.ui)
                {
                    Singleton<LoadingScreen>.Instance.ProgressOnLoad(2);
                }
                else
                {
                    Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);
                }
            }
        }
    }
}
