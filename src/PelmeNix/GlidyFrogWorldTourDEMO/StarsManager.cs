/*
 * Opens and closes the star-spending panel through two buttons. The buttons are wired only after
 * localization, asset loading and the loading screen are ready.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    public class StarsManager : Singleton<StarsManager>
    {
        #region Members

        public Button uiBtnSpendStarsPanel;
        public GameObject uiSpendStarsPanel;
        public Button uiBtnCloseSpendStarsPanel;

        internal bool isInitialized = false;

        #endregion

        protected StarsManager() { }

        private IEnumerator Start()
        {
            yield return new WaitUntil(() => Singleton<LocalizationManager>.Instance.GetIsReady() && Singleton<AssetsLoadingHelper>.Instance.isInitialized && Singleton<LoadingScreen>.Instance.isInitialized);

            // Initialisation du bouton on popUp de dépense des étoiles
            uiBtnSpendStarsPanel.onClick.AddListener(uiBtnSpendStarsPanel_onClick);

            // Initialisation du bouton pour la fermeture du popUp de dépense des étoiles
            uiBtnCloseSpendStarsPanel.onClick.AddListener(uiBtnCloseSpendStarsPanel_onClick);

            // Set only after both listeners are attached. Before that, the buttons do nothing.
            isInitialized = true;
        }

        private void uiBtnCloseSpendStarsPanel_onClick()
        {
            // Closing only hides the panel, so it keeps its state for the next time it is opened.
            uiSpendStarsPanel.gameObject.SetActive(false);
        }

        private void uiBtnSpendStarsPanel_onClick()
        {
            uiSpendStarsPanel.gameObject.SetActive(true);
        }
    }
}
