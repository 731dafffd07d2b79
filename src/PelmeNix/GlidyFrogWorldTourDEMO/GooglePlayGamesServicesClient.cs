/*
 * Singleton component that waits until localization reports ready and the Deroulement singleton is
 * initialized. It then hides the cloud leaderboard icon and the Play Games button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    public class GooglePlayGamesServicesClient : Singleton<GooglePlayGamesServicesClient>
    {
        internal bool authWithPlayGames = false;

        public Button uiBtnPlayGames;

        public Text uiTxtBtnPlayGamesSignedInAs;

        public Text uiTxtPlayGamesAuthStatus;

        public Button uiBtnPlayGamesSignIn;

        public Text uiTxtBtnPlayGamesSignIn;

        public Button uiBtnPlayGamesLeaderboard;

        public Text uiTxtPlayGamesSavedGameStatus;

        public Image uiIconCloudLeaderboard;

        /// <summary>
        /// A protected constructor blocks construction with new from outside the class hierarchy.
        /// </summary>
        protected GooglePlayGamesServicesClient() { }

        IEnumerator Start()
        {
            yield return new WaitUntil(() =>
            {
                return Singleton<LocalizationManager>.Instance.GetIsReady() && Singleton<Deroulement>.Instance.isInitialized;
            });

            uiIconCloudLeaderboard.gameObject.SetActive(false);
            uiBtnPlayGames.gameObject.SetActive(false);
        }
    }
}
