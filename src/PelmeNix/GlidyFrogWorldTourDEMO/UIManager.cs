/*
 * Singleton that drives the game's UI panels. During the loading screen it loads the mode and
 * button icons from the ui asset bundle and measures layout heights of the safe area, the cloud
 * and the top bar in both screen and world units. It then switches panels for the menu, the
 * in-game bar and end-of-level messages according to the mode flags read from Deroulement. Start
 * waits until AssetsLoadingHelper and LoadingScreen are initialized, then reports one
 * loading-progress step per sprite plus one for the measurements. Messages appear centered or
 * slide in from the left, and their buttons are revealed after a delay by coroutines that
 * CacherMessageEtBouton cancels.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    public class UIManager : Singleton<UIManager>
    {
        /// <summary>
        /// A protected constructor keeps other code from creating instances with new, so access
        /// goes through Singleton&lt;UIManager&gt;.Instance.
        /// </summary>
        protected UIManager() { }

        public GameObject uiMenuPanel;
        public GameObject uiBarPanel;
        public GameObject uiMessagePanel;
        public RectTransform uiMessagePanelRectTransform;
        public Text uiTxtMessage;
        public Text uiTxtMessage_surligne;
        public Button uiBtnNextOrReload;
        public Text uiTxtBtnNextOrReload;
        public Slider uiProgressionSlider;
        internal bool isMenuOpen = false;
        public GameObject uiInfoPanel;
        public GameObject uiGameModesPanel;
        public GameObject uiBarNiveauPanel;
        public GameObject uiBarScorePanel;
        public GameObject uiScoreStarsPanel;
        public GameObject uiPlayGamesPanel;
        public Button uiBtnEndLevelLeaderboard;
        public GameObject uiWarningLoadingSavedGamePanel;
        private AssetBundle uiBundle;
        public Image soundIcon;
        public Image uiBtnReprendreIcone;
        public Image uiBarModeIconImage;
        public Image btnNextOrReloadIcon;
        private Sprite soundOffSprite;
        private Sprite soundOnSprite;
        private Sprite hardcoreIcon;
        private Sprite nextIcon;
        private Sprite reloadIcon;
        private Sprite reloadLevelIcon;
        private Sprite trainingIcon;
        private Sprite tutorialIcon;
        private Sprite globeIcon;
        public Button uiBtnPelmeNix;
        public GameObject topLayout;
        public GameObject uiHardcoreBestScore;
        public Button uiBtnReloadTraining;
        public Button uiBtnStopTraining;
        public GameObject uiBtnTrainingMessagePanel;
        public Button uiBtnTrainingPreviousStep;
        public Button uiBtnTrainingNextStep;
        public GameObject nuageGlidyFrog;
        /// <summary>
        /// Screen fields are in screen pixels and World fields are in world units converted through
        /// Helpers. All of them are assigned once, at the end of Start.
        /// </summary>
        internal float worldpositionScreenHeight;
        internal float screenpositionScreenHeight;
        internal float glidyWorldPointMaxY;
        internal float glidyScreenPointMaxY;
        internal float glidyWorldPointHeight;
        internal float glidyScreenPointHeight;
        internal float uiBarWorldPointMinY;
        internal float uiBarScreenPointMinY;
        internal float uiBarWorldPointHeight;
        internal float uiBarScreenPointHeight;
        internal bool isInitialized = false;
        public GameObject uiTutorialSelectionPanel;
        public GameObject uiSpendStarsPanel;
        public GameObject uiSelectLevelPanel;
        public Button uiBtnEndLevelBuyFullVersion;

        /// <summary>
        /// The result must equal the ProgressOnLoad calls made in Start: nine sprites plus the
        /// measurement step. Adding or removing a load means changing this number too.
        /// </summary>
        internal int GetInitialLoadingEventsNumber() { return 10; }

        private IEnumerator Start()
        {
            yield return new WaitUntil(() => Singleton<AssetsLoadingHelper>.Instance.isInitialized && Singleton<LoadingScreen>.Instance.isInitialized);
            
            uiBundle = Singleton<AssetsLoadingHelper>.Instance.GetLoadedAssetBundle(AssetsBundlesEnum.ui);

            // Each request is awaited before the next one starts, so progress advances by exactly
            // one step per sprite. The cast with as yields null if the named asset is not a
            // Sprite.
            AssetBundleRequest soundOffSpriteRQ = uiBundle.LoadAssetAsync<Sprite>("soundoff");
            yield return new WaitUntil(() => soundOffSpriteRQ.isDone);            
            soundOffSprite = soundOffSpriteRQ.asset as Sprite;
            Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);

            AssetBundleRequest soundOnSpriteRQ = uiBundle.LoadAssetAsync<Sprite>("soundon");
            yield return new WaitUntil(() => soundOnSpriteRQ.isDone);            
            soundOnSprite = soundOnSpriteRQ.asset as Sprite;
            Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);

            AssetBundleRequest hardcoreIconRQ = uiBundle.LoadAssetAsync<Sprite>("hardcore_icon");
            yield return new WaitUntil(() => hardcoreIconRQ.isDone);            
            hardcoreIcon = hardcoreIconRQ.asset as Sprite;
            Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);

            AssetBundleRequest nextIconRQ = uiBundle.LoadAssetAsync<Sprite>("chevron-right");
            yield return new WaitUntil(() => nextIconRQ.isDone);            
            nextIcon = nextIconRQ.asset as Sprite;
            Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);

            AssetBundleRequest reloadIconRQ = uiBundle.LoadAssetAsync<Sprite>("reload");
            yield return new WaitUntil(() => reloadIconRQ.isDone);            
            reloadIcon = reloadIconRQ.asset as Sprite;
            Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);

            AssetBundleRequest reloadLevelIconRQ = uiBundle.LoadAssetAsync<Sprite>("reload-level");
            yield return new WaitUntil(() => reloadLevelIconRQ.isDone);            
            reloadLevelIcon = reloadLevelIconRQ.asset as Sprite;
            Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);

            AssetBundleRequest trainingIconRQ = uiBundle.LoadAssetAsync<Sprite>("training-icon");
            yield return new WaitUntil(() => trainingIconRQ.isDone);            
            trainingIcon = trainingIconRQ.asset as Sprite;
            Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);

            AssetBundleRequest tutorialIconRQ = uiBundle.LoadAssetAsync<Sprite>("tutorial-icon");
            yield return new WaitUntil(() => tutorialIconRQ.isDone);            
            tutorialIcon = tutorialIconRQ.asset as Sprite;
            Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);

            AssetBundleRequest globeIconRQ = uiBundle.LoadAssetAsync<Sprite>("globe");
            yield return new WaitUntil(() => globeIconRQ.isDone);            
            globeIcon = globeIconRQ.asset as Sprite;
            Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);


            // Sub-panels are hidden before the layout is measured.
            CacherMenuPanels();

            screenpositionScreenHeight = Screen.safeArea.height;
            // The world-space height of the safe area, taken as the distance between its
            // top-center and bottom-center points.
            worldpositionScreenHeight = Helpers.Distance2D(Helpers.ScreenToWorldPosition2D(new Vector2(Screen.safeArea.center.x, Screen.safeArea.yMax)), Helpers.ScreenToWorldPosition2D(new Vector2(Screen.safeArea.center.x, Screen.safeArea.yMin)));

            RectTransform nuageGlidyFrogRT = nuageGlidyFrog.gameObject.GetComponent<RectTransform>();
            Vector3[] nuageGlidyFrogCorners = new Vector3[4];
            nuageGlidyFrogRT.GetWorldCorners(nuageGlidyFrogCorners);
            // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that
            // order, so index 2 gives the cloud's top edge. Its screen y doubles as the cloud's
            // height above screen y 0.
            glidyScreenPointMaxY = Helpers.WorldToScreenPosition2D(nuageGlidyFrogCorners[2]).y;
            glidyWorldPointMaxY = nuageGlidyFrogCorners[2].y;
            glidyScreenPointHeight = glidyScreenPointMaxY;
            // World distance from the bottom-center of the safe area to the point at x 0 on the
            // cloud's top edge.
            glidyWorldPointHeight = Helpers.Distance2D(Helpers.ScreenToWorldPosition2D(new Vector2(Screen.safeArea.center.x, Screen.safeArea.yMin)), new Vector2(0, glidyWorldPointMaxY));

            RectTransform uiBarPanelRT = uiBarPanel.gameObject.GetComponent<RectTransform>();
            Vector3[] uiBarPanelCorners = new Vector3[4];
            uiBarPanelRT.GetWorldCorners(uiBarPanelCorners);
            // Index 0 is the bar's bottom-left corner, so its y marks the bottom edge of the top
            // bar.
            uiBarScreenPointMinY = uiBarPanelCorners[0].y;
            uiBarWorldPointMinY = Helpers.ScreenToWorldPosition2D(new Vector2(Screen.safeArea.center.x, uiBarPanelCorners[0].y)).y;
            // The space from the bar's bottom edge to the top of the safe area. For example, a
            // safe-area height of 2000 with the bar's bottom at 1850 gives 150.
            uiBarScreenPointHeight = Screen.safeArea.height - uiBarScreenPointMinY;
            uiBarWorldPointHeight = Helpers.Distance2D(Helpers.ScreenToWorldPosition2D(new Vector2(Screen.safeArea.center.x, Screen.safeArea.yMax)), new Vector2(0, uiBarWorldPointMinY));

            // The tenth and final progress step, which matches GetInitialLoadingEventsNumber.
            Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);
            isInitialized = true;


        }

        private void CacherMenuPanels()
        {
            uiGameModesPanel.gameObject.SetActive(false);
            uiPlayGamesPanel.gameObject.SetActive(false);
            uiInfoPanel.gameObject.SetActive(false);
            uiWarningLoadingSavedGamePanel.gameObject.SetActive(false);
            uiBtnTrainingMessagePanel.gameObject.SetActive(false);
            uiTutorialSelectionPanel.gameObject.SetActive(false);
            uiSpendStarsPanel.gameObject.SetActive(false);
            uiSelectLevelPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Opening the menu hides the in-game bar and slider, and clears any message along with its
        /// pending delayed-button coroutines.
        /// </summary>
        internal void AfficherMenu()
        {
            uiMenuPanel.gameObject.SetActive(true);
            uiBarPanel.gameObject.SetActive(false);
            uiProgressionSlider.gameObject.SetActive(false);
            uiHardcoreBestScore.gameObject.SetActive(true);
            uiBtnPelmeNix.gameObject.SetActive(true);
            topLayout.gameObject.SetActive(true);
            uiBtnTrainingMessagePanel.gameObject.SetActive(false);
            CacherMessageEtBouton();
            isMenuOpen = true;
        }

        /// <summary>
        /// Hides every sub-panel first, then restores the end-of-level message only for a finished
        /// level outside training and tutorial. It then lays out the bar for whichever mode flag is
        /// set. With no mode flag set, the bar's elements keep their previous state.
        /// </summary>
        internal void CacherMenu()
        {
            CacherMenuPanels();
            uiMenuPanel.gameObject.SetActive(false);
            uiBarPanel.gameObject.SetActive(true);
            uiBtnPelmeNix.gameObject.SetActive(false);
            topLayout.gameObject.SetActive(false);


            if (Singleton<Deroulement>.Instance.niveauTermine == true && !Singleton<Deroulement>.Instance.trainingMode && !Singleton<Deroulement>.Instance.tutorialMode)

            {
                AfficherMessageEtBouton();
            }

            if(Singleton<Deroulement>.Instance.hardcoreMode)
            {
                // In hardcore mode the reload button is hidden, so the score panel takes the -50
                // slot and the stop button moves to -25. Training and tutorial show the reload
                // button and put the stop button at -50.
                uiBarScorePanel.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(-50f, 0, 0);
                uiBarScorePanel.gameObject.SetActive(true);
                uiHardcoreBestScore.gameObject.SetActive(true);
                uiBtnReloadTraining.gameObject.SetActive(false);
                uiBtnStopTraining.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(-25f, 0, 0);
                uiBtnStopTraining.gameObject.SetActive(true);
                uiBtnTrainingMessagePanel.gameObject.SetActive(false);
                uiBarNiveauPanel.gameObject.SetActive(true);
                uiProgressionSlider.gameObject.SetActive(true);
                uiBtnTrainingPreviousStep.gameObject.SetActive(false);
                uiBtnTrainingNextStep.gameObject.SetActive(false);

            }
            else if(Singleton<Deroulement>.Instance.trainingMode)
            {
                uiBarScorePanel.gameObject.SetActive(false);
                uiHardcoreBestScore.gameObject.SetActive(false);
                uiBtnReloadTraining.gameObject.SetActive(true);
                uiBtnStopTraining.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(-50f, 0, 0);
                uiBtnStopTraining.gameObject.SetActive(true);
                uiBtnTrainingMessagePanel.gameObject.SetActive(false);
                uiBarNiveauPanel.gameObject.SetActive(true);
                uiProgressionSlider.gameObject.SetActive(false);
                uiBtnTrainingPreviousStep.gameObject.SetActive(true);
                uiBtnTrainingNextStep.gameObject.SetActive(true);
            }
            else if(Singleton<Deroulement>.Instance.tutorialMode)
            {
                uiBarScorePanel.gameObject.SetActive(false);
                uiHardcoreBestScore.gameObject.SetActive(false);
                uiBtnReloadTraining.gameObject.SetActive(true);
                uiBtnStopTraining.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(-50f, 0, 0);
                uiBtnStopTraining.gameObject.SetActive(true);
                uiBtnTrainingMessagePanel.gameObject.SetActive(true);
                uiBarNiveauPanel.gameObject.SetActive(false);
                uiProgressionSlider.gameObject.SetActive(true);
                uiBtnTrainingPreviousStep.gameObject.SetActive(true);
                uiBtnTrainingNextStep.gameObject.SetActive(true);
            }

            isMenuOpen = false;
        }

        internal void AfficherMessageEtBouton()
        {
            // The score stars appear only for a finished hardcore level.
            if (Singleton<Deroulement>.Instance.niveauTermine == true && Singleton<Deroulement>.Instance.hardcoreMode)
            {
                uiScoreStarsPanel.gameObject.SetActive(true);
            }
            // Resets the anchors to a centered, full-width panel, undoing the off-screen start
            // that the sliding variant sets.
            uiMessagePanelRectTransform.anchorMin = new Vector2(0f, 0.5f);
            uiMessagePanelRectTransform.anchorMax = new Vector2(1f, 0.5f);
            uiMessagePanelRectTransform.pivot = new Vector2(0.5f, 0.5f);

            uiMessagePanel.gameObject.SetActive(true);
            uiBtnNextOrReload.gameObject.SetActive(true);
            uiBtnEndLevelBuyFullVersion.gameObject.SetActive(true);

            // The leaderboard button needs an active social platform, a non-null local user that
            // is authenticated, and hardcore mode. A false result hides the button.
            bool isLocalUserAuthentified  = Social.Active != null && Social.Active.localUser != null && Social.Active.localUser.authenticated == true && Singleton<Deroulement>.Instance.hardcoreMode;
            uiBtnEndLevelLeaderboard.gameObject.SetActive(isLocalUserAuthentified);
        }

        internal void AfficherBouton(string buttonText)
        {
            uiTxtBtnNextOrReload.text = buttonText;
            uiBtnNextOrReload.gameObject.SetActive(true);
            uiBtnEndLevelBuyFullVersion.gameObject.SetActive(true);
        }

        /// <summary>
        /// Colors the panel, copies the message into both the main and highlight texts, and stores
        /// the button label. The buttons appear later, and only when bouton is true.
        /// </summary>
        internal void AfficherMessageEtBoutonRetarde(Color color, string message, string buttonText = "", bool bouton = false, float retardement = 0f)
        {
            uiMessagePanel.gameObject.GetComponent<Image>().color = color;
            uiTxtMessage.text = message;
            uiTxtMessage_surligne.text = uiTxtMessage.text;
            uiTxtBtnNextOrReload.text = buttonText;
            uiMessagePanel.gameObject.SetActive(true);
            if(bouton)
            {
                // Started by name with retardement as its argument; CacherMessageEtBouton stops it
                // if the message is hidden before the delay ends.
                StartCoroutine("AfficherBoutonRetarde", retardement);
            }
        }

        private IEnumerator AfficherBoutonRetarde(float retardement)
        {
            // WaitForSeconds counts scaled time, so multiplying by timeScale keeps the delay
            // roughly constant in real seconds. For example, retardement 2 at timeScale 0.5 waits
            // one scaled second, which is 2 real seconds.
            yield return new WaitForSeconds(retardement * Time.timeScale);
            uiBtnNextOrReload.gameObject.SetActive(true);
            uiBtnEndLevelBuyFullVersion.gameObject.SetActive(true);
        }

        /// <summary>
        /// The caller runs this coroutine. It waits and shows the leaderboard button only for an
        /// authenticated local user; unlike AfficherMessageEtBouton, it does not check hardcore
        /// mode.
        /// </summary>
        internal IEnumerator AfficherBoutonLeaderboardRetarde(float retardement)
        {
            ILocalUser user = null;
            bool isLocalUserAuthentified = false;
            if (Social.Active != null)
            {
                user = Social.Active.localUser;
            }

            if(user != null)
            {
                isLocalUserAuthentified = user.authenticated;
            }

            if (isLocalUserAuthentified == true)
            {
                yield return new WaitForSeconds(retardement * Time.timeScale);
                uiBtnEndLevelLeaderboard.gameObject.SetActive(true);
            }
            yield return null;
        }

        internal void CacherMessageEtBouton()
        {
            // Stops every coroutine on this component, including pending delayed buttons and a
            // slide in progress, so none of them can re-show something after it has been hidden.
            StopAllCoroutines();
            uiMessagePanel.gameObject.SetActive(false);
            uiBtnNextOrReload.gameObject.SetActive(false);
            uiBtnEndLevelBuyFullVersion.gameObject.SetActive(false);
            uiBtnEndLevelLeaderboard.gameObject.SetActive(false);
            uiScoreStarsPanel.gameObject.SetActive(false);
        }

        internal void AfficherMessageGlissantEtBoutonRetarde(Color color, string message, string buttonText = "", bool bouton = false, float retardement = 0f)
        {
            // The panel starts one full width to the left of its centered position: anchors span
            // -1 to 0 and the pivot is at -0.5.
            uiMessagePanelRectTransform.anchorMin = new Vector2(-1f, 0.5f);
            uiMessagePanelRectTransform.anchorMax = new Vector2(0f, 0.5f);
            uiMessagePanelRectTransform.pivot = new Vector2(-0.5f, 0.5f);
            uiMessagePanel.gameObject.GetComponent<Image>().color = color;
            uiTxtMessage.text = message;
            uiTxtMessage_surligne.text = uiTxtMessage.text;
            uiTxtBtnNextOrReload.text = buttonText;
            uiMessagePanel.gameObject.SetActive(true);
            StartCoroutine("GlisseMessage");
            if (bouton)
            {
                StartCoroutine("AfficherBoutonRetarde", retardement);
            }
        }

        internal IEnumerator GlisseMessage()
        {
            // A single WaitForEndOfFrame instance is reused on every iteration instead of
            // allocating one per frame.
            WaitForEndOfFrame waitEndOfFrame = new WaitForEndOfFrame();

            float anchorMinX = -1f;
            float anchorMaxX = 0f;
            float pivotX = -0.5f;

            // Each frame shifts the anchors and pivot by 0.05, so the panel takes about 20 frames
            // to go from -1 to 0. Float rounding can add one more step, and the assignments after
            // the loop snap everything to the exact centered values.
            while (anchorMinX < 0f)
            {
                anchorMinX += 0.05f;
                anchorMaxX += 0.05f;
                pivotX += 0.05f;
                uiMessagePanelRectTransform.anchorMin = new Vector2(anchorMinX, 0.5f);
                uiMessagePanelRectTransform.anchorMax = new Vector2(anchorMaxX, 0.5f);
                uiMessagePanelRectTransform.pivot = new Vector2(pivotX, 0.5f);

                yield return waitEndOfFrame;
            }
            uiMessagePanelRectTransform.anchorMin = new Vector2(0f, 0.5f);
            uiMessagePanelRectTransform.anchorMax = new Vector2(1f, 0.5f);
            uiMessagePanelRectTransform.pivot = new Vector2(0.5f, 0.5f);
        }

        /// <summary>
        /// The sprite is replaced only when it is missing or its name differs from the mode's asset
        /// name. Every mode shifts the level panel to x 21, and with no mode flag set nothing
        /// changes.
        /// </summary>
        internal void SetCorrectUIBarModeIcon()
        {
            if(Singleton<Deroulement>.Instance.hardcoreMode)
            {
                if(!uiBarModeIconImage.sprite || !string.Equals(uiBarModeIconImage.sprite.name, "hardcore_icon"))
                {
                    uiBarModeIconImage.sprite = hardcoreIcon;
                }
                uiBarModeIconImage.gameObject.SetActive(true);
                uiBarNiveauPanel.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(21, 0);
            }
            else if(Singleton<Deroulement>.Instance.trainingMode)
            {
                if(!uiBarModeIconImage.sprite || !string.Equals(uiBarModeIconImage.sprite.name, "training-icon"))
                {
                    uiBarModeIconImage.sprite = trainingIcon;
                }
                uiBarModeIconImage.gameObject.SetActive(true);
                uiBarNiveauPanel.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(21, 0);
            }
            else if(Singleton<Deroulement>.Instance.tutorialMode)
            {
                if(!uiBarModeIconImage.sprite || !string.Equals(uiBarModeIconImage.sprite.name, "tutorial-icon"))
                {
                    uiBarModeIconImage.sprite = tutorialIcon;
                }
                uiBarModeIconImage.gameObject.SetActive(true);
                uiBarNiveauPanel.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(21, 0);
            }
        }
        /// <summary>
        /// Mirrors Deroulement's isMute flag on the sound icon.
        /// </summary>
        internal void SetCorrectSoundIcon()
        {
            if(Singleton<Deroulement>.Instance.isMute)
            {
                soundIcon.sprite = soundOffSprite;
            }
            else
            {
                soundIcon.sprite = soundOnSprite;
            }
        }

        /// <summary>
        /// Follows the same mode order as SetCorrectUIBarModeIcon: hardcore first, then training,
        /// then tutorial.
        /// </summary>
        internal void SetCorrectIconeReprendre()
        {
            if(Singleton<Deroulement>.Instance.hardcoreMode)
            {
                if(!uiBtnReprendreIcone.sprite || !string.Equals(uiBtnReprendreIcone.sprite.name, "hardcore_icon"))
                {
                    uiBtnReprendreIcone.sprite = hardcoreIcon;
                }
                uiBtnReprendreIcone.gameObject.SetActive(true);
            }
            else if(Singleton<Deroulement>.Instance.trainingMode)
            {
                if(!uiBtnReprendreIcone.sprite || !string.Equals(uiBtnReprendreIcone.sprite.name, "training-icon"))
                {
                    uiBtnReprendreIcone.sprite = trainingIcon;
                }
                uiBtnReprendreIcone.gameObject.SetActive(true);
            }
            else if(Singleton<Deroulement>.Instance.tutorialMode)
            {
                if(!uiBtnReprendreIcone.sprite || !string.Equals(uiBtnReprendreIcone.sprite.name, "tutorial-icon"))
                {
                    uiBtnReprendreIcone.sprite = tutorialIcon;
                }
                uiBtnReprendreIcone.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Success shows the next arrow. A failure shows the reload icon in hardcore mode and the
        /// level-reload icon in every other mode.
        /// </summary>
        internal void SetCorrectBtnNextOrReloadIcon(bool success)
        {
            if(success)
            {
                btnNextOrReloadIcon.sprite = nextIcon;
            }
            else
            {
                if (Singleton<Deroulement>.Instance.hardcoreMode)
                {
                    btnNextOrReloadIcon.sprite = reloadIcon;
                }
                else
                {
                    btnNextOrReloadIcon.sprite = reloadLevelIcon;
                }
            }
        }

        /// <summary>
        /// Stopping the coroutines on quit and on disable keeps a delayed button or a slide from
        /// resuming afterwards.
        /// </summary>
        void OnApplicationQuit()
        {
            StopAllCoroutines();
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }



        /// <summary>
        /// Zeroes the value, sets the maximum (1 by default), then sets the current value (0 by
        /// default). For example, (5, 2) gives max 5 and value 2. The Slider clamps the value to
        /// its range, so a currentValue above the maximum ends at the maximum.
        /// </summary>
        internal void ResetUiProgressionSlider(int? maxValue = null, int? currentValue = null)
        {
            uiProgressionSlider.value = 0;
            uiProgressionSlider.maxValue = maxValue != null ? maxValue.Value : 1;
            uiProgressionSlider.value = currentValue != null ? currentValue.Value : 0;
        }

        /// <summary>
        /// Advances the slider by one step by default; the Slider clamps the value at maxValue.
        /// </summary>
        internal void ProgressOnRoad(int progressValue = 1)
        {
            uiProgressionSlider.value += progressValue;
        }


    }
}
