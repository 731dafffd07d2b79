/*
 * Singleton that builds the list of enemy sprites for a level. Start waits until the asset loader,
 * sprite factory, localization and loading screen all report ready, then sets isInitialized.
 * InitializeScene works out from the level number how many of each MouchesEnum type to request
 * from SpriteFactory, shuffles the list, and places every sprite inactive at a random x along the
 * top of the screen with its own offset into Mouche's step table. Finally it multiplies each
 * sprite's Vitesse by a coefficient chosen from the mode, and MAJTrainingSpeedCoef sets that
 * coefficient for training mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;

using PelmeNix.Extensions;

namespace PelmeNix.GlidyFrogWorldTourDEMO {
    public class SceneManager : Singleton<SceneManager> {

        /// <summary>
        /// Shared source for the random x positions in PlaceMouches.
        /// </summary>
        private static readonly System.Random _randomizer = new System.Random();
        private static readonly object syncLock = new object();

        // Ref à la caméra courante
        public Camera camera;

        // Etat
        internal bool isInitialized = false;

        // Param training
        private float currentCoef = 0.5F;
        /// <summary>
        /// Training step from 1 to 5, kept paired with currentCoef by MAJTrainingSpeedCoef; the
        /// initial 0.5 matches step 1.
        /// </summary>
        internal int currentStepCoef = 1;

        /// <summary>
        /// Protected, so other classes cannot create it with new.
        /// </summary>
        protected SceneManager() { }

        /// <summary>
        /// Initialisation
        /// </summary>
        /// <returns></returns>
        IEnumerator Start() {

            // WaitUntil checks all four flags again every frame until they are all true at once.
            yield return new WaitUntil(() => {

                return  Singleton<AssetsLoadingHelper>.Instance.isInitialized &&
                        Singleton<SpriteFactory>.Instance.isInitialized &&
                        Singleton<LocalizationManager>.Instance.GetIsReady() &&
                        Singleton<LoadingScreen>.Instance.isInitialized;
            });

            this.isInitialized = true;
        }

        /// <summary>
        /// Build bees and flies
        /// </summary>
        /// <param name="levelNumber"></param>
        /// <param name="tutorialMode"></param>
        /// <param name="trainingMode"></param>
        /// <param name="hardcoreMode"></param>
        /// <param name="bossfights"></param>
        /// <param name="godmode"></param>
        /// <param name="isReloadingSameLevel"></param>
        /// <returns></returns>
        internal List<Mouche> InitializeScene(int levelNumber, bool tutorialMode = false, bool trainingMode = false, bool hardcoreMode = false, bool bossfights = false, bool godmode = false, bool isReloadingSameLevel = false) {

            // The static lock runs overlapping builds one at a time. Shuffling before PlaceMouches
            // mixes the types, so the order in which offsets are handed out does not follow the
            // type groups.
            lock (syncLock) {

                List<Mouche> sprites = InitializeMouches(levelNumber, bossfights);

                sprites.Shuffle();

                PlaceMouches(sprites);

                RegleVitesseMouches(sprites, tutorialMode, trainingMode, hardcoreMode);

                return sprites;
            }
        }

        private List<Mouche> InitializeMouches(int levelNumber, bool bossLevel = false, bool placerLesSprites = false) {

            List<Mouche> sprites = new List<Mouche>();

            // Non-boss levels add 20, and Deroulement's hardcore flag adds another 20, both before
            // the counts below.
            if (!bossLevel) {
                // difficulté acrue
                levelNumber += 20;
            }

            if (Singleton<Deroulement>.Instance.hardcoreMode) {
                // difficulté acrue
                levelNumber += 20;
            }

            // Counts use integer division. Level 5, non-boss and not hardcore, gives 25: 25 of
            // type 001, 3 of 002, 1 of 003, 1 of 004 and none of 005 to 007. A boss level 0 gives
            // an empty list.
            int nbrMoucheClassico = levelNumber / 1;
            int nbrMoucheSpider = levelNumber / 8;
            int nbrMoucheFatworm = levelNumber / 16;
            int nbrMoucheBlueKfly = levelNumber / 24;
            int nbrMoucheYellowKfly = levelNumber / 32;
            int nbrMouchePinkKfly = levelNumber / 40;
            int nbrMoucheYellowWorm = levelNumber / 48;

            sprites.AddRange(Singleton<SpriteFactory>.Instance.GetMouches(MouchesEnum.Mouche_001, nbrMoucheClassico));
            sprites.AddRange(Singleton<SpriteFactory>.Instance.GetMouches(MouchesEnum.Mouche_002, nbrMoucheSpider));
            sprites.AddRange(Singleton<SpriteFactory>.Instance.GetMouches(MouchesEnum.Mouche_003, nbrMoucheFatworm));
            sprites.AddRange(Singleton<SpriteFactory>.Instance.GetMouches(MouchesEnum.Mouche_004, nbrMoucheBlueKfly));
            sprites.AddRange(Singleton<SpriteFactory>.Instance.GetMouches(MouchesEnum.Mouche_005, nbrMoucheYellowKfly));
            sprites.AddRange(Singleton<SpriteFactory>.Instance.GetMouches(MouchesEnum.Mouche_006, nbrMouchePinkKfly));
            sprites.AddRange(Singleton<SpriteFactory>.Instance.GetMouches(MouchesEnum.Mouche_007, nbrMoucheYellowWorm));

            // Off by default; InitializeScene calls PlaceMouches itself afterwards.
            if (placerLesSprites) {
                PlaceMouches(sprites);
            }

            return sprites;
        }

        /// <summary>
        /// Walks the list from its end and skips null entries, which under Unity's == also covers
        /// destroyed objects. The camera field must be assigned, since it converts each screen
        /// point, and z is forced to 0.
        /// </summary>
        internal void PlaceMouches(List<Mouche> sprites, bool setActive = false, bool isDegagezLesMouchesStage = false) {

            int rndPtr = 10;
            int count = sprites.Count;
            for (; count > 0; count--) {

                var item = sprites[count - 1];

                if (item != null && item.gameObject != null && item.gameObject.transform != null) {

                    Vector3 pos = camera.ScreenToWorldPoint(new Vector3(_randomizer.Next(0, Screen.width), Screen.height));
                    item.gameObject.transform.position = new Vector3(pos.x, pos.y, 0);

                    // Offsets run 10, 70, 130 and so on, modulo 6000, and repeat after 100
                    // sprites.
                    item.moucheRndNumber = rndPtr;
                    rndPtr = (rndPtr + 60) % Mouche.maxRndMvt;

                    item.gameObject.SetActive(setActive);
                }
            }
        }

        /// <summary>
        /// Tutorial takes priority over hardcore, and hardcore over training. Example: Vitesse 4 in
        /// tutorial becomes 2. The multiplication is done in place, so a second call on the same
        /// sprites compounds it.
        /// </summary>
        internal void RegleVitesseMouches(List<Mouche> sprites, bool tutorialMode = false, bool trainingMode = false, bool hardcoreMode = false) {

            var coef = 1F;

            if (tutorialMode) {
                coef = 0.5F;
            }
            else if (hardcoreMode) {
                coef = 1.5F;
            }
            else if (trainingMode) {
                coef = this.currentCoef;
            }

            for (int i = 0; i < sprites.Count; i++) {
                sprites[i].Vitesse *= coef;
            }
        }

        /// <summary>
        /// Out-of-range steps are clamped: 0 becomes step 1 (0.5) and 7 becomes step 5 (1.5). The
        /// new value only affects later RegleVitesseMouches calls in training mode.
        /// </summary>
        internal void MAJTrainingSpeedCoef(int stepCoef = 1) {

            this.currentStepCoef = Mathf.Clamp(stepCoef, 1, 5);

            switch (this.currentStepCoef) {
                case 1:
                    this.currentCoef = 0.5F;
                    return;

                case 2:
                    this.currentCoef = 0.75F;
                    return;

                case 3:
                    this.currentCoef = 1F;
                    return;

                case 4:
                    this.currentCoef = 1.25F;
                    return;

                case 5:
                    this.currentCoef = 1.5F;
                    return;
            }
        }
    }
}
