/*
 * Shows a localized speech bubble for two seconds next to a cloud object. Start waits until
 * localization is ready, then places the bubble's RectTransform at a point offset from the cloud.
 * SaySomething sets the text, shows the bubble and keeps isDisplayed true until it hides again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    public class BulleBDManager : Singleton<BulleBDManager>
    {
        public Camera camera;
        public GameObject bulleBD;
        public TextMeshProUGUI bulleBDTxt;
        internal bool isDisplayed = false;
        public GameObject nuageGlidy;
        private RectTransform rt;
        
        private static readonly object syncLock = new object();
        protected BulleBDManager() { }

        IEnumerator Start()
        {
            lock(syncLock)
            {
            yield return new WaitUntil(() => Singleton<LocalizationManager>.Instance.GetIsReady() == true);
            
            rt = bulleBD.GetComponent<RectTransform>();

            //orientation de la bulle BD à l'écran
            Vector3 worldPos = nuageGlidy.transform.position + new Vector3(-2.5f, 1f, 0);
            // The bubble sits 2.5 units left of the cloud and 1 unit above it, converted to screen
            // space through the assigned camera.
            rt.position = camera.WorldToScreenPoint(new Vector3(worldPos.x, worldPos.y, 0));
            }
        }

        public IEnumerator SaySomething(string localizedTextKey)
        {
            // A realtime wait, so the bubble still hides after two seconds when Time.timeScale is
            // 0.
            WaitForSecondsRealtime delay = new WaitForSecondsRealtime(2);

            bulleBDTxt.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue(localizedTextKey);
            bulleBD.SetActive(true);
            isDisplayed = true;

            yield return delay;

            bulleBD.SetActive(false);
            isDisplayed = false;
        }
    }
}
