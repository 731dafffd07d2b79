/*
 * Loads UI strings for one language and answers key lookups. After the asset loader and loading
 * screen are ready, Start picks French when the system language is French and English otherwise.
 * LoadLocalizedText then reads the TextAsset named after that language from the languages bundle,
 * parses it with JsonUtility and fills a dictionary. The isReady flag gates all reads, and the
 * same static lock is taken by loading, lookups and readiness checks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    public class LocalizationManager : Singleton<LocalizationManager>
    {
        static readonly object syncObj = new object();

        private Dictionary<string, string> localizedText;
        /// <summary>
        /// Returned for null or unknown keys once the strings are loaded.
        /// </summary>
        private string missingTextString = Constantes.LOCALIZED_TEXT_NOT_FOUND;
        /// <summary>
        /// Turns true after the first complete load and isn't set back to false in this class.
        /// </summary>
        private bool isReady = false;
        private AssetBundle languagesBundle;

        /// <summary>
        /// Assigned only after its load coroutine has finished.
        /// </summary>
        internal LanguagesEnum currentLanguage;

        #region Singleton constructor
        protected LocalizationManager() { }
        #endregion

        /// <summary>
        /// Equals the three ProgressOnLoad calls made in one LoadLocalizedText run.
        /// </summary>
        internal int GetInitialLoadingEventsNumber() { return 3; }

        IEnumerator Start()
        {
            yield return new WaitUntil(() => Singleton<AssetsLoadingHelper>.Instance.isInitialized && Singleton<LoadingScreen>.Instance.isInitialized);

            languagesBundle = Singleton<AssetsLoadingHelper>.Instance.GetLoadedAssetBundle(AssetsBundlesEnum.languages);

            // Any system language other than French gets English.
            if (Application.systemLanguage == SystemLanguage.French)
            {
                // StartCoroutine by name passes one argument; yielding on it waits for the whole
                // load before currentLanguage is set.
                yield return StartCoroutine("LoadLocalizedText", LanguagesEnum.fr);
                currentLanguage = LanguagesEnum.fr;
            }
            else // default language
            {
                yield return StartCoroutine("LoadLocalizedText", LanguagesEnum.en);
                currentLanguage = LanguagesEnum.en;
            }
        }

        /// <summary>
        /// The asset name is the enum's name, e.g. LanguagesEnum.fr loads the TextAsset "fr".
        /// </summary>
        internal IEnumerator LoadLocalizedText(LanguagesEnum language)
        {
            lock (syncObj)
            {
                if (localizedText == null)
                {
                    localizedText = new Dictionary<string, string>();
                }

                // Emptying the map first drops the previous language's entries before the new ones
                // are added.
                localizedText.Clear();

                AssetBundleRequest fileRQ = languagesBundle.LoadAssetAsync<TextAsset>(language.ToString());
                yield return new WaitUntil(() => fileRQ.isDone);
                string file = (fileRQ.asset as TextAsset).text;
                Singleton<LoadingScreen>.Instance.ProgressOnLoad(); // 1st event from asset bundle logic : language.ToString()

                // The JSON must have the form {"items":[{"key":…,"value":…}]} to match the
                // LocalizationData and LocalizationItem fields.
                LocalizationData loadedData = JsonUtility.FromJson<LocalizationData>(file);
                Singleton<LoadingScreen>.Instance.ProgressOnLoad(); // 2nd event from asset bundle logic : de-serializing

                for (int i = 0; i < loadedData.items.Length; i++)
                {
                    // Dictionary.Add throws ArgumentException on a duplicate key, which ends the
                    // load before isReady is set.
                    localizedText.Add(loadedData.items[i].key, loadedData.items[i].value);
                }

                Singleton<LoadingScreen>.Instance.ProgressOnLoad(); // 3rd event from asset bundle logic : localized language
                isReady = true;
            }
        }

        /// <summary>
        /// Returns an empty string before the first load finishes, and missingTextString for a null
        /// or unknown key.
        /// </summary>
        internal string GetLocalizedValue(string key)
        {
            lock (syncObj)
            {
                if (isReady)
                {
                    string value = missingTextString;
                    // The null check is needed because TryGetValue throws on a null key; when it
                    // fails it writes null into value, which is why the fallback is assigned
                    // again.
                    if (key == null || !localizedText.TryGetValue(key, out value))
                    {
                        value = missingTextString;
                    }
                    return value;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Takes the same lock as loading and lookups, so callers get a consistent flag.
        /// </summary>
        internal bool GetIsReady()
        {
            lock (syncObj)
            {
                return isReady;
            }
        }
    }

}
