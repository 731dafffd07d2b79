/*
 * Runs a scripted tutorial as a chain of coroutines. StartTutorial stops whatever is running and
 * resets the frog, flies and bomb clones. DeroulerLeTutorielBasics then plays steps 00 to 11 in
 * order from a chosen step, advancing the UIManager progress slider after each. Steps show
 * localized messages, play demonstrations through SnappingTongue and DetecteurBombe coroutines,
 * then repeat the player's attempt until the expected tongue, fly or bomb outcome is seen. The
 * fields isMessagePressed (set by the panel button) and displayCounter (grown in Update) pace
 * every message and attempt timeout, so steps reset both before waiting. Previous and Next restart
 * from a neighbouring step.
 */
using UnityEngine;
using PelmeNix.GlidyFrogWorldTourDEMO;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    /// <summary>
    /// Scene component whose public fields are filled in the Unity inspector. Unity calls Awake,
    /// Start and Update; StartTutorial is the internal entry point that begins or restarts a
    /// tutorial run.
    /// </summary>
    public class TutorialManager : Singleton<TutorialManager>
    {

        /// <summary>
        /// Set true by the panel button's coroutine and read by DisplayMessage and
        /// DisplayMessageLonger to end a message early. It is cleared before and after every
        /// message so an earlier tap cannot end the next one.
        /// </summary>
        private bool isMessagePressed;
        /// <summary>
        /// Seconds of scaled game time since the last reset. It grows in Update only while tutorial
        /// mode is on, the manager is initialized and no menu is open. Messages close when it
        /// passes 4 or 8, and player attempts time out at 5, 10 or 20, so each wait resets it
        /// first.
        /// </summary>
        private float displayCounter;

        /// <summary>
        /// Panel that shows the current message; tapping it ends DisplayMessage and
        /// DisplayMessageLonger early. Its interactable flag is turned off by the keep-displayed
        /// variants and for one real-time second after each tap.
        /// </summary>
        public Button uiBtnTrainingMessagePanel;

        public Text uiTxtTrainingMessage;

        public Button uiBtnTrainingPreviousStep;
        public Button uiBtnTrainingNextStep;

        /// <summary>
        /// GameObject turned on only during demonstrations. Awake hides it, and steps show it
        /// around each scripted tongue move or, in step 10, flash it twice 0.2 s apart before a
        /// jump.
        /// </summary>
        public GameObject fingerTouch;

        /// <summary>
        /// Flies currently spawned by a step. Each step replaces it with the list from
        /// SpriteFactory.GetMouches, and ClearMouchesList destroys their GameObjects; it stays null
        /// until Start runs.
        /// </summary>
        internal List<Mouche> mouches;

        /// <summary>
        /// Index of the step being played, 0 to NB_BASICS_STEPS. Each step coroutine sets it on
        /// entry, so after a restart the Previous and Next buttons count from the step actually
        /// running.
        /// </summary>
        internal int currentStep;
        /// <summary>
        /// Recorded by StartTutorial and passed back to it by the Previous and Next handlers when
        /// they restart.
        /// </summary>
        public TutorialEnum currentTuto;
        public GameObject bombe, warningDeBombe;
        /// <summary>
        /// Latest instantiated clones of the bomb and warning prefabs. ClearMouchesList(true)
        /// destroys them when a tutorial restarts, and step 10 destroys the warning clone itself
        /// after each warning phase.
        /// </summary>
        private GameObject bombeClone, warningDeBombeClone;
        public DetecteurBombe detecteurDeBombe;
        /// <summary>
        /// Index of the last step, not a count. Steps run 0 through 11 and the buttons clamp to
        /// 0..11. The slider is reset with 11 as its size, while ProgressOnRoad(1) runs after steps
        /// 00 to 10, eleven times for a full run.
        /// </summary>
        const int NB_BASICS_STEPS = 11;
        /// <summary>
        /// Set true at the end of Start once listeners are attached; Update does not advance
        /// displayCounter before then.
        /// </summary>
        internal bool isInitialized;
        /// <summary>
        /// Static, so one object is shared by every instance of the class; Start, the message
        /// coroutines, Update and DeroulerLeTutorielBasics all lock on it.
        /// </summary>
        private static readonly System.Object syncLock = new System.Object();

        protected TutorialManager() { } // guarantee this will be always a singleton only - can't use the constructor!

        /// <summary>
        /// Hides the demonstration object before the first frame so it is not seen until a step
        /// turns it on.
        /// </summary>
        private void Awake()
        {
            fingerTouch.SetActive(false);
        }

        // Use this for initialization
        IEnumerator Start()
        {
            // Unity runs Start as a coroutine; it waits here, checking once per frame, until the
            // Deroulement instance reports it is initialized, because Update and every step read
            // that instance.
            yield return new WaitUntil(() => Singleton<Deroulement>.Instance.isInitialized);

            lock (syncLock)
            {
                // The list is created here, so a ClearMouchesList call made before Start reaches
                // this line finds null and skips the fly cleanup.
                mouches = new List<Mouche>();

                // The panel handler is a coroutine, so a lambda wraps it in StartCoroutine; the
                // step buttons take the plain methods directly.
                uiBtnTrainingMessagePanel.onClick.AddListener(() =>
                {
                    StartCoroutine(uiBtnTrainingMessagePanel_onClick());
                });
                uiBtnTrainingPreviousStep.onClick.AddListener(uiBtnTrainingPreviousStep_onClick);
                uiBtnTrainingNextStep.onClick.AddListener(uiBtnTrainingNextStep_onClick);
                // Set last, after the list and listeners exist, so Update and other code checking
                // the flag never see a half-wired manager.
                isInitialized = true;
            }
        }



        /// <summary>
        /// Destroys every spawned fly and empties the list; with the flag set, it also destroys the
        /// current bomb and warning clones. Unity's Destroy takes effect at the end of the frame,
        /// so the objects may linger until then, but the list is emptied at once. Steps call it
        /// without the flag between attempts; StartTutorial passes true.
        /// </summary>
        internal void ClearMouchesList(bool andDestroyBombsAndWarnings = false)
        {
            // The list is null before Start creates it; the count check just skips the loop on an
            // empty list.
            if (mouches != null && mouches.Count > 0)
            {
                for (int i = 0; i < mouches.Count; i++)
                {
                    Destroy(mouches[i].gameObject);
                }
                mouches.Clear();
            }

            if (andDestroyBombsAndWarnings)
            {
                if (warningDeBombeClone != null) { Destroy(warningDeBombeClone); }
                if (bombeClone != null) { Destroy(bombeClone); }
            }
        }

        /// <summary>
        /// Resets the frog in three stages: pull the tongue back, reinitialize the frog, then
        /// enable or disable the SnappingTongue component. Passing false stops Unity calling its
        /// Update, which is what steps use during messages and demos; steps pass true when the
        /// player's turn begins.
        /// </summary>
        private void InitFrog(bool setActive)
        {
            Singleton<SnappingTongue>.Instance.UnstretchLangue(true);
            Singleton<SnappingTongue>.Instance.ReinitFrog();
            Singleton<SnappingTongue>.Instance.enabled = setActive;
        }

        /// <summary>
        /// Only acts in tutorial mode. The pre-decrement changes currentStep before Clamp reads it,
        /// and the clamped value is stored back. From step 0, -1 clamps to 0, so the first step
        /// restarts.
        /// </summary>
        private void uiBtnTrainingPreviousStep_onClick()
        {
            if (Singleton<Deroulement>.Instance.tutorialMode)
            {
                currentStep = Mathf.Clamp(--currentStep, 0, NB_BASICS_STEPS);
                StartTutorial(currentTuto, currentStep);
            }
        }

        /// <summary>
        /// From step 11 the increment gives 12, which clamps back to 11, so the closing step
        /// replays. From step 4 it becomes 5, and StartTutorial runs steps 05 to 11.
        /// </summary>
        private void uiBtnTrainingNextStep_onClick()
        {
            if (Singleton<Deroulement>.Instance.tutorialMode)
            {
                currentStep = Mathf.Clamp(++currentStep, 0, NB_BASICS_STEPS);
                StartTutorial(currentTuto, currentStep);
            }
        }

        /// <summary>
        /// Restarts the tutorial from fromStep. Stopping all coroutines on this component and on
        /// SnappingTongue first ends the running step, its nested message coroutines and any demo
        /// tongue move, so none of them can touch the frog, flies or panel after the reset. The
        /// frog is then disabled, all flies and bomb clones are destroyed, and the slider is reset
        /// to show fromStep.
        /// </summary>
        internal void StartTutorial(TutorialEnum tuto, int fromStep = 0)
        {
            StopAllCoroutines();
            Singleton<SnappingTongue>.Instance.StopAllCoroutines();
            // Time.timeScale is set to the value Deroulement holds; scaled values such as
            // Time.deltaTime, and so displayCounter, follow it.
            Time.timeScale = Singleton<Deroulement>.Instance.currentTimeScale;
            InitFrog(false);
            ClearMouchesList(true);

            currentTuto = tuto;
            Singleton<UIManager>.Instance.ResetUiProgressionSlider(NB_BASICS_STEPS, fromStep);
            var btnRect = uiBtnTrainingMessagePanel.gameObject.GetComponent<RectTransform>();
            // Keeps the panel's x position and sets its anchored y to -30 each time a tutorial
            // starts.
            btnRect.anchoredPosition = new Vector2(btnRect.anchoredPosition.x, -30f);
            // The sequence runs as its own coroutine, so this method returns at once; the
            // StopAllCoroutines above is what ends it on the next restart.
            StartCoroutine(DeroulerLeTutorielBasics(fromStep));
        }

        /// <summary>
        /// Runs on each panel tap: it flags the press for the waiting message, then disables the
        /// button for one real-time second so extra taps in that second are ignored.
        /// WaitForSecondsRealtime ignores Time.timeScale. A message that starts within that second
        /// sets interactable itself, and this coroutine still sets it true when the second ends.
        /// </summary>
        IEnumerator uiBtnTrainingMessagePanel_onClick()
        {
            lock (syncLock)
            {
                var waitTime = new WaitForSecondsRealtime(1f);

                uiBtnTrainingMessagePanel.interactable = false;
                isMessagePressed = true;
                yield return waitTime;
                uiBtnTrainingMessagePanel.interactable = true;
            }
        }

        /// <summary>
        /// Accumulates displayCounter each frame. Time.deltaTime is scaled, so with timeScale 0.5
        /// one real second adds about 0.5 and a 4-second message lasts about 8 real seconds; with
        /// timeScale 0 it does not grow. While a menu is open it stops growing, so message and
        /// attempt timeouts do not run out behind the menu.
        /// </summary>
        void Update()
        {
            lock (syncLock)
            {
                if (Singleton<Deroulement>.Instance.tutorialMode && isInitialized && !Singleton<UIManager>.Instance.isMenuOpen)
                {
                    displayCounter += Time.deltaTime;
                }
            }
        }

        /// <summary>
        /// Shows one localized message and waits until the panel is tapped or displayCounter passes
        /// 4, then hides the panel. Both flags are reset before showing, so a stale tap or count
        /// from an earlier message cannot end this one at once. Callers usually yield on it, so the
        /// step's next line runs only after the panel hides.
        /// </summary>
        IEnumerator DisplayMessage(string localizedMessageKey)
        {
            lock (syncLock)
            {
                uiBtnTrainingMessagePanel.interactable = true;
                displayCounter = 0f;
                isMessagePressed = false;
                // The key is looked up through LocalizationManager; the text shown is whatever
                // GetLocalizedValue returns for it.
                uiTxtTrainingMessage.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue(localizedMessageKey);
                uiBtnTrainingMessagePanel.gameObject.SetActive(true);
                // WaitUntil tests once per frame; with nobody tapping at 60 fps and timeScale 1,
                // about 240 frames of 0.0167 s pass before the counter exceeds 4.
                yield return new WaitUntil(() => isMessagePressed || displayCounter > 4f);

                // Clearing the flag again means the tap that ended this message does not carry
                // into the step's next wait.
                uiBtnTrainingMessagePanel.gameObject.SetActive(false);
                isMessagePressed = false;
            }
        }

        /// <summary>
        /// Like DisplayMessage, but the timeout is 8 counted seconds. Steps yield on it for longer
        /// texts; the fly retry loops start it without yield, so it runs beside the attempt and
        /// hides itself later.
        /// </summary>
        IEnumerator DisplayMessageLonger(string localizedMessageKey)
        {
            lock (syncLock)
            {
                uiBtnTrainingMessagePanel.interactable = true;
                displayCounter = 0f;
                isMessagePressed = false;
                uiTxtTrainingMessage.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue(localizedMessageKey);
                uiBtnTrainingMessagePanel.gameObject.SetActive(true);
                yield return new WaitUntil(() => isMessagePressed || displayCounter > 8f);

                uiBtnTrainingMessagePanel.gameObject.SetActive(false);
                isMessagePressed = false;
            }
        }

        /// <summary>
        /// Shows a message that cannot be tapped away: the button is made non-interactable and the
        /// wait reads only displayCounter, so it stays about 8 counted seconds. Steps start it
        /// without yielding while the player attempts. Attempt loops reset displayCounter too, and
        /// a reset there extends this message's display. On exit it makes the button interactable
        /// again.
        /// </summary>
        IEnumerator DisplayMessageLongerAndKeepDisplayed(string localizedMessageKey)
        {
            lock (syncLock)
            {
                uiBtnTrainingMessagePanel.interactable = false;
                displayCounter = 0f;
                isMessagePressed = false;
                uiTxtTrainingMessage.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue(localizedMessageKey);
                uiBtnTrainingMessagePanel.gameObject.SetActive(true);
                yield return new WaitUntil(() => displayCounter > 8f);

                uiBtnTrainingMessagePanel.gameObject.SetActive(false);
                isMessagePressed = false;
                uiBtnTrainingMessagePanel.interactable = true;
            }
        }

        /// <summary>
        /// Not a coroutine: shows the message, makes the panel non-interactable and returns.
        /// Nothing here hides it, so it stays until another message call replaces its text or hides
        /// the panel.
        /// </summary>
        void DisplayMessageLongerAndKeepDisplayedALWAYS(string localizedMessageKey)
        {
            lock (syncLock)
            {
                uiBtnTrainingMessagePanel.interactable = false;
                displayCounter = 0f;
                isMessagePressed = false;
                uiTxtTrainingMessage.text = Singleton<LocalizationManager>.Instance.GetLocalizedValue(localizedMessageKey);
                uiBtnTrainingMessagePanel.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Step 00: three introductory messages, each shown after waiting for the game to be
        /// unpaused with no menu open. The frog is disabled throughout, so the player cannot act
        /// yet.
        /// </summary>
        IEnumerator TutorialBasicsStep00()
        {
            // Built once and reused; WaitUntil re-evaluates its predicate each time it is yielded,
            // so one instance serves every pause check in the step.
            var waituntilNonJeuEnPauseEtNonIsMenuOpen = new WaitUntil(() => !Singleton<Deroulement>.Instance.jeuEnPause && !Singleton<UIManager>.Instance.isMenuOpen);

            currentStep = 0;
            InitFrog(false);
            isMessagePressed = false;
            displayCounter = 0f;
            // The pause check comes before each message so no message is shown while the game is
            // paused or a menu is open.
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessage("TUTORIAL_001_INTRO_SEE_HOW_TO_PLAY"));

            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessageLonger("TUTORIAL_002_RULE_THEY_SHALL_NOT_PASS"));

            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessageLonger("TUTORIAL_003_SEE_THEN_DO"));
        }

        /// <summary>
        /// Step 01: demonstrates a tongue stretch, then repeats the player's turn until the tongue
        /// is seen stretched.
        /// </summary>
        IEnumerator TutorialBasicsStep01()
        {
            // Real-time waits, so they last 1 and 1.5 real seconds regardless of Time.timeScale.
            var wait1sec = new WaitForSecondsRealtime(1f);
            var wait15sec = new WaitForSecondsRealtime(1.5f);
            var waituntilNonJeuEnPauseEtNonIsMenuOpen = new WaitUntil(() => !Singleton<Deroulement>.Instance.jeuEnPause && !Singleton<UIManager>.Instance.isMenuOpen);

            currentStep = 1;
            InitFrog(false);
            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessageLonger("TUTORIAL_004_HOW_TO_STRETCH_TONGUE"));

            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessageLonger("TUTORIAL_005_LOOK_WHEN_I_PUT_MY_FINGER"));


            // Demonstration: the finger object appears and the tongue is stretched by code toward
            // Vector2.zero. Disabling the component right after means Unity does not call its
            // Update while the demo holds for 1.5 real seconds.
            fingerTouch.SetActive(true);
            Singleton<SnappingTongue>.Instance.StretchLangue(Vector2.zero);
            Singleton<SnappingTongue>.Instance.enabled = false;

            yield return wait15sec;

            // Pulls the tongue back and hides the finger object; the component stays disabled
            // until InitFrog(true) below.
            Singleton<SnappingTongue>.Instance.UnstretchLangue(true);
            Singleton<SnappingTongue>.Instance.enabled = false;
            fingerTouch.SetActive(false);

            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            // Started without yield, so the non-tappable message stays up while the player tries;
            // InitFrog(true) hands the frog to the player right after.
            StartCoroutine(DisplayMessageLongerAndKeepDisplayed("TUTORIAL_006_YOUR_TURN_STRETCH_TONGUE"));
            InitFrog(true);
            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            // The first attempt ends as soon as isStretched is true or after more than 5 counted
            // seconds.
            yield return new WaitUntil(() => Singleton<SnappingTongue>.Instance.isStretched || displayCounter > 5f);

            // Retries only when the attempt timed out without a stretch. Each retry waits out
            // pause and menu, shows the try-again message, resets the frog and timer, and waits
            // again up to 5 s. There is no limit on attempts.
            while (!Singleton<SnappingTongue>.Instance.isStretched)
            {
                yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
                yield return new WaitUntil(() => !Singleton<UIManager>.Instance.isMenuOpen);

                StartCoroutine(DisplayMessageLongerAndKeepDisplayed("TUTORIAL_006BIS_TRY_AGAIN_YOUR_TURN_STRETCH_TONGUE"));
                isMessagePressed = false;
                displayCounter = 0f;
                InitFrog(true);
                yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
                yield return new WaitUntil(() => Singleton<SnappingTongue>.Instance.isStretched || displayCounter > 5f);
            }
            // One real second passes before the sequence moves on.
            yield return wait1sec;
        }

        /// <summary>
        /// Step 02: shows the tongue following a scripted move, then requires the tongue to be held
        /// stretched for 1.5 counted seconds in total.
        /// </summary>
        IEnumerator TutorialBasicsStep02()
        {
            var waituntilNonJeuEnPauseEtNonIsMenuOpen = new WaitUntil(() => !Singleton<Deroulement>.Instance.jeuEnPause && !Singleton<UIManager>.Instance.isMenuOpen);

            currentStep = 2;
            InitFrog(false);
            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessageLonger("TUTORIAL_007_THE_TONGUE_FOLLOWS"));
            fingerTouch.SetActive(true);

            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            // StartCoroutine by name runs MakeASmoothMove on the SnappingTongue component;
            // yielding the returned Coroutine makes this step wait until that move finishes.
            yield return Singleton<SnappingTongue>.Instance.StartCoroutine("MakeASmoothMove");

            fingerTouch.SetActive(false);
            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            StartCoroutine(DisplayMessageLongerAndKeepDisplayed("TUTORIAL_008_YOUR_TURN_KEEP_TOUCHING_THE_TONGUE_FOLLOWS"));
            InitFrog(true);
            isMessagePressed = false;
            displayCounter = 0f;
            // Sum of the frame times during which the tongue was stretched. It is not reset when
            // the tongue is released, so 1.5 s may come from several shorter holds within one
            // attempt.
            float stretchCounter = 0f;
            // An attempt ends on 1.5 s of stretch or when displayCounter reaches 10. Each pass
            // waits about one frame's worth of real time and adds that frame's Time.deltaTime only
            // if the tongue is stretched and no menu is open. At 60 fps and timeScale 1, about 90
            // stretched frames (90 × 0.0167) reach 1.5.
            while (stretchCounter < 1.5f && displayCounter < 10f)
            {
                yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
                yield return new WaitForSecondsRealtime(Time.deltaTime);
                if (Singleton<SnappingTongue>.Instance.isStretched && !Singleton<UIManager>.Instance.isMenuOpen)
                {
                    stretchCounter += Time.deltaTime;
                }
            }

            // Runs only if the first attempt timed out short of 1.5 s; each retry shows the
            // try-again message and restarts both counters from 0.
            while (stretchCounter < 1.5f)
            {
                yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
                yield return new WaitUntil(() => !Singleton<UIManager>.Instance.isMenuOpen);

                StartCoroutine(DisplayMessageLongerAndKeepDisplayed("TUTORIAL_008BIS_TRY_AGAIN_KEEP_TOUCHING"));
                stretchCounter = 0f;
                displayCounter = 0f;
                while (stretchCounter < 1.5f && displayCounter < 10f)
                {
                    InitFrog(true);
                    yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
                    yield return new WaitForSecondsRealtime(Time.deltaTime);
                    if (Singleton<SnappingTongue>.Instance.isStretched && !Singleton<UIManager>.Instance.isMenuOpen)
                    {
                        stretchCounter += Time.deltaTime;
                    }
                }
            }
        }

        /// <summary>
        /// Step 03: the player must stretch the tongue and then release it within one attempt
        /// window.
        /// </summary>
        IEnumerator TutorialBasicsStep03()
        {
            var waituntilNonJeuEnPauseEtNonIsMenuOpen = new WaitUntil(() => !Singleton<Deroulement>.Instance.jeuEnPause && !Singleton<UIManager>.Instance.isMenuOpen);

            currentStep = 3;
            InitFrog(false);
            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            StartCoroutine(DisplayMessageLongerAndKeepDisplayed("TUTORIAL_009_RELEASE"));
            InitFrog(true);
            // Both flags must be true to pass; hasUnstretched is set only after hasStretched, so a
            // release with no stretch before it does not count.
            bool hasStretched = false;
            bool hasUnstretched = false;
            displayCounter = 0f;
            // Each pass waits for a stretch, then for a release, and each wait also ends once
            // displayCounter exceeds 5. The counter is not reset between them, so past 5 s both
            // waits end right away and the loop keeps cycling until the counter reaches 10.
            // Example: a stretch at 2 s and a release at 3 s set both flags and end the attempt.
            while (!(hasStretched && hasUnstretched) && displayCounter < 10f)
            {
                yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
                yield return new WaitUntil(() => Singleton<SnappingTongue>.Instance.isStretched || displayCounter > 5f);
                if (Singleton<SnappingTongue>.Instance.isStretched)
                {
                    hasStretched = true;
                }
                yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
                yield return new WaitUntil(() => !Singleton<SnappingTongue>.Instance.isStretched || displayCounter > 5f);
                if (hasStretched && !Singleton<SnappingTongue>.Instance.isStretched)
                {
                    hasUnstretched = true;
                }
            }

            // Retries until a stretch and release are seen; each retry clears both flags and the
            // timer and shows the try-again text.
            while (!(hasStretched && hasUnstretched))
            {
                yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
                yield return new WaitUntil(() => !Singleton<UIManager>.Instance.isMenuOpen);

                StartCoroutine(DisplayMessageLongerAndKeepDisplayed("TUTORIAL_009BIS_RELEASE"));
                hasStretched = false;
                hasUnstretched = false;
                displayCounter = 0f;
                while (!(hasStretched && hasUnstretched) && displayCounter < 10f)
                {
                    InitFrog(true);
                    yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
                    yield return new WaitUntil(() => Singleton<SnappingTongue>.Instance.isStretched || displayCounter > 5f);
                    if (Singleton<SnappingTongue>.Instance.isStretched)
                    {
                        hasStretched = true;
                    }
                    yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
                    yield return new WaitUntil(() => !Singleton<SnappingTongue>.Instance.isStretched || displayCounter > 5f);
                    if (hasStretched && !Singleton<SnappingTongue>.Instance.isStretched)
                    {
                        hasUnstretched = true;
                    }
                }

            }

            // Leaves both shared fields reset for the step that runs next.
            isMessagePressed = false;
            displayCounter = 0f;
        }

        /// <summary>
        /// Step 04: one fly is caught in a demonstration, then the player must catch one; each
        /// failed attempt spawns a fresh fly.
        /// </summary>
        IEnumerator TutorialBasicsStep04()
        {
            var wait1sec = new WaitForSecondsRealtime(1f);
            var wait05sec = new WaitForSecondsRealtime(0.5f);
            var waituntilNonJeuEnPauseEtNonIsMenuOpen = new WaitUntil(() => !Singleton<Deroulement>.Instance.jeuEnPause && !Singleton<UIManager>.Instance.isMenuOpen);

            currentStep = 4;
            InitFrog(false);
            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessageLonger("TUTORIAL_010_A_FLY_I_SHOW_YOU"));

            // GetMouches is asked for one fly; SceneManager sets its speed and placement before it
            // is activated. The demo below reads mouches[0], so the list must hold at least one
            // fly.
            mouches = Singleton<SpriteFactory>.Instance.GetMouches(MouchesEnum.Mouche_001, 1, false);
            Singleton<SceneManager>.Instance.RegleVitesseMouches(mouches, true);
            Singleton<SceneManager>.Instance.PlaceMouches(mouches, false);
            mouches.ForEach(x =>
            {
                x.gameObject.SetActive(true);
                x.isActivated = true;
            });
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return wait1sec;

            fingerTouch.SetActive(true);
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            // Runs the Snap coroutine by name on SnappingTongue with the fly's position and waits
            // for it to finish.
            yield return Singleton<SnappingTongue>.Instance.StartCoroutine("Snap", mouches[0].transform.position);

            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            // Then waits for the fly to be eaten or lost. List.TrueForAll returns true on an empty
            // list, so an empty list ends this wait at once.
            yield return new WaitUntil(() => mouches.TrueForAll(mouche => mouche.isEaten || mouche.isLost));

            fingerTouch.SetActive(false);
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return wait05sec;

            // Removes the demo fly before the player's fly is spawned, so only one fly is on
            // screen.
            ClearMouchesList();
            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessageLonger("TUTORIAL_011_A_FLY_YOUR_TURN_CATCH_IT"));
            mouches = Singleton<SpriteFactory>.Instance.GetMouches(MouchesEnum.Mouche_001, 1, false);
            Singleton<SceneManager>.Instance.RegleVitesseMouches(mouches, true);
            Singleton<SceneManager>.Instance.PlaceMouches(mouches, false);
            mouches.ForEach(x =>
            {
                x.gameObject.SetActive(true);
                x.isActivated = true;
            });
            InitFrog(true);

            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            // The player's attempt ends when every fly is eaten or lost, or after 10 counted
            // seconds.
            yield return new WaitUntil(() => mouches.TrueForAll(mouche => mouche.isEaten || mouche.isLost) || displayCounter > 10f);

            // Only an eaten fly passes. A lost fly or a timeout destroys the list, spawns a new
            // fly and retries. The retry message is started without yield, so the fly is live
            // while it shows.
            while (!mouches.TrueForAll(mouche => mouche.isEaten))
            {
                ClearMouchesList();
                mouches = Singleton<SpriteFactory>.Instance.GetMouches(MouchesEnum.Mouche_001, 1, false);
                Singleton<SceneManager>.Instance.RegleVitesseMouches(mouches, true);
                Singleton<SceneManager>.Instance.PlaceMouches(mouches, false);

                mouches.ForEach(x =>
                {
                    x.gameObject.SetActive(true);
                    x.isActivated = true;
                });
                isMessagePressed = false;
                displayCounter = 0f;
                yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
                StartCoroutine(DisplayMessageLonger("TUTORIAL_011BIS_TRY_AGAIN_TAP_THE_FLY"));
                InitFrog(true);

                yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
                yield return new WaitUntil(() => mouches.TrueForAll(mouche => mouche.isEaten || mouche.isLost) || displayCounter > 10f);
            }

            // Clears the caught fly and disables the frog before the closing message.
            ClearMouchesList();
            InitFrog(false);
            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessageLonger("TUTORIAL_012_YOU_KNOW_HOW_TO_CATCH_LITTLE_ONES"));
        }

        /// <summary>
        /// Step 05: demonstration only. One Mouche_005 fly is caught by the scripted SnapATougher
        /// move, then removed; the player has no turn here.
        /// </summary>
        IEnumerator TutorialBasicsStep05()
        {
            var wait1sec = new WaitForSecondsRealtime(1f);
            var wait05sec = new WaitForSecondsRealtime(0.5f);
            var waituntilNonJeuEnPauseEtNonIsMenuOpen = new WaitUntil(() => !Singleton<Deroulement>.Instance.jeuEnPause && !Singleton<UIManager>.Instance.isMenuOpen);

            currentStep = 5;
            InitFrog(false);
            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessageLonger("TUTORIAL_013_WARNING_ANOTHER_ONE"));

            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessageLonger("TUTORIAL_014_THIS_ONES_TOUGHER"));

            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessageLonger("TUTORIAL_015_FIRST_WAY_TOUCH_LONGER"));

            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessageLonger("TUTORIAL_015BIS_FIRST_WAY_WATCH"));
            mouches = Singleton<SpriteFactory>.Instance.GetMouches(MouchesEnum.Mouche_005, 1, false);
            Singleton<SceneManager>.Instance.RegleVitesseMouches(mouches, true);
            Singleton<SceneManager>.Instance.PlaceMouches(mouches, false);
            mouches.ForEach(x =>
            {
                x.gameObject.SetActive(true);
                x.isActivated = true;
            });

            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return wait1sec;
            // ReinitFrog is called directly, without re-enabling the component, before the
            // scripted move.
            Singleton<SnappingTongue>.Instance.ReinitFrog();
            fingerTouch.SetActive(true);
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            // SnapATougher gets the fly's GameObject, not a position as Snap does.
            yield return Singleton<SnappingTongue>.Instance.StartCoroutine("SnapATougher", mouches[0].gameObject);

            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return new WaitUntil(() => mouches.TrueForAll(mouche => mouche.isEaten || mouche.isLost));

            fingerTouch.SetActive(false);
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return wait05sec;

            ClearMouchesList();
        }

        /// <summary>
        /// Step 06: demonstration only. One Mouche_003 fly is snapped at three times, with the
        /// finger object hidden for 0.5 s between snaps.
        /// </summary>
        IEnumerator TutorialBasicsStep06()
        {
            var wait1sec = new WaitForSecondsRealtime(1f);
            var wait05sec = new WaitForSecondsRealtime(0.5f);
            var waituntilNonJeuEnPauseEtNonIsMenuOpen = new WaitUntil(() => !Singleton<Deroulement>.Instance.jeuEnPause && !Singleton<UIManager>.Instance.isMenuOpen);

            currentStep = 6;
            InitFrog(false);
            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessageLonger("TUTORIAL_016_SECOND_WAY_TAP_MORE_TIMES"));

            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessageLonger("TUTORIAL_016BIS_SECOND_WAY_WATCH"));
            isMessagePressed = false;
            displayCounter = 0f;
            mouches = Singleton<SpriteFactory>.Instance.GetMouches(MouchesEnum.Mouche_003, 1, false);
            Singleton<SceneManager>.Instance.RegleVitesseMouches(mouches, true);
            Singleton<SceneManager>.Instance.PlaceMouches(mouches, false);
            mouches.ForEach(x =>
            {
                x.gameObject.SetActive(true);
                x.isActivated = true;
            });
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return wait1sec;
            Singleton<SnappingTongue>.Instance.ReinitFrog();
            fingerTouch.SetActive(true);
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            // Each Snap reads mouches[0].transform.position when it is called, so each snap aims
            // where the fly is at that moment.
            yield return Singleton<SnappingTongue>.Instance.StartCoroutine("Snap", mouches[0].transform.position);

            fingerTouch.SetActive(false);
            yield return wait05sec;
            fingerTouch.SetActive(true);
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return Singleton<SnappingTongue>.Instance.StartCoroutine("Snap", mouches[0].transform.position);

            fingerTouch.SetActive(false);
            yield return wait05sec;
            fingerTouch.SetActive(true);
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return Singleton<SnappingTongue>.Instance.StartCoroutine("Snap", mouches[0].transform.position);

            fingerTouch.SetActive(false);
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            // Waits until the fly is eaten or lost; this step does not require it to be eaten.
            yield return new WaitUntil(() => mouches.TrueForAll(mouche => mouche.isEaten || mouche.isLost));

            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return wait05sec;

            ClearMouchesList();
        }

        /// <summary>
        /// Step 07: demonstration only, with one Mouche_006 fly and the SnapATougherBySwiping move,
        /// which also receives the fly's GameObject.
        /// </summary>
        IEnumerator TutorialBasicsStep07()
        {
            var wait1sec = new WaitForSecondsRealtime(1f);
            var wait05sec = new WaitForSecondsRealtime(0.5f);
            var waituntilNonJeuEnPauseEtNonIsMenuOpen = new WaitUntil(() => !Singleton<Deroulement>.Instance.jeuEnPause && !Singleton<UIManager>.Instance.isMenuOpen);

            currentStep = 7;
            InitFrog(false);
            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessageLonger("TUTORIAL_017_THIRD_WAY_IN_AND_OUT"));

            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessageLonger("TUTORIAL_017BIS_THIRD_WAY_WATCH"));
            isMessagePressed = false;
            displayCounter = 0f;
            mouches = Singleton<SpriteFactory>.Instance.GetMouches(MouchesEnum.Mouche_006, 1, false);
            Singleton<SceneManager>.Instance.RegleVitesseMouches(mouches, true);
            Singleton<SceneManager>.Instance.PlaceMouches(mouches, false);
            mouches.ForEach(x =>
            {
                x.gameObject.SetActive(true);
                x.isActivated = true;
            });
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return wait1sec;
            Singleton<SnappingTongue>.Instance.ReinitFrog();
            fingerTouch.SetActive(true);
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return Singleton<SnappingTongue>.Instance.StartCoroutine("SnapATougherBySwiping", mouches[0].gameObject);

            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return new WaitUntil(() => mouches.TrueForAll(mouche => mouche.isEaten || mouche.isLost));

            fingerTouch.SetActive(false);
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return wait05sec;

            ClearMouchesList();
        }

        /// <summary>
        /// Step 08: the player's turn on a Mouche_005 fly, with a 20-second counted window per
        /// attempt, repeated until the fly is eaten.
        /// </summary>
        IEnumerator TutorialBasicsStep08()
        {
            var waituntilNonJeuEnPauseEtNonIsMenuOpen = new WaitUntil(() => !Singleton<Deroulement>.Instance.jeuEnPause && !Singleton<UIManager>.Instance.isMenuOpen);

            currentStep = 8;
            InitFrog(false);
            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessageLonger("TUTORIAL_018_YOUR_TURN_FOR_A_TOUGHER"));
            mouches = Singleton<SpriteFactory>.Instance.GetMouches(MouchesEnum.Mouche_005, 1, false);
            Singleton<SceneManager>.Instance.RegleVitesseMouches(mouches, true);
            Singleton<SceneManager>.Instance.PlaceMouches(mouches, false);
            mouches.ForEach(x =>
            {
                x.gameObject.SetActive(true);
                x.isActivated = true;
            });
            InitFrog(true);

            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return new WaitUntil(() => mouches.TrueForAll(mouche => mouche.isEaten || mouche.isLost) || displayCounter > 20f);

            while (!mouches.TrueForAll(mouche => mouche.isEaten))
            {
                ClearMouchesList();
                mouches = Singleton<SpriteFactory>.Instance.GetMouches(MouchesEnum.Mouche_005, 1, false);
                Singleton<SceneManager>.Instance.RegleVitesseMouches(mouches, true);
                Singleton<SceneManager>.Instance.PlaceMouches(mouches, false);

                mouches.ForEach(x =>
                {
                    x.gameObject.SetActive(true);
                    x.isActivated = true;
                });
                isMessagePressed = false;
                displayCounter = 0f;
                yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
                StartCoroutine(DisplayMessageLonger("TUTORIAL_018BIS_TRY_AGAIN_FOR_A_TOUGHER"));
                InitFrog(true);

                yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
                yield return new WaitUntil(() => mouches.TrueForAll(mouche => mouche.isEaten || mouche.isLost) || displayCounter > 20f);
            }
            ClearMouchesList();
        }

        /// <summary>
        /// Step 09: three messages, then the player's turn on a Mouche_004 fly. Five Mouche_001
        /// flies are then released one real second apart, and the step waits for
        /// SnappingTongue.malade to clear before two closing messages.
        /// </summary>
        IEnumerator TutorialBasicsStep09()
        {
            var wait1sec = new WaitForSecondsRealtime(1f);
            var waituntilNonJeuEnPauseEtNonIsMenuOpen = new WaitUntil(() => !Singleton<Deroulement>.Instance.jeuEnPause && !Singleton<UIManager>.Instance.isMenuOpen);

            currentStep = 9;
            InitFrog(false);
            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessageLonger("TUTORIAL_019_TOXIC_ONE"));

            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessageLonger("TUTORIAL_019BIS_TOXIC_ONE_LET_IT_PASS"));

            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessageLonger("TUTORIAL_020_TOXIC_ONE_YOUR_TURN"));
            isMessagePressed = false;
            displayCounter = 0f;
            mouches = Singleton<SpriteFactory>.Instance.GetMouches(MouchesEnum.Mouche_004, 1, false);
            Singleton<SceneManager>.Instance.RegleVitesseMouches(mouches, true);
            Singleton<SceneManager>.Instance.PlaceMouches(mouches, false);
            mouches.ForEach(x =>
            {
                x.gameObject.SetActive(true);
                x.isActivated = true;
            });
            InitFrog(true);

            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return new WaitUntil(() => mouches.TrueForAll(mouche => mouche.isEaten || mouche.isLost) || displayCounter > 20f);

            // As in steps 04 and 08, the loop ends only when every fly in the list has isEaten
            // set; a lost fly or a 20-second timeout respawns it.
            while (!mouches.TrueForAll(mouche => mouche.isEaten))
            {
                ClearMouchesList();
                mouches = Singleton<SpriteFactory>.Instance.GetMouches(MouchesEnum.Mouche_004, 1, false);
                Singleton<SceneManager>.Instance.RegleVitesseMouches(mouches, true);
                Singleton<SceneManager>.Instance.PlaceMouches(mouches, false);

                mouches.ForEach(x =>
                {
                    x.gameObject.SetActive(true);
                    x.isActivated = true;
                });
                isMessagePressed = false;
                displayCounter = 0f;
                StartCoroutine(DisplayMessageLonger("TUTORIAL_020BIS_TRY_AGAIN_TOXIC_ONE"));
                InitFrog(true);

                yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
                yield return new WaitUntil(() => mouches.TrueForAll(mouche => mouche.isEaten || mouche.isLost) || displayCounter > 20f);
            }

            ClearMouchesList();

            // Five flies are fetched at once; RegleVitesseMouches gets different arguments here
            // than elsewhere in the tutorial.
            mouches = Singleton<SpriteFactory>.Instance.GetMouches(MouchesEnum.Mouche_001, 5, false);
            Singleton<SceneManager>.Instance.RegleVitesseMouches(mouches, false, false, true);
            Singleton<SceneManager>.Instance.PlaceMouches(mouches, false);

            // Activates one fly per pass, with a pause check and one real second between
            // activations. For example, the fifth fly goes live about 4 s after the first.
            for (int i = 0; i < mouches.Count; i++)
            {
                mouches[i].gameObject.SetActive(true);
                mouches[i].isActivated = true;
                yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
                yield return wait1sec;
            }

            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            // WaitWhile blocks as long as malade is true; if it is already false, this continues
            // at once. The five flies are not cleared by this step; StartTutorial's
            // ClearMouchesList(true) removes them on a restart.
            yield return new WaitWhile(() => Singleton<SnappingTongue>.Instance.malade);

            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessageLonger("TUTORIAL_021_TOXIC_ONE_EFFECT"));

            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessageLonger("TUTORIAL_022_GOOD_ONE_LAST_STEP"));
        }

        /// <summary>
        /// Step 10: bombs. A warning clone is shown and removed, and a jump is demonstrated twice,
        /// once against a warning and once against a bomb. The player's jump is then retried while
        /// Deroulement.hasBeenBombed is true.
        /// </summary>
        IEnumerator TutorialBasicsStep10()
        {
            var wait2sec = new WaitForSecondsRealtime(2f);
            var wait02sec = new WaitForSecondsRealtime(.2f);
            var waituntilNonJeuEnPauseEtNonIsMenuOpen = new WaitUntil(() => !Singleton<Deroulement>.Instance.jeuEnPause && !Singleton<UIManager>.Instance.isMenuOpen);

            currentStep = 10;
            InitFrog(false);
            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessage("TUTORIAL_023_BOMBS"));

            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessage("TUTORIAL_023BIS_BOMBS"));

            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            // Each warning is a new clone at the world origin, stored in warningDeBombeClone so it
            // can be destroyed later; a sound and a speech-bubble line go with it.
            warningDeBombeClone = Instantiate(warningDeBombe);
            warningDeBombeClone.transform.position = Vector3.zero;
            warningDeBombeClone.SetActive(true);
            detecteurDeBombe.PlaySoundApproaching();

            // SaySomething is started by name on the BulleBDManager component with a text key; the
            // tutorial does not wait for it.
            Singleton<BulleBDManager>.Instance.StartCoroutine("SaySomething", "BULLE_BD_BOMB_APPROACHING");

            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessageLonger("TUTORIAL_024_BOMB_WARNING"));
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            // Unity objects compare equal to null once destroyed, so this check also skips a clone
            // that was already destroyed.
            if (warningDeBombeClone != null) { Destroy(warningDeBombeClone); }

            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessage("TUTORIAL_025_AVOID_BOMB_BY_JUMPING"));
            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessageLonger("TUTORIAL_026_DOUBLE_TAP_TO_JUMP"));

            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessage("TUTORIAL_027_I_SHOW_YOU_HOW_TO_JUMP"));

            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            // Two 0.2-second flashes of the finger object, each followed by 0.2 s hidden. Then
            // isJumping is set and DetecteurBombe's Jump coroutine is started by name without
            // waiting.
            fingerTouch.SetActive(true);
            yield return wait02sec;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            fingerTouch.SetActive(false);
            yield return wait02sec;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            fingerTouch.SetActive(true);
            yield return wait02sec;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            fingerTouch.SetActive(false);
            detecteurDeBombe.isJumping = true;
            detecteurDeBombe.StartCoroutine("Jump");

            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return wait2sec;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            warningDeBombeClone = Instantiate(warningDeBombe);
            warningDeBombeClone.transform.position = Vector3.zero;
            warningDeBombeClone.SetActive(true);
            detecteurDeBombe.PlaySoundApproaching();

            Singleton<BulleBDManager>.Instance.StartCoroutine("SaySomething", "BULLE_BD_BOMB_APPROACHING");

            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return wait2sec;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            if (warningDeBombeClone != null) { Destroy(warningDeBombeClone); }

            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            // The bomb clone keeps the prefab's position, unlike the warning clones, which are
            // moved to the origin.
            bombeClone = Instantiate(bombe);
            bombeClone.SetActive(true);
            detecteurDeBombe.PlaySoundIncoming();

            Singleton<BulleBDManager>.Instance.StartCoroutine("SaySomething", "BULLE_BD_BOMB_INCOMING");

            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            fingerTouch.SetActive(true);
            yield return wait02sec;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            fingerTouch.SetActive(false);
            yield return wait02sec;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            fingerTouch.SetActive(true);
            yield return wait02sec;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            fingerTouch.SetActive(false);
            detecteurDeBombe.isJumping = true;
            detecteurDeBombe.StartCoroutine("Jump");

            yield return wait2sec;

            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            warningDeBombeClone = Instantiate(warningDeBombe);
            warningDeBombeClone.transform.position = Vector3.zero;
            warningDeBombeClone.SetActive(true);
            detecteurDeBombe.PlaySoundApproaching();

            Singleton<BulleBDManager>.Instance.StartCoroutine("SaySomething", "BULLE_BD_BOMB_APPROACHING");

            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessageLonger("TUTORIAL_028_YOUR_TURN_TO_JUMP"));
            // Cleared after the your-turn message, so only a hit during the coming bomb sets it;
            // the flag is read after the bomb plus 2 real seconds.
            Singleton<Deroulement>.Instance.hasBeenBombed = false;

            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            if (warningDeBombeClone != null) { Destroy(warningDeBombeClone); }

            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            bombeClone = Instantiate(bombe);
            bombeClone.SetActive(true);
            detecteurDeBombe.PlaySoundIncoming();

            Singleton<BulleBDManager>.Instance.StartCoroutine("SaySomething", "BULLE_BD_BOMB_INCOMING");

            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return wait2sec;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            // Repeats the warning, try-again message and bomb while the flag is true. The flag is
            // cleared at the top of each pass, so each pass judges only the new bomb. Each bomb
            // clone is stored in bombeClone, replacing the reference to the previous one.
            while (Singleton<Deroulement>.Instance.hasBeenBombed)
            {
                Singleton<Deroulement>.Instance.hasBeenBombed = false;
                warningDeBombeClone = Instantiate(warningDeBombe);
                warningDeBombeClone.transform.position = Vector3.zero;
                warningDeBombeClone.SetActive(true);
                detecteurDeBombe.PlaySoundApproaching();

                Singleton<BulleBDManager>.Instance.StartCoroutine("SaySomething", "BULLE_BD_BOMB_APPROACHING");

                isMessagePressed = false;
                displayCounter = 0f;
                yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
                yield return StartCoroutine(DisplayMessageLonger("TUTORIAL_028BIS_TRY_AGAIN_JUMP"));

                yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
                if (warningDeBombeClone != null) { Destroy(warningDeBombeClone); }

                yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
                bombeClone = Instantiate(bombe);
                bombeClone.SetActive(true);
                detecteurDeBombe.PlaySoundIncoming();

                Singleton<BulleBDManager>.Instance.StartCoroutine("SaySomething", "BULLE_BD_BOMB_INCOMING");

                yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
                yield return wait2sec;

                yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            }

            // Reached once a bomb passes without the flag being set.
            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessage("TUTORIAL_029_NICE_DODGE"));

        }

        /// <summary>
        /// Step 11: two closing messages, then a final message that stays shown with the panel not
        /// tappable. The frog remains disabled: step 10 and StartTutorial both disable it and
        /// nothing here enables it.
        /// </summary>
        IEnumerator TutorialBasicsStep11()
        {
            var waituntilNonJeuEnPauseEtNonIsMenuOpen = new WaitUntil(() => !Singleton<Deroulement>.Instance.jeuEnPause && !Singleton<UIManager>.Instance.isMenuOpen);

            // Set to NB_BASICS_STEPS, so Next from here stays at 11 and Previous goes to 10.
            currentStep = NB_BASICS_STEPS;
            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessageLonger("TUTORIAL_END"));

            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            yield return StartCoroutine(DisplayMessageLonger("TUTORIAL_DO_NOT_HESITATE_TO_TRAIN"));

            isMessagePressed = false;
            displayCounter = 0f;
            yield return waituntilNonJeuEnPauseEtNonIsMenuOpen;
            // Not yielded; the coroutine ends here and the message stays up.
            DisplayMessageLongerAndKeepDisplayedALWAYS("TUTORIAL_QUIT_OR_REDO");
        }


        /// <summary>
        /// Runs every step from fromStep onward in order, waiting on each before the next, with
        /// ProgressOnRoad(1) after each of steps 00 to 10. Example: fromStep 9 runs steps 09, 10
        /// and 11 and advances the slider twice. A fromStep above 11 runs nothing. A negative one
        /// skips step 00, whose test is equality, but runs 01 to 11.
        /// </summary>
        IEnumerator DeroulerLeTutorielBasics(int fromStep = 0)
        {
            lock (syncLock)
            {
                // Only a full start resets the slider to 0 here; for other starts, StartTutorial
                // has already reset it to fromStep.
                if (fromStep == 0)
                {
                    Singleton<UIManager>.Instance.ResetUiProgressionSlider(NB_BASICS_STEPS, 0);
                    yield return StartCoroutine(TutorialBasicsStep00());
                    Singleton<UIManager>.Instance.ProgressOnRoad(1);
                }
                if (fromStep <= 1)
                {
                    yield return StartCoroutine(TutorialBasicsStep01());
                    Singleton<UIManager>.Instance.ProgressOnRoad(1);
                }
                if (fromStep <= 2)
                {
                    yield return StartCoroutine(TutorialBasicsStep02());
                    Singleton<UIManager>.Instance.ProgressOnRoad(1);
                }
                if (fromStep <= 3)
                {
                    yield return StartCoroutine(TutorialBasicsStep03());
                    Singleton<UIManager>.Instance.ProgressOnRoad(1);
                }
                if (fromStep <= 4)
                {
                    yield return StartCoroutine(TutorialBasicsStep04());
                    Singleton<UIManager>.Instance.ProgressOnRoad(1);
                }
                if (fromStep <= 5)
                {
                    yield return StartCoroutine(TutorialBasicsStep05());
                    Singleton<UIManager>.Instance.ProgressOnRoad(1);
                }
                if (fromStep <= 6)
                {
                    yield return StartCoroutine(TutorialBasicsStep06());
                    Singleton<UIManager>.Instance.ProgressOnRoad(1);
                }

                if (fromStep <= 7)
                {
                    yield return StartCoroutine(TutorialBasicsStep07());
                    Singleton<UIManager>.Instance.ProgressOnRoad(1);
                }

                if (fromStep <= 8)
                {
                    yield return StartCoroutine(TutorialBasicsStep08());
                    Singleton<UIManager>.Instance.ProgressOnRoad(1);
                }

                if (fromStep <= 9)
                {
                    yield return StartCoroutine(TutorialBasicsStep09());
                    Singleton<UIManager>.Instance.ProgressOnRoad(1);
                }
                if (fromStep <= 10)
                {
                    yield return StartCoroutine(TutorialBasicsStep10());
                    Singleton<UIManager>.Instance.ProgressOnRoad(1);
                }
                // True for every fromStep up to 11; step 11 is not followed by ProgressOnRoad.
                if (fromStep <= NB_BASICS_STEPS)
                {
                    yield return StartCoroutine(TutorialBasicsStep11());
                }
            }
        }
    }
}
