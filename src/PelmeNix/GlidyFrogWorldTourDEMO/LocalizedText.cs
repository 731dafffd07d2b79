/*
 * Localizes the text on its own GameObject. Start waits until LocalizationManager reports ready,
 * then Initialize looks up key and writes the result into whichever text component is present:
 * Unity UI Text, TextMeshPro or TextMeshProUGUI.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    public class LocalizedText : MonoBehaviour
    {
        /// <summary>
        /// The field is static, so every LocalizedText instance shares this one lock object.
        /// </summary>
        static readonly object syncObj = new object();

        /// <summary>
        /// The lookup key passed to LocalizationManager.GetLocalizedValue.
        /// </summary>
        public string key;
        /// <summary>
        /// Set only after a text component has actually been written.
        /// </summary>
        private bool initialized = false;

        IEnumerator Start()
        {
            lock (syncObj)
            {
                yield return new WaitUntil(() => Singleton<LocalizationManager>.Instance.GetIsReady());
                Initialize();
            }
        }

        void Initialize()
        {
            // Also guards against calls made before the manager is ready, such as calls from
            // outside Start.
            if (Singleton<LocalizationManager>.Instance == null || !Singleton<LocalizationManager>.Instance.GetIsReady()) { return; }

            Text uiText = GetComponent<Text>();
            TextMeshPro tmpText = GetComponent<TextMeshPro>();
            TextMeshProUGUI tmproText = GetComponent<TextMeshProUGUI>();

            // Objects without any supported text component are left alone.
            if (uiText == null && tmpText == null && tmproText == null) { return; }

            string result = Singleton<LocalizationManager>.Instance.GetLocalizedValue(key);

            // An empty result, which the manager returns when it isn't ready, leaves the existing
            // text unchanged.
            if (string.IsNullOrWhiteSpace(result))
            {
                return;
            }

            // Only one component is written, checked in this order: Text, then TextMeshPro, then
            // TextMeshProUGUI.
            if (uiText != null)
            {
                uiText.text = result;
            }
            else if (tmpText != null)
            {
                tmpText.text = result;
            }
            else if (tmproText != null)
            {
                tmproText.text = result;
            }

            initialized = true;
        }
    }

}
