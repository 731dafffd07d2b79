/*
 * Drives one slider that shows overall startup progress. Start adds up each startup component's
 * declared number of loading events, plus six of its own, into maxValue, and each component then
 * calls ProgressOnLoad once per finished step.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    public class LoadingScreen : Singleton<LoadingScreen>
    {
        public Slider loadingSlider;
        /// <summary>
        /// Components that report progress, such as LevelSelector and LocalizationManager, wait for
        /// this flag before calling ProgressOnLoad.
        /// </summary>
        internal bool isInitialized = false;

        #region Singleton constructor
        protected LoadingScreen() { }
        #endregion

        void Start()
        {
            // maxValue is reset to 0 first so the sum below starts from zero.
            this.loadingSlider.minValue = 0;
            this.loadingSlider.maxValue = 0;
            // Each GetInitialLoadingEventsNumber returns a fixed number, e.g. 16 for LevelSelector
            // and 3 for LocalizationManager.
            this.loadingSlider.maxValue += Singleton<AssetsLoadingHelper>.Instance.GetInitialLoadingEventsNumber();
            this.loadingSlider.maxValue += Singleton<SpriteFactory>.Instance.GetInitialLoadingEventsNumber();
            this.loadingSlider.maxValue += Singleton<LocalizationManager>.Instance.GetInitialLoadingEventsNumber();
            this.loadingSlider.maxValue += Singleton<StuffManager>.Instance.GetInitialLoadingEventsNumber();
            this.loadingSlider.maxValue += Singleton<LevelSelector>.Instance.GetInitialLoadingEventsNumber();
            this.loadingSlider.maxValue += Singleton<UIManager>.Instance.GetInitialLoadingEventsNumber();
            this.loadingSlider.maxValue += Singleton<Deroulement>.Instance.GetInitialLoadingEventsNumber();
            this.loadingSlider.maxValue += 6; // loadscreen end of init
            isInitialized = true;
        }

        /// <summary>
        /// Adds to the slider value; Unity's Slider clamps to maxValue, so steps beyond the
        /// declared total have no visible effect.
        /// </summary>
        internal void ProgressOnLoad(int progressValue = 1)
        {
            this.loadingSlider.value += progressValue;
        }
    }
}
