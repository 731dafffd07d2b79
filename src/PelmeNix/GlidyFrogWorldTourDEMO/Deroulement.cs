/*
 * Drives the game's flow as a singleton component. Start restores the saved mute setting and
 * hardcore best score, waits until the localization, asset, sprite, scene, level-selector and
 * loading-screen singletons are ready, wires the menu buttons, loads the alarm and victory clips
 * from the sounds asset bundle, and opens the menu. A game starts through NouvellePartie, which
 * rebuilds the Opponents list from SceneManager.InitializeScene, resets the per-level values and
 * then starts one flow by name: the hardcore or training coroutine here, the normal
 * DeroulerLeNiveau coroutine, or the TutorialManager. Those coroutines activate flies one after
 * another, drop bombs, and set gagne and niveauTermine, while NextLevel and ReloadLevel rebuild
 * the scene between levels. Update polls these shared flags every frame to catch hardcore losses,
 * raise the best score, show the win or lose message, and apply the mustNextLevel and mustReload
 * requests left by the next/reload button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    /// <summary>
    /// Cette classe gère le déroulement du jeu
    /// </summary>
    public class Deroulement : Singleton<Deroulement>
    {
        /// <summary>
        /// Classe concernant le déroulement du jeu
        /// </summary>
        protected Deroulement()
        {
        }

        /// <summary>
        /// Returns the constant 15 whatever the state; Start itself reports six ProgressOnLoad
        /// steps.
        /// </summary>
        internal int GetInitialLoadingEventsNumber() { return 15; }

        /// <summary>
        /// Declared with new because it hides the camera member inherited from Component; this
        /// class never reads it.
        /// </summary>
        public new Camera camera;
        /// <summary>
        /// Flies of the current level, in activation order: the coroutines walk it by index and
        /// activate entry i before entry i+1. NouvellePartie, NextLevel, ReloadLevel and Reprendre
        /// refill the same List instance instead of replacing it, so other holders of the reference
        /// see the new flies.
        /// </summary>
        internal List<Mouche> Opponents;
        /// <summary>
        /// Flies that LiberateOpponents spared on one call (toxic flies, or every fly in training)
        /// and destroys on the next call, so they stay in the scene through exactly one level
        /// change.
        /// </summary>
        List<Mouche> keptOpponents;
        /// <summary>
        /// Number of flies when the level was last reset, copied from Opponents.Count in
        /// ResetLevelValues.
        /// </summary>
        int nbMouches;
        /// <summary>
        /// Reset only in normal mode or at level 1 or below, so in hardcore, training and tutorial
        /// it keeps counting across levels.
        /// </summary>
        internal int killedOpponents;
        /// <summary>
        /// Level number: NouvellePartie sets 1, NextLevel adds 1 (10 with boss fights, fixed 9 in
        /// training), and Reprendre treats 0 as no game started yet.
        /// </summary>
        internal int level;
        internal int stage;
        /// <summary>
        /// Zeroed by ResetLevelValues; PreparerScore adds the resistance of the non-toxic flies and
        /// of bosses to it.
        /// </summary>
        int resistanceTotale;
        int resistanceMouchesBattues;
        /// <summary>
        /// In hardcore it receives hardcoreScore when the run is lost, and AfficherLeScoreHardcore
        /// counts the slider up to it.
        /// </summary>
        float score;
        /// <summary>
        /// NextLevel compares these thresholds with the level just finished, before the increment.
        /// </summary>
        const int BOSSFIGHTSDEBLOQUELEVEL = 161;
        const int ENDGAMELEVEL = 241;
        bool bossFightsDebloque;
        bool godModeDebloque;
        bool bossFights;
        bool godMode;
        /// <summary>
        /// Détermine si la partie en cours est terminée
        /// </summary>
        internal bool niveauTermine;
        /// <summary>
        /// Each training and hardcore level sets it to true at its start; the hardcore branch of
        /// Update turns it to false on a loss, which ends the coroutine loops.
        /// </summary>
        internal bool gagne;
        /// <summary>
        /// Set by uiBtnNextOrReload_onClick and consumed by Update on a later frame, which then
        /// clears it.
        /// </summary>
        bool mustReload;
        bool mustNextLevel;
        public GameObject uiMenuPanel;
        public Button uiBtnReprendre;
        public Button uiBtnCurrentWorldTour;
        public Button uiBtnNouvellePartie;
        public Button uiBtnQuitter;
        public Button uiBtnPause;
        public Text uiTextNiveau;
        public Text uiTextNiveau_surligne;
        public GameObject uiMessagePanel;
        public Button uiBtnNextOrReload;
        public Text uiTextHardcoreBestScore;
        public Text uiTextHardcoreBestScore_surligne;
        public Text uiTextHardcoreScore;
        public Text uiTextHardcoreScore_surligne;
        public ContentSizeFitter uiTextHardcoreBestScore_fitter;
        public ContentSizeFitter uiTextHardcoreBestScore_surligne_fitter;
        /// <summary>
        /// While true, Update skips its game checks and the level coroutines hold before activating
        /// the next fly.
        /// </summary>
        internal bool jeuEnPause;
        public GameObject uiGameTitle;
        public GameObject uiScoreStarsPanel;
        public Slider uiScoreSlider;
        public Text uiTextHardcoreScoreBehindSlider;
        public RectTransform uiTextHardcoreScoreBehindSlider_RT;
        public Text uiTextHardcoreScoreBehindSlider_surligne;
        public RectTransform uiTextHardcoreScoreBehindSlider_surligne_RT;
        public Button uiHardcoreModeBtn;
        internal bool hardcoreMode;
        public Button uiBtnTraining;
        internal bool trainingMode;
        public Button uiBtnTutorial;
        internal bool tutorialMode;
        public Button uiBtnTrainingPreviousStep;
        public Button uiBtnTrainingNextStep;
        public Button uiBtnReloadTraining;
        public Button uiBtnStopTraining;
        /// <summary>
        /// Compared with hardcoreBestScore every frame in hardcore; any higher value becomes the
        /// new best score at once.
        /// </summary>
        internal int hardcoreScore;
        internal int hardcoreBestScore;
        /// <summary>
        /// Asset names looked up in the sounds bundle; a missing name leaves the audio source
        /// without a clip.
        /// </summary>
        const string DRING_AUDIO_FILE = "reveil-mecanique";
        const string VICTORY_AUDIO_FILE = "victory";
        AudioSource dringaudioSource;
        AudioSource victoryaudioSource;
        AudioClip dring_clip;
        AudioClip victory_clip;
        public Button uiBtnCloseGameModesPanel;
        public GameObject uiGameModesPanel;
        public GameObject uiPlayGamesPanel;
        public GameObject uiInfoPanel;
        public GameObject topLayout;
        public Button uiBtnClosePlayGamesPanel;
        public Button uiBtnCloseInfoPanel;
        public Button uiBtnPlayGames;
        public Button uiBtnPelmeNix;
        public Button uiBtnReadManual;
        public Button uiBtnInfo;
        public Button uiBtnSound;
        public GameObject uiPelmeNixLoadingPanel;
        bool avancementRestored;
        internal bool isInitialized;
        internal bool isMute;
        /// <summary>
        /// Demande à démarrer le jeu
        /// </summary>
        internal bool hasGameStarted;
        /// <summary>
        /// Keeps the alarm to a single play per level end; ResetLevelValues clears it.
        /// </summary>
        bool hasDringPlayed;
        /// <summary>
        /// Both set to the same moment when Start finishes its setup.
        /// </summary>
        public DateTime debutDeLaSessionDeJeu;
        public DateTime debutDeLaSessionDeJeuIntermediaire;
        public Button uiBtnEndLevelLeaderboard;
        public GameObject warningDeMoucheToxique;
        /// <summary>
        /// Préparé pour initialiser un niveau
        /// </summary>
        internal bool isLevelReady;
        /// <summary>
        /// Mode de tutorial actuel en cours
        /// </summary>
        internal TutorialEnum currentTuto;

        public GameObject bombe;
        public GameObject warningDeBombe;
        /// <summary>
        /// Reset by ResetLevelValues; in hardcore, Update treats a true value as a lost level.
        /// </summary>
        internal bool hasBeenBombed;

        public GameObject uiSelectLevelPanel;

        public DetecteurBombe detecteur;

        public GameObject uiSpendStarsPanel;

        /// <summary>
        /// Static, so every lock in this class shares this one object, including those taken inside
        /// the coroutines.
        /// </summary>
        private static readonly object syncLock = new System.Object(); //Pour le multithreading

        /// <summary>
        /// maître du hasard et du non-prédictible
        /// </summary>
        private static readonly System.Random _randomizer = new System.Random();
#region Scores
        /// <summary>
        /// Prefix of the live hardcore score text: a score of 42 is shown as "Score 42".
        /// </summary>
        private const string LBL_SCORE_SPACE = "Score ";
#endregion

        /// <summary>
        /// The one live bomb; the null checks before Instantiate keep a second bomb from spawning
        /// while it exists, and ResetLevelValues destroys it.
        /// </summary>
        private GameObject newBombe;

        public Button uiBtnEndLevelBuyFullVersion;
        public Button uiBtnSpendStarsBuyFullVersion;
        public Button uiBtnSelectLevelBuyFullVersion;
        public Button uiBtnMenuBuyFullVersion;

        /// <summary>
        /// Base strike value; ResetLevelValues copies it back into frappeActuelle at every level.
        /// </summary>
        private readonly int frappe = 1; // Valeur de base des coups 
        internal int frappeActuelle = 1; //Valeur actuelle des coups
        private float timeScaleDuBonus001 = 0.5f;
        /// <summary>
        /// Last chosen game speed; Reprendre writes it back into Time.timeScale after a pause,
        /// which sets that scale to 0.
        /// </summary>
        internal float currentTimeScale = 1f;
        private int frappeDuBonus002 = 5;

        /// <summary>
        /// Reused every frame by Update to build the hardcore score text without a new builder each
        /// time.
        /// </summary>
        private StringBuilder hardcoreScoreSB = new StringBuilder();

        /// <summary>
        /// Initialise la scène
        /// </summary>
        private IEnumerator Start()
        {
            lock (syncLock) // On vérouille
            {   //+++++++++++++
                // Must come before ApplySoundChoice so that the saved mute choice is what gets
                // applied.
                RestoreAvancement();

                ApplySoundChoice();

                // Every later step depends on these singletons: the asset bundle, localized texts,
                // the loading screen and the scene manager.
                yield return new WaitUntil(() => Singleton<LocalizationManager>.Instance.GetIsReady() && Singleton<AssetsLoadingHelper>.Instance.isInitialized && Singleton<SpriteFactory>.Instance.isInitialized && Singleton<SceneManager>.Instance.isInitialized && Singleton<LevelSelector>.Instance.isInitialized && Singleton<LoadingScreen>.Instance.isInitialized);
                Singleton<LoadingScreen>.Instance.ProgressOnLoad();

                // The resume button is shown only when saved progress was restored.
                uiBtnReprendre.gameObject.SetActive(avancementRestored);

                Singleton<UIManager>.Instance.SetCorrectSoundIcon();

                Singleton<UIManager>.Instance.SetCorrectIconeReprendre();
                Singleton<UIManager>.Instance.SetCorrectUIBarModeIcon();
                
                Singleton<LoadingScreen>.Instance.ProgressOnLoad();

                // The best score goes into its text and its outline copy, then both fitters lay
                // out again so the boxes match the new width.
                uiTextHardcoreBestScore.text = hardcoreBestScore.ToString();
                uiTextHardcoreBestScore_surligne.text = uiTextHardcoreBestScore.text;
                uiTextHardcoreBestScore_fitter.SetLayoutHorizontal();
                uiTextHardcoreBestScore_surligne_fitter.SetLayoutHorizontal();
                
                Singleton<LoadingScreen>.Instance.ProgressOnLoad();

                //Les UI
                warningDeMoucheToxique.gameObject.SetActive(false);

                uiBtnPlayGames.gameObject.SetActive(false);

                // Listeners are added only here; Start runs once per component, so no handler is
                // registered twice.
                uiBtnPause.onClick.AddListener(uiBtnPause_onClick);
                uiBtnReprendre.onClick.AddListener(uiBtnReprendre_onClick);
                uiBtnCurrentWorldTour.onClick.AddListener(uiBtnCurrentWorldTour_onClick);
                uiBtnNouvellePartie.onClick.AddListener(uiBtnNouvellePartie_onClick);
                uiBtnQuitter.onClick.AddListener(uiBtnQuitter_onClick);
                uiBtnNextOrReload.onClick.AddListener(uiBtnNextOrReload_onClick);
                uiBtnEndLevelLeaderboard.onClick.AddListener(uiBtnEndLevelLeaderboard_onClick);
                uiHardcoreModeBtn.onClick.AddListener(uiHardcoreModeBtn_onClick);
                uiBtnTraining.onClick.AddListener(uiBtnTraining_onClick);
                uiBtnTutorial.onClick.AddListener(uiBtnCommonBasicsTutorial_onClick);
                uiBtnReloadTraining.onClick.AddListener(uiBtnReloadTraining_onClick);
                uiBtnStopTraining.onClick.AddListener(uiBtnStopTraining_onClick);
                uiBtnTrainingNextStep.onClick.AddListener(uiBtnTrainingNextStep_onClick);
                uiBtnTrainingPreviousStep.onClick.AddListener(uiBtnTrainingPreviousStep_onClick);

                // All four buy buttons share the same handler.
                uiBtnEndLevelBuyFullVersion.onClick.AddListener(uiBtnBuyFullVersion_onClick);
                uiBtnSpendStarsBuyFullVersion.onClick.AddListener(uiBtnBuyFullVersion_onClick);
                uiBtnSelectLevelBuyFullVersion.onClick.AddListener(uiBtnBuyFullVersion_onClick);
                uiBtnMenuBuyFullVersion.onClick.AddListener(uiBtnBuyFullVersion_onClick);

                uiBtnCloseGameModesPanel.onClick.AddListener(uiBtnCloseGameModesPanel_onClick);
                uiBtnClosePlayGamesPanel.onClick.AddListener(uiBtnClosePlayGamesPanel_onClick);
                uiBtnCloseInfoPanel.onClick.AddListener(uiBtnCloseInfoPanel_onClick);
                uiBtnPelmeNix.onClick.AddListener(uiBtnPelmeNix_onClick);
                uiBtnReadManual.onClick.AddListener(uiBtnReadManual_onClick);
                uiBtnInfo.onClick.AddListener(uiBtnInfo_onClick);
                uiBtnSound.onClick.AddListener(uiBtnSound_onClick);
                
                Singleton<LoadingScreen>.Instance.ProgressOnLoad();

                // Fetched once and used for both clips below.
                AssetBundle soundsBundle = Singleton<AssetsLoadingHelper>.Instance.GetLoadedAssetBundle(AssetsBundlesEnum.sounds);
                dringaudioSource = gameObject.AddComponent<AudioSource>();
                if (dringaudioSource != null)
                {
                    dringaudioSource.volume = 1f;
                    // Loads asynchronously and waits until done; the as cast gives null when the
                    // asset is missing or not an AudioClip, and the source is then left without a
                    // clip.
                    AssetBundleRequest dring_clipRQ = soundsBundle.LoadAssetAsync<AudioClip>(DRING_AUDIO_FILE);
                    yield return new WaitUntil(() => dring_clipRQ.isDone);
                    dring_clip = dring_clipRQ.asset as AudioClip;
                    if (dring_clip != null)
                    {
                        // Audio data is requested only when it is neither loaded nor already
                        // loading, so an ongoing load is not started again.
                        if (!dring_clip.loadState.Equals(AudioDataLoadState.Loaded) && !dring_clip.loadState.Equals(AudioDataLoadState.Loading))
                        {
                            dring_clip.LoadAudioData();
                        }
                        dringaudioSource.clip = dring_clip;
                        // Plays once, and only when Play is called explicitly.
                        dringaudioSource.loop = false;
                        dringaudioSource.playOnAwake = false;
                    }
                }
                Singleton<LoadingScreen>.Instance.ProgressOnLoad();

                // Same steps as the alarm above, for the victory clip.
                victoryaudioSource = gameObject.AddComponent<AudioSource>();
                if (victoryaudioSource != null)
                {
                    victoryaudioSource.volume = 1f;
                    AssetBundleRequest victory_clipRQ = soundsBundle.LoadAssetAsync<AudioClip>(VICTORY_AUDIO_FILE);
                    yield return new WaitUntil(() => victory_clipRQ.isDone);
                    victory_clip = victory_clipRQ.asset as AudioClip;
                    if (victory_clip != null)
                    {
                        if (!victory_clip.loadState.Equals(AudioDataLoadState.Loaded) && !victory_clip.loadState.Equals(AudioDataLoadState.Loading))
                        {
                            victory_clip.LoadAudioData();
                        }
                        victoryaudioSource.clip = victory_clip;
                        victoryaudioSource.loop = false;
                        victoryaudioSource.playOnAwake = false;
                    }
                }

                Singleton<LoadingScreen>.Instance.ProgressOnLoad();

                uiPelmeNixLoadingPanel.gameObject.SetActive(false);

                // Normal speed, mirrored into currentTimeScale so that a later resume restores 1.
                Time.timeScale = 1f;
                currentTimeScale = Time.timeScale;

                // Both lists exist from here on; NouvellePartie, NextLevel and ResetLevelValues
                // read Opponents.Count without a null check.
                Opponents = new List<Mouche>();
                keptOpponents = new List<Mouche>();
                Singleton<UIManager>.Instance.AfficherMenu();

                debutDeLaSessionDeJeu = DateTime.Now;
                debutDeLaSessionDeJeuIntermediaire = debutDeLaSessionDeJeu;

                // Centred horizontally in the safe area, three quarters of its height up: for a
                // safe area from y 0 with height 2000, y is 1500; it is then converted to world
                // space for the bomb warning.
                Vector3 mmilieuRealXY = new Vector3(Screen.safeArea.center.x, Screen.safeArea.yMin + Screen.safeArea.height * 3f / 4f, 0);
                warningDeBombe.transform.position = Helpers.ScreenToWorldPosition2D(mmilieuRealXY);

                if (Application.targetFrameRate != 60) { Application.targetFrameRate = 60; }
                // Update only starts its game checks once this flag is true; it is set before the
                // opening speech bubbles.
                isInitialized = true;
                //+++++++++++++
                yield return Singleton<BulleBDManager>.Instance.StartCoroutine("SaySomething", "BULLE_BD_I_AM_HUNGRY");
                yield return new WaitForSecondsRealtime(1f);
                yield return Singleton<BulleBDManager>.Instance.StartCoroutine("SaySomething", "BULLE_BD_WANNA_EAT_ALMOST_ALL_THE_FLIES");
            }
        }

        /// <summary>
        /// Opens the store page in the system browser; the four buy buttons wired in Start all come
        /// here.
        /// </summary>
        private void uiBtnBuyFullVersion_onClick()
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_FULL_VERSION_APP_ID");
        }

        /// <summary>
        /// Shows the level selection panel; Escape in Update closes it again.
        /// </summary>
        private void uiBtnCurrentWorldTour_onClick()
        {
            uiSelectLevelPanel.gameObject.SetActive(true);
        }

        /// <summary>
        /// Déclenche le tutorial de jeu pour montrer les bases
        /// </summary>
        private void uiBtnCommonBasicsTutorial_onClick()
        {
            // Must be set before NouvellePartie, which passes currentTuto to
            // TutorialManager.StartTutorial.
            currentTuto = TutorialEnum.BASICS;
            NouvellePartie(true, false, false, false, false);
            Singleton<UIManager>.Instance.CacherMenu();
        }

        /// <summary>
        /// Facilite la tâche pour essayer chaque étape
        /// </summary>
        private void uiBtnTrainingPreviousStep_onClick()
        {
            // Training only: stop the running flow by name, destroy every fly, lower the speed
            // coefficient in place with the prefix decrement and restart the flow, which reads the
            // new value. From coefficient 3 to 2, the wait between flies goes from 3 to 4 seconds.
            lock (syncLock) // On vérouille
            {   //+++++++++++++
                if (trainingMode)
                {
                    StopCoroutine("DeroulerLeNiveauTraining");
                    LiberateOpponents(true);
                    Singleton<SceneManager>.Instance.MAJTrainingSpeedCoef(--Singleton<SceneManager>.Instance.currentStepCoef);
                    StartCoroutine("DeroulerLeNiveauTraining");
                    Singleton<SnappingTongue>.Instance.ReinitFrog();
                    Singleton<SnappingTongue>.Instance.enabled = true;
                }
                //+++++++++++++
            }
        }
        /// <summary>
        /// Facilite la tâche pour essayer chaque étape
        /// </summary>
        private void uiBtnTrainingNextStep_onClick()
        {
            // Same as the previous-step button with the coefficient raised: from 4 to 5 the wait
            // between flies goes from 2 to 1 second.
            lock (syncLock) // On vérouille
            {   //+++++++++++++
                if (trainingMode)
                {
                    StopCoroutine("DeroulerLeNiveauTraining");
                    LiberateOpponents(true);
                    Singleton<SceneManager>.Instance.MAJTrainingSpeedCoef(++Singleton<SceneManager>.Instance.currentStepCoef);
                    StartCoroutine("DeroulerLeNiveauTraining");
                    Singleton<SnappingTongue>.Instance.ReinitFrog();
                    Singleton<SnappingTongue>.Instance.enabled = true;
                }
                //+++++++++++++
            }
        }

        /// <summary>
        /// Arrête la partie Basic Tutorial ou training.
        /// </summary>
        internal void uiBtnStopTraining_onClick()
        {
            // Only the first matching mode is stopped, checked in the order training, tutorial,
            // hardcore. The common steps then restore normal speed, open the menu, destroy every
            // fly, reset the level values, drop pending next or reload requests and hide the
            // resume button, since there is no game left to resume.
            lock (syncLock) // On vérouille
            {   //+++++++++++++
                if (trainingMode)
                {
                    StopCoroutine("DeroulerLeNiveauTraining");
                    Singleton<SceneManager>.Instance.MAJTrainingSpeedCoef(1);
                    trainingMode = false;
                }
                else if (tutorialMode)
                {
                    Singleton<TutorialManager>.Instance.StopAllCoroutines();
                    tutorialMode = false;
                    currentTuto = TutorialEnum.NONE;
                }
                else if (hardcoreMode)
                {
                    StopCoroutine("DeroulerLeNiveauHardcore");
                    hardcoreMode = false;
                }
                Time.timeScale = ValueConstants.timeOne;
                // Same object as this one, reached through the singleton.
                Singleton<Deroulement>.Instance.currentTimeScale = ValueConstants.timeOne;
                Singleton<UIManager>.Instance.AfficherMenu();
                LiberateOpponents(true);
                ResetLevelValues();
                mustNextLevel = false;
                mustReload = false;
                uiBtnReprendre.gameObject.SetActive(false);
                Singleton<UIManager>.Instance.SetCorrectUIBarModeIcon();
                
                Singleton<SnappingTongue>.Instance.ReinitFrog();
                Singleton<SnappingTongue>.Instance.enabled = true;
                //+++++++++++++
            }
        }

        /// <summary>
        /// Permet de recréer à l'identique (apparitions aléatoires identiques) les mouches de la page de training
        /// </summary>
        private void uiBtnReloadTraining_onClick()
        {
            lock (syncLock) // On vérouille
            {   //+++++++++++++
                // Training restarts through NouvellePartie in training mode; the tutorial first
                // stops TutorialManager's coroutines, then restarts with currentTuto kept.
                if (trainingMode)//Recommence le Training à l'identique
                {
                    NouvellePartie(false, true);
                }
                else if (tutorialMode)
                {
                    Singleton<TutorialManager>.Instance.StopAllCoroutines();
                    NouvellePartie(true);
                }
                //+++++++++++++
            }
        }

        /// <summary>
        /// Déclenche une partie Training (Test-sample des types de mouches)
        /// </summary>
        internal void uiBtnTraining_onClick()
        {
            // Starts training, then hides the menu.
            NouvellePartie(false, true);
            Singleton<UIManager>.Instance.CacherMenu();
        }

        private void uiBtnEndLevelLeaderboard_onClick()
        {
        }

        private void ShowPlayGamesPanel()
        {
            uiPlayGamesPanel.gameObject.SetActive(true);
        }

        private void uiBtnSound_onClick()
        {
            // Toggles, applies to the global listener, updates the icon, then saves at once so the
            // choice survives a restart.
            isMute = !isMute;
            ApplySoundChoice();
            Singleton<UIManager>.Instance.SetCorrectSoundIcon();

            PlayerPrefs.SetInt("isMute", isMute ? 1 : 0);
            PlayerPrefs.Save();
        }

        private void ApplySoundChoice()
        {
            // AudioListener.volume is global: 0 silences every source, 1 restores them.
            AudioListener.volume = isMute ? 0 : 1;
        }

        private void uiBtnInfo_onClick()
        {
            uiInfoPanel.gameObject.SetActive(true);
        }

        private void uiBtnReadManual_onClick()
        {
            Application.OpenURL("http://www.pond-studio.example/glidy-frog-world-tour/manual");
        }

        private void uiBtnPelmeNix_onClick()
        {
            Application.OpenURL("http://www.pond-studio.example/");
        }

        private void uiBtnCloseInfoPanel_onClick()
        {
            uiInfoPanel.gameObject.SetActive(false);
        }

        private void uiBtnClosePlayGamesPanel_onClick()
        {
            uiPlayGamesPanel.gameObject.SetActive(false);
        }

        private void uiBtnCloseGameModesPanel_onClick()
        {
            uiGameModesPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Ouvre le panel pour démarrer une nouvelle partie
        /// </summary>
        private void uiBtnNouvellePartie_onClick()
        {
            // Only opens the mode panel; a game starts from the mode buttons.
            lock (syncLock) // On vérouille
            {   //+++++++++++++
                uiGameModesPanel.gameObject.SetActive(true);
            }
            //+++++++++++++
        }

        /// <summary>
        /// Démarre une nouvelle partie
        /// </summary>
        internal void NouvellePartie(bool tutorialMode = false, bool trainingMode = false, bool hardcoreMode = false, bool bossFights = false, bool godMode = false)
        {
            // Parameters shadow the fields of the same name, hence the this. assignments below.
            lock (syncLock) // On vérouille
            {   //+++++++++++++
                // Kept false while the scene is rebuilt; coroutines that called NextLevel wait for
                // it to be true again.
                isLevelReady = false;
                // Stops every coroutine of this component, including a running level flow, before
                // the other managers stop theirs.
                StopAllCoroutines();
                Singleton<TutorialManager>.Instance.StopAllCoroutines();
                Singleton<SnappingTongue>.Instance.StopAllCoroutines();
                level = 1; //Démarre à la première, après le staging, soit 1
                score = 0;
                hardcoreScore = 0;
                this.tutorialMode = tutorialMode;
                this.trainingMode = trainingMode;
                this.hardcoreMode = hardcoreMode;
                this.bossFights = bossFights;
                this.godMode = godMode;
                // forceAll destroys every fly, including those kept from a previous level, and
                // clears the tutorial flies.
                LiberateOpponents(true);
                if (trainingMode)
                {
                    // Training starts at coefficient 1, so its first wait between flies is 5
                    // seconds.
                    Singleton<SceneManager>.Instance.MAJTrainingSpeedCoef(1);
                }

                // The tutorial builds no scene here; Opponents stays empty after
                // LiberateOpponents, so the progress slider gets 0.
                if (!tutorialMode)
                {
                    if (Opponents == null) // création au premier coup
                    {
                        Opponents = Singleton<SceneManager>.Instance.InitializeScene(level, tutorialMode, trainingMode, hardcoreMode, bossFights, godMode);
                    }
                    else //recrée à partir du second
                    {
                        Opponents.Clear();
                        Opponents.AddRange(Singleton<SceneManager>.Instance.InitializeScene(level, tutorialMode, trainingMode, hardcoreMode, bossFights, godMode));
                    }
                }
                int nombreTotalDeMouches = Opponents.Count;
                Singleton<UIManager>.Instance.ResetUiProgressionSlider(nombreTotalDeMouches);
                ResetLevelValues();//remet les valeurs par défaut pour le niveau en question
                uiBtnReprendre.gameObject.SetActive(true);
                hasGameStarted = true;
                Singleton<UIManager>.Instance.SetCorrectIconeReprendre();
                Singleton<UIManager>.Instance.SetCorrectUIBarModeIcon();
                // Exactly one flow starts; hardcore is tested first, so it wins if several flags
                // are true.
                if (hardcoreMode)
                {
                    StartCoroutine("DeroulerLeNiveauHardcore");// Démarre ensuite la partie.
                }
                else if (trainingMode)
                {
                    StartCoroutine("DeroulerLeNiveauTraining");// Démarre ensuite la partie.
                }
                else if (tutorialMode)
                {
                    Singleton<TutorialManager>.Instance.StartTutorial(currentTuto);
                }
                else
                {
                    StartCoroutine("DeroulerLeNiveau");// Démarre ensuite la partie.
                }
                jeuEnPause = false;
                Time.timeScale = ValueConstants.timeOne;
                currentTimeScale = ValueConstants.timeOne;
                Singleton<SnappingTongue>.Instance.ReinitFrog();
                Singleton<SnappingTongue>.Instance.enabled = true;
                isLevelReady = true;
                // Started without waiting, so the call returns while the bubble plays.
                Singleton<BulleBDManager>.Instance.StartCoroutine("SaySomething", "BULLE_BD_THOU_SHALL_NOT_PASS");
            }//+++++++++++++
        }

        /// <summary>
        /// ColorBlock is a struct: the copy is changed, then assigned back. Normal, highlighted and
        /// selected get the same colour, so hover and selection show no change; pressed and
        /// disabled colours are left as they were.
        /// </summary>
        private void ChangeButtonColor(Button button, Color color)
        {
            ColorBlock colors = button.colors;
            colors.normalColor = color;
            colors.highlightedColor = color;
            colors.selectedColor = color;
            button.colors = colors;
        }

        /// <summary>
        /// Vérifiera à chaque frame ce qu'il se passe pour potentiellement mettre fin à la partie.
        /// </summary>
        private void Update()
        {
            lock (syncLock) // On vérouille
            {   //+++++++++++++
                //End Game
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    // Each Escape press closes only the first open panel in this order: info, game
                    // modes, play games, level select, spend stars. With none open it resumes a
                    // paused game, otherwise it quits the application.
                    if (uiInfoPanel.gameObject.activeSelf is true)
                    {
                        uiInfoPanel.gameObject.SetActive(false);
                    }
                    else if (uiGameModesPanel.gameObject.activeSelf is true)
                    {
                        uiGameModesPanel.gameObject.SetActive(false);
                    }
                    else if (uiPlayGamesPanel.gameObject.activeSelf is true)
                    {
                        uiPlayGamesPanel.gameObject.SetActive(false);
                    }
                    else if (uiSelectLevelPanel.gameObject.activeSelf is true)
                    {
                        uiSelectLevelPanel.gameObject.SetActive(false);
                    }
                    else if (uiSpendStarsPanel.gameObject.activeSelf is true)
                    {
                        uiSpendStarsPanel.gameObject.SetActive(false);
                    }
                    else if (jeuEnPause is true)
                    {
                        uiBtnReprendre_onClick();
                    }
                    else
                    {
                        Quitter();
                    }
                }

                // Game checks stop here while the menu is shown, the game is paused, setup is not
                // done or a tutorial runs.
                if (uiMenuPanel.activeSelf is true || jeuEnPause is true || isInitialized is false || tutorialMode is true)
                {
                    return;
                }

                if (hardcoreMode)
                {

                    // A retry in hardcore starts a whole new hardcore game from level 1 instead of
                    // calling ReloadLevel.
                    if (niveauTermine && mustReload is true)
                    {
                        NouvellePartie(false, false, true);
                        mustReload = false;
                        Singleton<UIManager>.Instance.CacherMessageEtBouton();
                    }

                    if (!niveauTermine)
                    {
                        // Only a lost non-toxic fly ends the run; toxic flies may get through
                        // without a loss.
                        bool aDesMouchesPerdues = false;
                        for (short i = 0; Opponents != null && Opponents.Count > 0 && i < Opponents.Count; i++) //On fait le tour des mouches qui sont en place. On s'arrête dès qu'on a trouvé la première (on casse la boucle).
                        {
                            if (Opponents[i] != null && Opponents[i].isLost && !Opponents[i].toxic)
                            {
                                aDesMouchesPerdues = true;
                                break;
                            }
                        }
                        // Setting gagne to false makes DeroulerLeNiveauHardcore leave its loops
                        // and show the lose message.
                        if (hasBeenBombed || aDesMouchesPerdues)
                        {
                            gagne = false;
                            niveauTermine = true;
                            Singleton<UIManager>.Instance.SetCorrectBtnNextOrReloadIcon(false);
                        }

                        if (hardcoreScore > hardcoreBestScore)
                        {
                            // The fitters are rerun only when the digit count changes: going from
                            // 99 to 100 resizes, going from 100 to 101 does not.
                            bool hasToResizeFitters = !hardcoreScore.ToString().Length.Equals(hardcoreBestScore.ToString().Length);
                            hardcoreBestScore = hardcoreScore;
                            uiTextHardcoreBestScore.text = hardcoreBestScore.ToString();
                            uiTextHardcoreBestScore_surligne.text = uiTextHardcoreBestScore.text;
                            if (hasToResizeFitters)
                            {
                                uiTextHardcoreBestScore_fitter.SetLayoutHorizontal();
                                uiTextHardcoreBestScore_surligne_fitter.SetLayoutHorizontal();
                            }
                        }

                        // Rebuilt every frame through the shared builder.
                        uiTextHardcoreScore.text = hardcoreScoreSB.Clear().Append(LBL_SCORE_SPACE).Append(hardcoreScore).ToString();
                        uiTextHardcoreScore_surligne.text = uiTextHardcoreScore.text;
                    }
                }
                else if (niveauTermine is true)
                {
                    if (gagne is true)
                    {
                        // Testing the panel keeps the message from being started again on every
                        // frame while it is shown.
                        if (uiMessagePanel.gameObject.activeSelf is false)
                        {
                            Singleton<UIManager>.Instance.SetCorrectBtnNextOrReloadIcon(true);
                            var msg_win = Singleton<LocalizationManager>.Instance.GetLocalizedValue("MSG_WIN");
                            var btn_next = Singleton<LocalizationManager>.Instance.GetLocalizedValue("BTN_NEXT");
                            Singleton<UIManager>.Instance.AfficherMessageGlissantEtBoutonRetarde(Color.green, msg_win, btn_next);
                        }
                    }
                    else
                    {
                        if (uiMessagePanel.gameObject.activeSelf is false)
                        {
                            Singleton<UIManager>.Instance.SetCorrectBtnNextOrReloadIcon(false);
                            var msg_lose = Singleton<LocalizationManager>.Instance.GetLocalizedValue("MSG_LOSE");
                            var btn_retry = Singleton<LocalizationManager>.Instance.GetLocalizedValue("BTN_RETRY");
                            Singleton<UIManager>.Instance.AfficherMessageGlissantEtBoutonRetarde(Color.red, msg_lose, btn_retry);
                        }

                        // The alarm plays once per lost level; hasDringPlayed blocks later frames.
                        if (dringaudioSource != null && !dringaudioSource.isPlaying && !hasDringPlayed)
                        {
                            dringaudioSource.Play();
                            hasDringPlayed = true;
                        }
                    }

                    // Requests come from the next/reload button; they are applied with the current
                    // mode fields, then cleared and the message hidden.
                    if (mustReload is true)
                    {
                        ReloadLevel(tutorialMode, trainingMode, hardcoreMode, bossFights, godMode);
                        mustReload = false;
                        Singleton<UIManager>.Instance.CacherMessageEtBouton();
                    }

                    if (mustNextLevel is true)
                    {
                        NextLevel(tutorialMode, trainingMode, hardcoreMode, bossFights, godMode);
                        mustNextLevel = false;
                        Singleton<UIManager>.Instance.CacherMessageEtBouton();
                    }
                }
                //montre le tooltip correspondant à une éventuelle situation hard
                if (niveauTermine is false && !Singleton<BulleBDManager>.Instance.isDisplayed)
                {
                    // Runs only while no bubble is shown, so the warning cannot interrupt another
                    // line.
                    if (hardcoreMode || trainingMode || tutorialMode)
                    {
                        bool aDesMouchesToxiques = false;
                        for (short i = 0; Opponents != null && Opponents.Count > 0 && i < Opponents.Count; i++) //On fait le tour des mouches qui sont en place. On s'arrête dès qu'on a trouvé la première (on casse la boucle).
                        {
                            // A warning needs an active, uneaten, not lost, toxic fly that is not
                            // a boss.
                            if (Opponents[i] != null && Opponents[i].isActivated && !Opponents[i].isEaten && !Opponents[i].isLost && Opponents[i].toxic && !Opponents[i].isBoss)
                            {
                                aDesMouchesToxiques = true;
                                break;
                            }
                        }
                        if (aDesMouchesToxiques)
                        {
                            if (hardcoreMode || trainingMode)
                            {
                                // Next(0, 2) yields 0 or 1, choosing one of the two lines.
                                int chosenToxicSentence = _randomizer.Next(0, 2);
                                switch (chosenToxicSentence)
                                {
                                    case 0:
                                        Singleton<BulleBDManager>.Instance.StartCoroutine("SaySomething", "BULLE_BD_I_SHOULD_LET_IT_PASS");
                                        break;
                                    case 1:
                                        Singleton<BulleBDManager>.Instance.StartCoroutine("SaySomething", "BULLE_BD_NOT_LOOKING_GOOD");
                                        break;
                                }
                            }
                            else if (tutorialMode)
                            {
                                Singleton<BulleBDManager>.Instance.StartCoroutine("SaySomething", "BULLE_BD_NOT_LOOKING_GOOD");
                            }

                        }
                    }
                }
                //+++++++++++++
            }
        }

        private void uiBtnNextOrReload_onClick()
        {
            lock (syncLock) // On vérouille
            {   //+++++++++++++
                // Does nothing while the level is still running; afterwards it leaves exactly one
                // request, next or reload, for Update.
                if (niveauTermine is true)
                {
                    if (gagne is true)
                    {
                        mustNextLevel = true;
                    }
                    else
                    {
                        mustReload = true;
                    }
                }//+++++++++++++
            }
        }

        private void NextLevel(bool tutorialMode = false, bool trainingMode = false, bool hardcoreMode = false, bool bossFights = false, bool godMode = false)
        {
            isLevelReady = false;
            // Without forceAll, non-toxic flies are destroyed and toxic ones (all flies in
            // training) stay visible until the next call.
            LiberateOpponents(false);
            // The training and hardcore coroutines call NextLevel themselves, so stopping
            // coroutines here would end the caller.
            if (!hardcoreMode && !trainingMode) 
            { 
                StopAllCoroutines();
            }
            // Finishing level 161 or above unlocks boss fights once, saved as the string form of
            // true.
            if (level >= BOSSFIGHTSDEBLOQUELEVEL && !bossFightsDebloque)
            {
                bossFightsDebloque = true;
                PlayerPrefs.SetString("bossFightsDebloque", bossFightsDebloque.ToString());
                PlayerPrefs.Save();
            }
            // God mode unlocks only with boss fights on, at level 241 or above.
            if (level >= ENDGAMELEVEL && bossFights && !godModeDebloque)
            {
                godModeDebloque = true;
                PlayerPrefs.SetString("godModeDebloque", godModeDebloque.ToString());
                PlayerPrefs.Save();
            }
            this.tutorialMode = tutorialMode;
            this.trainingMode = trainingMode;
            this.hardcoreMode = hardcoreMode;
            this.godMode = godMode;
            this.bossFights = bossFights;
            // Boss fights jump ten levels: 1 becomes 11, then 21; a level of 0 becomes 11 too.
            // Training always returns to level 9, the other modes add 1.
            if (bossFights)
            {
                if (level == 0)
                {
                    level++;
                }
                level += 10;
            }
            else if (trainingMode)
            {
                level = 9;
            }
            else
            {
                level++;
            }
            
            if (!tutorialMode)
            {
                if (Opponents == null) // création au premier coup
                {
                    Opponents = Singleton<SceneManager>.Instance.InitializeScene(level, tutorialMode, trainingMode, hardcoreMode, bossFights, godMode);
                }
                else //recrée à partir du second
                {
                    Opponents.Clear();
                    Opponents.AddRange(Singleton<SceneManager>.Instance.InitializeScene(level, tutorialMode, trainingMode, hardcoreMode, bossFights, godMode));
                }
            }
            int nombreTotalDeMouches = Opponents.Count;
            Singleton<UIManager>.Instance.ResetUiProgressionSlider(nombreTotalDeMouches);
            ResetLevelValues();
            Singleton<SnappingTongue>.Instance.ReinitFrog();
            Singleton<SnappingTongue>.Instance.enabled = true;
            // Only the normal mode needs a new coroutine; the hardcore and training callers keep
            // looping.
            if (!hardcoreMode && !tutorialMode && !trainingMode)
            {
                StartCoroutine("DeroulerLeNiveau");
            }
            // Releases the WaitUntil of the coroutine that called NextLevel.
            isLevelReady = true;
        }

        private void ReloadLevel(bool tutorialMode = false, bool trainingMode = false, bool hardcoreMode = false, bool bossFights = false, bool godMode = false)
        {
            isLevelReady = false;
            // Same partial cleanup as NextLevel: toxic flies stay until the next call.
            LiberateOpponents(false);
            if (!tutorialMode)
            {
                if (Opponents == null) // création au premier coup
                {
                    Opponents = Singleton<SceneManager>.Instance.InitializeScene(level, tutorialMode, trainingMode, hardcoreMode, bossFights, godMode);
                }
                else //recrée à partir du second
                {
                    Opponents.Clear();
                    Opponents.AddRange(Singleton<SceneManager>.Instance.InitializeScene(level, tutorialMode, trainingMode, hardcoreMode, bossFights, godMode));
                }
            }
            int nombreTotalDeMouches = Opponents.Count;
            Singleton<UIManager>.Instance.ResetUiProgressionSlider(nombreTotalDeMouches);
            ResetLevelValues();
            // Runs after the rebuild; any flow still running is stopped before the matching one
            // restarts.
            StopAllCoroutines();
            if (hardcoreMode)
            {
                // Reset after InitializeScene has used the old level, but DeroulerLeNiveauHardcore
                // rebuilds the scene from level 1 itself.
                level = 1;
                StartCoroutine("DeroulerLeNiveauHardcore");
            }
            else if (trainingMode)
            {
                StartCoroutine("DeroulerLeNiveauTraining");
            }
            else if (!tutorialMode)
            {
                StartCoroutine("DeroulerLeNiveau");
            }
            Singleton<SnappingTongue>.Instance.ReinitFrog();
            Singleton<SnappingTongue>.Instance.enabled = true;
            isLevelReady = true;
            Singleton<BulleBDManager>.Instance.StartCoroutine("SaySomething", "BULLE_BD_THOU_SHALL_NOT_PASS");
        }

        /// <summary>
        /// Réinitialise les valeurs pour le niveau
        /// </summary>
        internal void ResetLevelValues()
        {
            jeuEnPause = false;
            hasBeenBombed = false;
            warningDeBombe.SetActive(false);
            if (newBombe != null) { Destroy(newBombe); }
            // Time.timeScale is left as is while the frog is malade, yet currentTimeScale still
            // returns to 1, so a later Reprendre restores normal speed.
            if (!Singleton<SnappingTongue>.Instance.malade)
            {
                Time.timeScale = 1f;
            }
            currentTimeScale = 1f;
            // && binds tighter than ||: the count resets in normal mode, or at level 1 or below in
            // any mode. Hardcore at level 3 keeps it; hardcore at level 1 resets it.
            if (!hardcoreMode && !trainingMode && !tutorialMode || level <= 1)
            {
                killedOpponents = 0;
            }
            nbMouches = Opponents.Count;
            // The other modes keep gagne because their coroutines call NextLevel, which calls this
            // method, and then test gagne to decide whether to loop again.
            if (!hardcoreMode && !trainingMode && !tutorialMode)
            {
                gagne = false;
            }
            frappeActuelle = frappe;
            niveauTermine = false;
            resistanceTotale = 0;
            resistanceMouchesBattues = 0;
            // Same rule as killedOpponents: the score carries over between hardcore, training and
            // tutorial levels.
            if (!hardcoreMode && !trainingMode && !tutorialMode || level <= 1)
            {
                score = 0;
            }
            // Hides the end-of-run score display that AfficherLeScoreHardcore shows.
            uiScoreSlider.value = ValueConstants.floatZero;
            uiScoreSlider.gameObject.SetActive(false);
            uiTextHardcoreScoreBehindSlider.gameObject.SetActive(false);
            uiTextHardcoreScoreBehindSlider.text = string.Empty;
            uiTextHardcoreScoreBehindSlider_surligne.gameObject.SetActive(false);
            uiTextHardcoreScoreBehindSlider_surligne.text = string.Empty;
            uiScoreStarsPanel.gameObject.SetActive(false);
            uiMessagePanel.gameObject.SetActive(false);
            // Restores the frog's scale to 2 on every axis.
            Singleton<SnappingTongue>.Instance.gameObject.transform.localScale = new Vector3(2f, 2f, 2f);
            // Stops a ringing alarm and allows it to play again at the next loss.
            if (dringaudioSource != null && dringaudioSource.isPlaying) { dringaudioSource.Stop(); }
            hasDringPlayed = false;
        }

        /// <summary>
        /// Compte le nombre de mouches du niveau
        /// </summary>
        private void PreparerScore()
        {
            // Adds the Resistance of every non-toxic fly and of every boss, toxic or not, onto the
            // running total, cast to int.
            if (Opponents != null && Opponents.Count > 0)
            {
                Opponents.ForEach(mouche =>
                {
                    if (!mouche.toxic || mouche.isBoss)
                    {
                        resistanceTotale += (int)mouche.Resistance;
                    }
                });
            }
        }

        /// <summary>
        /// Déclenche la succession conditionnelle des mouches
        /// </summary>
        internal IEnumerator DeroulerLeNiveauTraining()
        {
            // Built once and reused: every yield of it waits while the game is paused.
            WaitUntil waituntilNonJeuEnPause = new WaitUntil(() => !Singleton<Deroulement>.Instance.jeuEnPause);
            // In training every fly goes to keptOpponents here and is destroyed at the next call.
            LiberateOpponents();
            if (Opponents == null) // création au premier coup
            {
                // Training always uses level 9 with only the training flag set.
                Opponents = Singleton<SceneManager>.Instance.InitializeScene(9, false, true, false, false, false);
            }
            else //recrée à partir du second
            {
                Opponents.Clear();
                Opponents.AddRange(Singleton<SceneManager>.Instance.InitializeScene(9, false, true, false, false, false));
            }
            ResetLevelValues();
            // Computed once per run: coefficient 1 gives 5 seconds, 4 gives 2. The step buttons
            // restart the coroutine, so a new coefficient takes effect. The waits use real time,
            // so slow motion does not stretch them.
            int waitTimeInSec = 6 - Singleton<SceneManager>.Instance.currentStepCoef;
            WaitForSecondsRealtime releaseTimeStepWait = new WaitForSecondsRealtime(waitTimeInSec);
            do
            {
                uiTextNiveau.text = $"{Singleton<LocalizationManager>.Instance.GetLocalizedValue("LBL_SPEED")} {Singleton<SceneManager>.Instance.currentStepCoef}";
                uiTextNiveau_surligne.text = uiTextNiveau.text;

                // Assumed won until something sets it false; the inner loop then stops before the
                // next fly.
                gagne = true;
                if (Opponents != null)// Si on a bien instancié les mouches
                {
                    //Une cohorte, où l'index (i) fait office de marqueur.
                    short i = 0;
                    while (i < Opponents.Count && gagne)//On active les mouches au fur & à mesure, on s'arrête quand on arrive à la dernière ou qu'on a perdu
                    {
                        yield return waituntilNonJeuEnPause;
                        // A fly is shown and made to move only when its turn comes.
                        Opponents[i].gameObject.SetActive(true);//Active la mouche
                        Opponents[i].isActivated = true;//Active le fonctionnement de la mouche, les mouvements
                        yield return releaseTimeStepWait;//real time : ignore les changements de timescale
                        Singleton<UIManager>.Instance.ProgressOnRoad(1);
                        // The warning comes two flies before each bomb: warning at i 13, 28, 43,
                        // bomb at i 15, 30, 45. Neither fires while a warning is shown or a bomb
                        // still exists.
                        if (i > 0 && i % 15 == 13 && !warningDeBombe.activeSelf)
                        {
                            warningDeBombe.SetActive(true);
                            Singleton<BulleBDManager>.Instance.StartCoroutine("SaySomething", "BULLE_BD_BOMB_APPROACHING");
                            detecteur.PlaySoundApproaching();
                        }
                        if (i > 0 && i % 15 == 0 && newBombe == null)
                        {
                            newBombe = Instantiate(bombe);
                            newBombe.SetActive(ValueConstants.boolTrue);
                            warningDeBombe.SetActive(false);
                            Singleton<BulleBDManager>.Instance.StartCoroutine("SaySomething", "BULLE_BD_BOMB_INCOMING");
                            detecteur.PlaySoundIncoming();
                        }
                        i++; //On incrémente afin de passer à la mouche suivante, plus globalement sur le niveau suivant : l'index joue le rôle de marqueur.
                    }
                }
                //Fin du niveau
                lock (syncLock) // On vérouille
                {   //+++++++++++++
                    // A won level calls NextLevel at once, without waiting for flies to be eaten,
                    // and waits for isLevelReady before the next round.
                    isLevelReady = false;
                    if (gagne is false)//Le niveau est perdu
                    {
                        mustNextLevel = false;
                        niveauTermine = true;
                    }
                    else//Le niveau est gagné
                    {
                        mustNextLevel = true;
                        niveauTermine = true;
                        NextLevel(false, true);
                        yield return new WaitUntil(() => isLevelReady);
                    }
                }//+++++++++++++
            } while (gagne is true);//Tant qu'on gagne, c'est l'infini // L'utilisateur peut s'arrêter quand il veut après un niveau complété car il a un retour visuel (message gagnant ou perdant, voire l'apparition de nouvelles mouches)
            lock (syncLock) // On vérouille
            {   //+++++++++++++
                niveauTermine = true;
            }//+++++++++++++
            // After a loss every fly is destroyed.
            LiberateOpponents(true);
        }

        /// <summary>
        /// Déclenche la succession conditionnelle des mouches
        /// </summary>
        internal IEnumerator DeroulerLeNiveauHardcore()
        {
            WaitForEndOfFrame waitEndOfFrame = new WaitForEndOfFrame();
            WaitUntil waituntilNonJeuEnPause = new WaitUntil(() => !Singleton<Deroulement>.Instance.jeuEnPause);
            // Level 0 means no game yet, so the run starts at level 1.
            if (level == 0)
            {
                level = 1;
            }
            LiberateOpponents(true);
            if (Opponents == null) // création au premier coup
            {
                Opponents = Singleton<SceneManager>.Instance.InitializeScene(level, false, false, true, false, false);
            }
            else //recrée à partir du second
            {
                Opponents.Clear();
                Opponents.AddRange(Singleton<SceneManager>.Instance.InitializeScene(level, false, false, true, false, false));
            }
            ResetLevelValues();
            // 0.8 seconds of real time between two flies.
            WaitForSecondsRealtime wait = new WaitForSecondsRealtime(0.8f);
            do
            {
                uiTextNiveau.text = $"{Singleton<LocalizationManager>.Instance.GetLocalizedValue("LBL_LEVEL")} {level}";
                uiTextNiveau_surligne.text = uiTextNiveau.text;

                gagne = true;
                if (Opponents != null)// Si on a bien instancié les mouches
                {
                    //Une cohorte, où l'index (i) fait office de marqueur.
                    short i = 0;
                    while (i < Opponents.Count && gagne)//On active les mouches au fur & à mesure, on s'arrête quand on arrive à la dernière ou qu'on a perdu
                    {
                        yield return waituntilNonJeuEnPause;
                        Opponents[i].gameObject.SetActive(true);//Active la mouche
                        Opponents[i].isActivated = true;//Active le fonctionnement de la mouche, les mouvements
                        yield return wait;
                        Singleton<UIManager>.Instance.ProgressOnRoad(1);
                        // A bomb only comes with at least five flies after it: the warning at i 28
                        // needs 35 flies (28 + 2 + 5), the same count the bomb at i 30 needs (30 +
                        // 5).
                        if (i > 0 && i % 30 == 28 && (Opponents.Count >= i + 2 + 5) && !warningDeBombe.activeSelf)
                        {
                            warningDeBombe.SetActive(true);
                            Singleton<BulleBDManager>.Instance.StartCoroutine("SaySomething", "BULLE_BD_BOMB_APPROACHING");
                            detecteur.PlaySoundApproaching();
                        }
                        if (i > 0 && i % 30 == 0 && (Opponents.Count >= i + 5) && newBombe == null)
                        {
                            newBombe = Instantiate(bombe);
                            newBombe.SetActive(ValueConstants.boolTrue);
                            warningDeBombe.SetActive(false);
                            Singleton<BulleBDManager>.Instance.StartCoroutine("SaySomething", "BULLE_BD_BOMB_INCOMING");
                            detecteur.PlaySoundIncoming();
                        }
                        i++; //On incrémente afin de passer à la mouche suivante, plus globalement sur le niveau suivant : l'index joue le rôle de marqueur.
                    }
                }
                //Fin du niveau
                var areMouchesAllEatenOrToxic = false;
                // Once all flies are out, checks each frame until every fly is eaten or is a
                // non-boss toxic fly, or the level is lost. A null entry counts as not done, and
                // with an empty list the flag stays false, so only a loss ends the wait.
                while (gagne && !areMouchesAllEatenOrToxic)
                {
                    short j;
                    areMouchesAllEatenOrToxic = Opponents != null && Opponents.Count > 0;
                    for (j = 0; j < Opponents.Count; j++) //On fait le tour des mouches qui sont en place. On s'arrête dès qu'on a trouvé la première (on casse la boucle).
                    {
                        if (!(Opponents[j] != null && (Opponents[j].isEaten || (Opponents[j].toxic && !Opponents[j].isBoss))))
                        {
                            areMouchesAllEatenOrToxic = false;
                            break;
                        }
                    }
                    yield return waitEndOfFrame;
                }
                // Both conditions were just met by the loop above, so this returns at once.
                yield return new WaitUntil(() => !gagne || (gagne && areMouchesAllEatenOrToxic));
                lock (syncLock) // On vérouille
                {   //+++++++++++++
                    isLevelReady = false;
                    if (gagne is false)//Le niveau est perdu
                    {
                        mustNextLevel = false;
                        niveauTermine = true;
                    }
                    else//Le niveau est gagné
                    {
                        mustNextLevel = true;
                        niveauTermine = true;
                        // Hardcore moves to the next level by adding 1.
                        NextLevel(false, false, true);
                        yield return new WaitUntil(() => isLevelReady);
                    }
                    // The best score is saved after every level end, won or lost.
                    PlayerPrefs.SetString("hardcoreBestScore", hardcoreBestScore.ToString());
                    PlayerPrefs.Save();
                }//+++++++++++++
            } while (gagne is true);//Tant qu'on gagne, c'est l'infini // L'utilisateur peut s'arrêter quand il veut après un niveau complété car il a un retour visuel (message gagnant ou perdant, voire l'apparition de nouvelles mouches)
            // Reached only after a loss: alarm, one of two random hurt lines, the red lose
            // message, then the score copied for the count-up.
            lock (syncLock) // On vérouille
            {   //+++++++++++++
                niveauTermine = true;
                if (dringaudioSource != null && !dringaudioSource.isPlaying && !hasDringPlayed)
                {
                    dringaudioSource.Play();
                    hasDringPlayed = true;
                }
                int chosenExpressionHurt = _randomizer.Next(0, 2);
                switch (chosenExpressionHurt)
                {
                    case 0:
                        Singleton<BulleBDManager>.Instance.StartCoroutine("SaySomething", "BULLE_BD_OH_NOOO");
                        break;
                    case 1:
                        Singleton<BulleBDManager>.Instance.StartCoroutine("SaySomething", "BULLE_BD_IT_HURTS");
                        break;
                }

                Singleton<UIManager>.Instance.SetCorrectBtnNextOrReloadIcon(false);
                var msg_lose = Singleton<LocalizationManager>.Instance.GetLocalizedValue("MSG_LOSE");
                var btn_retry = Singleton<LocalizationManager>.Instance.GetLocalizedValue("BTN_RETRY");
                Singleton<UIManager>.Instance.AfficherMessageGlissantEtBoutonRetarde(Color.red, msg_lose, btn_retry);

                CalculerScoreHardcore();
            }//+++++++++++++

            // Update raises the best score as soon as it is beaten, so equality means this run set
            // or tied it, including 0 against 0.
            if (hardcoreScore == hardcoreBestScore)
            {
                if (victoryaudioSource != null && !victoryaudioSource.isPlaying)
                {
                    // The victory sound replaces the alarm; hasDringPlayed stays true so Update
                    // does not ring it again.
                    if (dringaudioSource != null && dringaudioSource.isPlaying) 
                    { 
                        dringaudioSource.Stop();
                        hasDringPlayed = true;
                    }
                    victoryaudioSource.Play();
                }
                Singleton<BulleBDManager>.Instance.StartCoroutine("SaySomething", "BULLE_BD_NEW_RECORD");
            }
            // Waits until the count-up ends before the flies are destroyed.
            yield return StartCoroutine("AfficherLeScoreHardcore");
            LiberateOpponents(true);
        }

        private void CalculerScoreHardcore()
        {
            // Copied as a float for the slider count.
            score = hardcoreScore;
        }

        private IEnumerator AfficherLeScoreHardcore()
        {
            WaitForEndOfFrame waitEndOfFrame = new WaitForEndOfFrame();

            Vector2 leftAlign = new Vector2(0f, 0f);
            Vector2 rightAlign = new Vector2(1f, 1f);
            Vector2 midPivot = new Vector2(0.5f, 0.5f);
            Vector2 zero = new Vector2(0f, 0f);

            // Anchors 0,0 to 1,1 stretch the text over its parent, centred.
            uiTextHardcoreScoreBehindSlider_RT.anchorMin = leftAlign;
            uiTextHardcoreScoreBehindSlider_RT.anchorMax = rightAlign;
            uiTextHardcoreScoreBehindSlider_RT.pivot = midPivot;
            uiTextHardcoreScoreBehindSlider_RT.anchoredPosition = zero;
            uiTextHardcoreScoreBehindSlider.alignment = TextAnchor.MiddleCenter;

            uiTextHardcoreScoreBehindSlider_surligne_RT.anchorMin = Vector2.zero;
            uiTextHardcoreScoreBehindSlider_surligne_RT.anchorMax = Vector2.one;
            uiTextHardcoreScoreBehindSlider_surligne_RT.pivot = new Vector2(0.5f, 0.5f);
            uiTextHardcoreScoreBehindSlider_surligne_RT.anchoredPosition = Vector2.zero;
            // The outline is stretched one unit left and one unit up beyond the parent.
            uiTextHardcoreScoreBehindSlider_surligne_RT.offsetMin = new Vector2(-1f, 0f);
            uiTextHardcoreScoreBehindSlider_surligne_RT.offsetMax = new Vector2(0f, 1f);
            uiTextHardcoreScoreBehindSlider_surligne.alignment = TextAnchor.MiddleCenter;

            // Counts from 0 to score, one step per frame: a score of 120 takes 121 frames, and a
            // score of 0 shows one frame at 0.
            uiScoreSlider.maxValue = score;
            for (float i = 0; i <= score; i++)
            {
                uiScoreSlider.gameObject.SetActive(true);
                uiTextHardcoreScoreBehindSlider.gameObject.SetActive(true);
                uiTextHardcoreScoreBehindSlider_surligne.gameObject.SetActive(true);
                uiScoreStarsPanel.SetActive(true);
                uiScoreSlider.value = i;
                // The 0 format prints the value with no decimals.
                uiTextHardcoreScoreBehindSlider.text = $"{i:0}";
                uiTextHardcoreScoreBehindSlider_surligne.text = $"{i:0}";
                yield return waitEndOfFrame;
            }
        }

        /// <summary>
        /// Nettoie la scène des mouches
        /// </summary>
        /// <param name="forceAll"></param>
        /// <param name="index"></param>
        internal void LiberateOpponents(bool forceAll = false, int? index = null)
        {
            // First destroys the flies spared by the previous call.
            if (keptOpponents != null && keptOpponents.Count > 0)//Les mouches à effacer du skin
            {
                for (int i = 0; i < keptOpponents.Count; i++)
                {
                    if (keptOpponents[i] != null)
                    {
                        Destroy(keptOpponents[i].gameObject);
                    }
                }
                keptOpponents.Clear();
            }
            if (Opponents != null)
            {
                // Whole list: forceAll destroys every fly; otherwise non-toxic flies are destroyed
                // outside training, and the rest go to keptOpponents. The list ends empty either
                // way.
                if (index == null)
                {
                    for (int i = 0; i < Opponents.Count; i++)
                    {
                        if (Opponents[i] != null)
                        {
                            if ((!Opponents[i].toxic && !trainingMode) || forceAll)
                            {
                                Destroy(Opponents[i].gameObject);
                            }
                            else //On prépare les nouvelles à conserver
                            {
                                keptOpponents.Add(Opponents[i]);
                            }
                        }
                    }
                    Opponents.Clear();
                }
                else
                {
                    // Single index: an out-of-range index or a null entry is ignored; removal
                    // shifts the later entries down by one.
                    if (Opponents.Count > index.Value && Opponents[index.Value] != null)
                    {
                        Mouche moucheASupprimer = Opponents[index.Value];
                        Opponents.RemoveAt(index.Value);
                        if (moucheASupprimer != null)
                        {
                            Destroy(moucheASupprimer.gameObject);
                        }
                    }
                }
            }
            if (forceAll)
            {
                // Also clears the tutorial's flies, once TutorialManager is ready.
                if (Singleton<TutorialManager>.Instance.isInitialized)
                {
                    Singleton<TutorialManager>.Instance.ClearMouchesList(true);
                }
            }
        }

        internal void SaveAvancement()
        {
            // Mute is stored as 1 or 0, the best score as a string.
            PlayerPrefs.SetInt("isMute", isMute ? 1 : 0);
            PlayerPrefs.SetString("hardcoreBestScore", hardcoreBestScore.ToString());
            PlayerPrefs.Save();
        }

        internal void RestoreAvancement()
        {
            isMute = PlayerPrefs.GetInt("isMute", 0) == 1;
            // A stored value that does not parse leaves TryParse's result at 0, so the best score
            // becomes 0.
            int.TryParse(PlayerPrefs.GetString("hardcoreBestScore", "0"), out int tryHardcoreBestScore);
            hardcoreBestScore = tryHardcoreBestScore;
        }

        internal void UpdateUIWithValuesSyncedOnline()
        {
            // Refreshes the best score texts and fitters after hardcoreBestScore was changed from
            // outside this class.
            uiTextHardcoreBestScore.text = $"{hardcoreBestScore}";
            uiTextHardcoreBestScore_surligne.text = uiTextHardcoreBestScore.text;
            uiTextHardcoreBestScore_fitter.SetLayoutHorizontal();
            uiTextHardcoreBestScore_surligne_fitter.SetLayoutHorizontal();
        }

        private void uiBtnReprendre_onClick()
        {
            Reprendre();
            Singleton<UIManager>.Instance.CacherMenu();
        }

        private void uiBtnQuitter_onClick()
        {
            Quitter();
        }

        private void uiBtnPause_onClick()
        {
            // Pauses, then opens the menu.
            Pause();
            Singleton<UIManager>.Instance.AfficherMenu();
        }

        /// <summary>
        /// Ouverture de partie Hardcore
        /// </summary>
        private void uiHardcoreModeBtn_onClick()
        {
            // Starts a hardcore game, then hides the menu.
            NouvellePartie(false, false, true);
            Singleton<UIManager>.Instance.CacherMenu();
        }

        /// <summary>
        /// Met en pause le jeu
        /// </summary>
        private void Pause()
        {
            lock (syncLock) // On vérouille
            {   //+++++++++++++
                // Scale 0 freezes scaled time; the real-time waits of the coroutines keep running,
                // but the pause check holds the next fly.
                Time.timeScale = ValueConstants.timeZero;
                jeuEnPause = true;
            }//+++++++++++++
        }

        /// <summary>
        /// Permet de reprendre la partie en cours
        /// </summary>
        internal void Reprendre()
        {
            lock (syncLock) // On vérouille
            {   //+++++++++++++
                // When not paused there is no running game to unfreeze: level 0 starts a new game,
                // any other level is rebuilt and its flow restarted.
                if (!jeuEnPause)
                {
                    if (level == 0)
                    {
                        NouvellePartie();
                    }
                    else
                    {
                        isLevelReady = false;
                        LiberateOpponents(true);
                        if (Opponents == null) // création au premier coup
                        {
                            Opponents = Singleton<SceneManager>.Instance.InitializeScene(level, false, false, hardcoreMode);
                        }
                        else //recrée à partir du second
                        {
                            Opponents.Clear();
                            Opponents.AddRange(Singleton<SceneManager>.Instance.InitializeScene(level, false, false, hardcoreMode));
                        }
                        int nombreTotalDeMouches = Opponents.Count;
                        Singleton<UIManager>.Instance.ResetUiProgressionSlider(nombreTotalDeMouches);
                        ResetLevelValues();
                        if (hardcoreMode)
                        {
                            StartCoroutine("DeroulerLeNiveauHardcore");
                        }
                        else if (trainingMode)
                        {
                            StartCoroutine("DeroulerLeNiveauTraining");
                        }
                        else if (!tutorialMode)
                        {
                            StartCoroutine("DeroulerLeNiveau");
                        }
                        isLevelReady = true;
                        Singleton<BulleBDManager>.Instance.StartCoroutine("SaySomething", "BULLE_BD_THOU_SHALL_NOT_PASS");
                    }
                }
                uiBtnReprendre.gameObject.SetActive(true);
                Singleton<UIManager>.Instance.SetCorrectIconeReprendre();
                Singleton<SnappingTongue>.Instance.ReinitFrog();
                Singleton<SnappingTongue>.Instance.enabled = true;
                jeuEnPause = false;
                // Restores the stored speed, so a slowed game stays slowed after the pause.
                Time.timeScale = currentTimeScale;
            }//+++++++++++++
        }

        private void Quitter()
        {
            Application.Quit();
        }

        private void OnApplicationPause(bool pause)
        {
            // Fires when the application loses focus; it pauses only if the menu is not already
            // open, and coming back does nothing until the player resumes.
            if (pause is true && Singleton<UIManager>.Instance.isMenuOpen is false)//perte de focus
            {
                Pause();
                Singleton<UIManager>.Instance.AfficherMenu();
            }
        }
    }
}
