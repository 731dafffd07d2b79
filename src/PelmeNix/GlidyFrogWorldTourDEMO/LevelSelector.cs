/*
 * Builds the level-selection screen once the asset loader, stars manager and loading screen report
 * ready. Start loads eight level sprites and the lock and star icons from asset bundles, then
 * hands over to Initialize. Initialize fills a per-level star-cost table, writes the costs into
 * fixed text fields and creates one buy panel per level under a content object. Each finished step
 * advances the shared loading slider, so the count in GetInitialLoadingEventsNumber must track the
 * ProgressOnLoad calls. isInitialized turns true only after all panels exist.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    public class LevelSelector : Singleton<LevelSelector>
    {
        #region GamingLogic variables
        /// <summary>
        /// Lock state per level; Initialize fills it with false for every LevelEnum value.
        /// </summary>
        private Dictionary<LevelEnum, bool> unlockedLevels;
        #endregion

        #region public attributes
        /// <summary>
        /// Root of the selection panel; the close button hides it with SetActive(false).
        /// </summary>
        public GameObject uiSelectLevelPanel;
        public Button uiBtnCloseSelectLevelPanel;
        /// <summary>
        /// These eight texts get their level's star cost once, in
        /// SetUnlockButtonsTxtAccordingToStarsManager, e.g. "250" for Level05.
        /// </summary>
        public Text uiTxtBtnSelectLevel01Cost;
        public Text uiTxtBtnSelectLevel02Cost;
        public Text uiTxtBtnSelectLevel03Cost;
        public Text uiTxtBtnSelectLevel04Cost;
        public Text uiTxtBtnSelectLevel05Cost;
        public Text uiTxtBtnSelectLevel06Cost;
        public Text uiTxtBtnSelectLevel07Cost;
        public Text uiTxtBtnSelectLevel08Cost;
        #endregion

        #region sprites assets management
        /// <summary>
        /// The level, lock and "etoile" star sprites are read from these two bundles; both are
        /// fetched from AssetsLoadingHelper in Start.
        /// </summary>
        private AssetBundle uiAssetBundle;
        private AssetBundle spritesAssetBundle;

        /// <summary>
        /// Filled one by one in Start and picked per level in FeedLevelsPanel; the "as Sprite" cast
        /// leaves a field null if the asset is missing or isn't a Sprite.
        /// </summary>
        private Sprite level01sprite;
        private Sprite level02sprite;
        private Sprite level03sprite;
        private Sprite level04sprite;
        private Sprite level05sprite;
        private Sprite level06sprite;
        private Sprite level07sprite;
        private Sprite level08sprite;

        public Image uiImgLevel01LockedUnlocked;
        public Image uiImgLevel02LockedUnlocked;
        public Image uiImgLevel03LockedUnlocked;
        public Image uiImgLevel04LockedUnlocked;
        public Image uiImgLevel05LockedUnlocked;
        public Image uiImgLevel06LockedUnlocked;
        public Image uiImgLevel07LockedUnlocked;
        public Image uiImgLevel08LockedUnlocked;

        /// <summary>
        /// Every generated overlay starts with lockedSprite, and every buy button shows starSprite
        /// next to its cost.
        /// </summary>
        private Sprite lockedSprite;
        private Sprite starSprite;
        #endregion

        /// <summary>
        /// Star cost per level, created in Initialize, so it is null before then.
        /// </summary>
        private Dictionary<LevelEnum, int> nbStarsToUnlockLevel;
        /// <summary>
        /// Parent that receives each generated buy panel.
        /// </summary>
        public GameObject uiSpendStarsLevelsPanelContent;

        /// <summary>
        /// These three maps hold, for every level except Level01, the lock image, the panel and the
        /// buy button made in FeedLevelsPanel.
        /// </summary>
        private Dictionary<LevelEnum, Image> allLockedUnlockedImages;
        private Dictionary<LevelEnum, GameObject> allBuyLevelPanels;
        private Dictionary<LevelEnum, Button> allBuyLevelButtons;

        /// <summary>
        /// Set only at the very end of Initialize, after the cost texts and all panels exist.
        /// </summary>
        internal bool isInitialized = false;

        #region Singleton constructor
        protected LevelSelector() { }
        #endregion

        #region Initialization logic
        /// <summary>
        /// Must match the ProgressOnLoad calls made here: 8 level sprites, 1 after the cost texts,
        /// and 7 tiles (one per level except Level01) gives 16.
        /// </summary>
        internal int GetInitialLoadingEventsNumber() { return 16; }

        /// <summary>
        /// Runs as a Unity coroutine so each bundle request can be awaited without blocking the
        /// frame.
        /// </summary>
        IEnumerator Start()
        {
            // Capacity equals the number of LevelEnum values, which is also the number of entries
            // Initialize adds.
            unlockedLevels = new Dictionary<LevelEnum, bool>(System.Enum.GetValues(typeof(LevelEnum)).Length);
            allLockedUnlockedImages = new Dictionary<LevelEnum, Image>();
            allBuyLevelPanels = new Dictionary<LevelEnum, GameObject>();
            allBuyLevelButtons = new Dictionary<LevelEnum, Button>();

            // The bundles and the loading slider must exist before the loads and ProgressOnLoad
            // calls below.
            yield return new WaitUntil(() => Singleton<AssetsLoadingHelper>.Instance.isInitialized && Singleton<StarsManager>.Instance.isInitialized && Singleton<LoadingScreen>.Instance.isInitialized);

            uiAssetBundle = Singleton<AssetsLoadingHelper>.Instance.GetLoadedAssetBundle(AssetsBundlesEnum.ui);
            // Sprites load one after another; each completed load counts as one of the eight
            // sprite progress steps.
            AssetBundleRequest level01spriteRQ = uiAssetBundle.LoadAssetAsync<Sprite>("level01");
            yield return new WaitUntil(() => level01spriteRQ.isDone);
            this.level01sprite = (level01spriteRQ.asset as Sprite);
            Singleton<LoadingScreen>.Instance.ProgressOnLoad();

            AssetBundleRequest level02spriteRQ = uiAssetBundle.LoadAssetAsync<Sprite>("level02");
            yield return new WaitUntil(() => level02spriteRQ.isDone);
            this.level02sprite = (level02spriteRQ.asset as Sprite);
            Singleton<LoadingScreen>.Instance.ProgressOnLoad();

            AssetBundleRequest level03spriteRQ = uiAssetBundle.LoadAssetAsync<Sprite>("level03");
            yield return new WaitUntil(() => level03spriteRQ.isDone);
            this.level03sprite = (level03spriteRQ.asset as Sprite);
            Singleton<LoadingScreen>.Instance.ProgressOnLoad();

            AssetBundleRequest level04spriteRQ = uiAssetBundle.LoadAssetAsync<Sprite>("level04");
            yield return new WaitUntil(() => level04spriteRQ.isDone);
            this.level04sprite = (level04spriteRQ.asset as Sprite);
            Singleton<LoadingScreen>.Instance.ProgressOnLoad();

            AssetBundleRequest level05spriteRQ = uiAssetBundle.LoadAssetAsync<Sprite>("level05");
            yield return new WaitUntil(() => level05spriteRQ.isDone);
            this.level05sprite = (level05spriteRQ.asset as Sprite);
            Singleton<LoadingScreen>.Instance.ProgressOnLoad();

            AssetBundleRequest level06spriteRQ = uiAssetBundle.LoadAssetAsync<Sprite>("level06");
            yield return new WaitUntil(() => level06spriteRQ.isDone);
            this.level06sprite = (level06spriteRQ.asset as Sprite);
            Singleton<LoadingScreen>.Instance.ProgressOnLoad();

            AssetBundleRequest level07spriteRQ = uiAssetBundle.LoadAssetAsync<Sprite>("level07");
            yield return new WaitUntil(() => level07spriteRQ.isDone);
            this.level07sprite = (level07spriteRQ.asset as Sprite);
            Singleton<LoadingScreen>.Instance.ProgressOnLoad();

            AssetBundleRequest level08spriteRQ = uiAssetBundle.LoadAssetAsync<Sprite>("level08");
            yield return new WaitUntil(() => level08spriteRQ.isDone);
            this.level08sprite = (level08spriteRQ.asset as Sprite);
            Singleton<LoadingScreen>.Instance.ProgressOnLoad();

            spritesAssetBundle = Singleton<AssetsLoadingHelper>.Instance.GetLoadedAssetBundle(AssetsBundlesEnum.sprites);

            // The lock and star sprites come from two different bundles and load concurrently; no
            // progress step is reported for them.
            AssetBundleRequest lockedSpriteRQ = uiAssetBundle.LoadAssetAsync<Sprite>("lock-locked");
            AssetBundleRequest starSpriteRQ = spritesAssetBundle.LoadAssetAsync<Sprite>("etoile");
            yield return new WaitUntil(() => lockedSpriteRQ.isDone && starSpriteRQ.isDone);
            this.lockedSprite = (lockedSpriteRQ.asset as Sprite);
            this.starSprite = (starSpriteRQ.asset as Sprite);

            // The close button is wired only after loading, so clicking it earlier does nothing.
            uiBtnCloseSelectLevelPanel.onClick.AddListener(uiBtnCloseSelectLevelPanel_onClick);

            Initialize();
        }

        /// <summary>
        /// Looks the level up in the table built in Initialize, e.g. Level04 gives 200; calling it
        /// before Initialize throws a NullReferenceException because the dictionary is still null.
        /// </summary>
        internal int GetHowManyStarsToUnlockLevel(LevelEnum level)
        {
            int ret = 50;
            nbStarsToUnlockLevel.TryGetValue(level, out ret);
            return ret;
        }

        /// <summary>
        /// Its result is passed as the last argument of Helpers.CreateUIButton for each buy button.
        /// </summary>
        internal bool IsLevelUnlockable(LevelEnum level)
        {
            return false; // always return false, levels are locked for demo & media annonce
        }

        private void uiBtnCloseSelectLevelPanel_onClick()
        {
            uiSelectLevelPanel.SetActive(false);
        }

        /// <summary>
        /// The cost table must come first, because both SetUnlockButtonsTxtAccordingToStarsManager
        /// and FeedLevelsPanel read it through GetHowManyStarsToUnlockLevel.
        /// </summary>
        void Initialize()
        {
            #region GamingLogic variables
            // From Level02 on, the cost is 50 times the level number: Level02 = 100, Level05 =
            // 250, Level08 = 400; Level01 is free.
            nbStarsToUnlockLevel = new Dictionary<LevelEnum, int>(8);
            nbStarsToUnlockLevel.Add(LevelEnum.Level01, 0);
            nbStarsToUnlockLevel.Add(LevelEnum.Level02, 100);
            nbStarsToUnlockLevel.Add(LevelEnum.Level03, 150);
            nbStarsToUnlockLevel.Add(LevelEnum.Level04, 200);
            nbStarsToUnlockLevel.Add(LevelEnum.Level05, 250);
            nbStarsToUnlockLevel.Add(LevelEnum.Level06, 300);
            nbStarsToUnlockLevel.Add(LevelEnum.Level07, 350);
            nbStarsToUnlockLevel.Add(LevelEnum.Level08, 400);

            // Each enum position i is cast to LevelEnum and marked locked; Dictionary.Add throws
            // on a repeated key, so this can only run once.
            for (int i = 0; i < System.Enum.GetValues(typeof(LevelEnum)).Length; i++)
            {
                unlockedLevels.Add((LevelEnum)i, false);
            }
            #endregion

            // The single progress step that follows writing the cost texts.
            SetUnlockButtonsTxtAccordingToStarsManager();
            Singleton<LoadingScreen>.Instance.ProgressOnLoad();

            // FeedLevelsPanel reports its own seven steps before isInitialized is set, so anyone
            // checking the flag sees every panel already built.
            FeedLevelsPanel();
            isInitialized = true;
        }

        /// <summary>
        /// Writes each cost as a plain number, e.g. Level03 shows "150" and Level01 shows "0".
        /// </summary>
        void SetUnlockButtonsTxtAccordingToStarsManager()
        {
            uiTxtBtnSelectLevel01Cost.text = GetHowManyStarsToUnlockLevel(LevelEnum.Level01).ToString();
            uiTxtBtnSelectLevel02Cost.text = GetHowManyStarsToUnlockLevel(LevelEnum.Level02).ToString();
            uiTxtBtnSelectLevel03Cost.text = GetHowManyStarsToUnlockLevel(LevelEnum.Level03).ToString();
            uiTxtBtnSelectLevel04Cost.text = GetHowManyStarsToUnlockLevel(LevelEnum.Level04).ToString();
            uiTxtBtnSelectLevel05Cost.text = GetHowManyStarsToUnlockLevel(LevelEnum.Level05).ToString();
            uiTxtBtnSelectLevel06Cost.text = GetHowManyStarsToUnlockLevel(LevelEnum.Level06).ToString();
            uiTxtBtnSelectLevel07Cost.text = GetHowManyStarsToUnlockLevel(LevelEnum.Level07).ToString();
            uiTxtBtnSelectLevel08Cost.text = GetHowManyStarsToUnlockLevel(LevelEnum.Level08).ToString();
        }

        #region add buy levels panels at runtime
        /// <summary>
        /// For each level, builds this hierarchy: panel → [level image → lock overlay → lock image]
        /// and [vlayout → line1 (title), line2 (buy button with star)]. The panel is then placed
        /// under uiSpendStarsLevelsPanelContent.
        /// </summary>
        void FeedLevelsPanel()
        {
            // add a panel with an image, layout group and a button for each level starting at level02 (as level01 is always unlocked)
            foreach (LevelEnum level in System.Enum.GetValues(typeof(LevelEnum)))
            {
                if (level != LevelEnum.Level01)
                {
                    // button panel background
                    GameObject panel = Helpers.CreateUIPanel("uiBuyLevel-" + level.ToString(), "UISprite", 0.25f);
                    // Each map is keyed by level, so a second run would throw on the duplicate
                    // key.
                    allBuyLevelPanels.Add(level, panel);
                    // The layout controls child heights but not widths, so the 40-unit image width
                    // and the 86-unit vlayout width set below are kept.
                    HorizontalLayoutGroup hlg = panel.AddComponent<HorizontalLayoutGroup>();
                    hlg.childAlignment = TextAnchor.MiddleLeft;
                    hlg.childControlHeight = true;
                    hlg.childControlWidth = false;
                    hlg.childScaleHeight = true;
                    hlg.childScaleWidth = true;
                    hlg.childForceExpandHeight = true;
                    hlg.childForceExpandWidth = true;
                    hlg.padding = new RectOffset(2, 2, 2, 2);
                    hlg.spacing = 2f;
                    panel.GetComponent<RectTransform>().sizeDelta = new Vector2(130, 60);

                    // pick the level sprite
                    string imgId = "uiImgLevel-" + level.ToString();
                    // Falls back to null when no case matches; the Level01 case is never reached
                    // here because of the filter above.
                    Sprite wallPaperAndIconSprite = null;
                    switch (level)
                    {
                        case LevelEnum.Level01:
                            wallPaperAndIconSprite = this.level01sprite;
                            break;
                        case LevelEnum.Level02:
                            wallPaperAndIconSprite = this.level02sprite;
                            break;
                        case LevelEnum.Level03:
                            wallPaperAndIconSprite = this.level03sprite;
                            break;
                        case LevelEnum.Level04:
                            wallPaperAndIconSprite = this.level04sprite;
                            break;
                        case LevelEnum.Level05:
                            wallPaperAndIconSprite = this.level05sprite;
                            break;
                        case LevelEnum.Level06:
                            wallPaperAndIconSprite = this.level06sprite;
                            break;
                        case LevelEnum.Level07:
                            wallPaperAndIconSprite = this.level07sprite;
                            break;
                        case LevelEnum.Level08:
                            wallPaperAndIconSprite = this.level08sprite;
                            break;
                        default:
                            break;
                    }
                    // The level artwork is tiled inside a 40x50 rect on the panel's left side.
                    GameObject image = Helpers.CreateUIImage(imgId, wallPaperAndIconSprite, true, Image.Type.Tiled, 5);
                    image.transform.SetParent(panel.transform);
                    image.GetComponent<RectTransform>().sizeDelta = new Vector2(40, 50);

                    // locked image overlay
                    GameObject overlayPanel = Helpers.CreateUIPanel("uiLevelLockedUnlocked-" + level.ToString(), "Background", 1f);
                    // Every level starts with the lock sprite; the Image is stored so it can be
                    // looked up per level.
                    GameObject overlayLockedUnlocked = Helpers.CreateUIImage("uiImgLevelLockedUnlocked-" + level.ToString(), lockedSprite, true, Image.Type.Simple, 1f);
                    Image imgLockedUnlocked = overlayLockedUnlocked.GetComponent<Image>();
                    allLockedUnlockedImages.Add(level, imgLockedUnlocked);
                    overlayLockedUnlocked.transform.SetParent(overlayPanel.transform);
                    // Nesting the overlay under the level image makes it move and scale with that
                    // image.
                    overlayPanel.transform.SetParent(image.transform);

                    // vlayout
                    GameObject vlayout = new GameObject("vlayout");
                    // The 86x58 column holds two 29-high lines: the title on top and the buy row
                    // below.
                    RectTransform rt = vlayout.AddComponent<RectTransform>();
                    rt.sizeDelta = new Vector2(86, 58);
                    VerticalLayoutGroup vl = vlayout.AddComponent<VerticalLayoutGroup>();
                    vl.childAlignment = TextAnchor.MiddleLeft;
                    vl.childControlHeight = true;
                    vl.childControlWidth = false;
                    vl.childScaleHeight = true;
                    vl.childScaleWidth = true;
                    vl.childForceExpandHeight = true;
                    vl.childForceExpandWidth = true;
                    vl.padding = new RectOffset(0, 0, 0, 0);
                    vl.spacing = 0f;

                    // level title line1
                    GameObject line1 = new GameObject("line1");
                    RectTransform line1Rt = line1.AddComponent<RectTransform>();
                    VerticalLayoutGroup line1Vl = line1.AddComponent<VerticalLayoutGroup>();
                    line1Vl.childAlignment = TextAnchor.MiddleLeft;
                    line1Vl.childControlHeight = true;
                    line1Vl.childControlWidth = true;
                    line1Vl.childScaleHeight = true;
                    line1Vl.childScaleWidth = true;
                    line1Vl.childForceExpandHeight = true;
                    line1Vl.childForceExpandWidth = true;
                    line1Vl.padding = new RectOffset(0, 0, 0, 0);
                    line1Vl.spacing = 0f;

                    // level title in line1
                    string levelTitleLocalizationKey = "BTN_" + level.ToString().ToUpperInvariant();
                    // The key is built from the upper-cased enum name, e.g. Level03 gives
                    // "BTN_LEVEL03".
                    string levelTitle = Singleton<LocalizationManager>.Instance.GetLocalizedValue(levelTitleLocalizationKey);
                    GameObject title = Helpers.CreateUIText("name", levelTitle, "Bangers", TextAnchor.MiddleCenter, 14, HorizontalWrapMode.Overflow, VerticalWrapMode.Overflow);
                    title.transform.SetParent(line1.transform);
                    line1Rt.sizeDelta = new Vector2(86, 29);

                    // button / stars line2
                    GameObject line2 = new GameObject("line2");
                    RectTransform line2Rt = line2.AddComponent<RectTransform>();
                    // childControlHeight is false, so the layout does not resize the button's
                    // height.
                    HorizontalLayoutGroup line2Hl = line2.AddComponent<HorizontalLayoutGroup>();
                    line2Hl.childAlignment = TextAnchor.MiddleCenter;
                    line2Hl.childControlHeight = false;
                    line2Hl.childControlWidth = true;
                    line2Hl.childScaleHeight = false;
                    line2Hl.childScaleWidth = false;
                    line2Hl.childForceExpandHeight = true;
                    line2Hl.childForceExpandWidth = true;
                    line2Hl.padding = new RectOffset(0, 0, 0, 0);
                    line2Hl.spacing = 0f;
                    line2Rt.sizeDelta = new Vector2(86, 29);

                    // level cost BtnBuyLevel
                    Button uiBtnBuyLevel = Helpers.CreateUIButton("uiBtnBuyLevel-" + level.ToString(), GetHowManyStarsToUnlockLevel(level).ToString(), 50, 20, IsLevelUnlockable(level));
                    allBuyLevelButtons.Add(level, uiBtnBuyLevel);
                    GameObject starIcone = Helpers.CreateUIImage("uiImgStarBtnBuyLevel-" + level.ToString(), starSprite, true, Image.Type.Simple, 1f);
                    starIcone.transform.SetParent(uiBtnBuyLevel.gameObject.transform);
                    // Moving the star to first sibling draws it before the button's other
                    // children, so it sits behind them.
                    starIcone.transform.SetAsFirstSibling();
                    RectTransform starSpriteRt = starIcone.GetComponent<RectTransform>();
                    // Anchor and pivot at the left-middle edge place the 15x15 star 5 units in
                    // from the button's left side, vertically centred.
                    starSpriteRt.anchorMin = new Vector2(0, 0.5f);
                    starSpriteRt.anchorMax = new Vector2(0, 0.5f);
                    starSpriteRt.pivot = new Vector2(0, 0.5f);
                    starSpriteRt.anchoredPosition = new Vector2(5, 0);
                    starSpriteRt.sizeDelta = new Vector2(15, 15);

                    // These parent calls assemble the column and attach it to the panel after the
                    // image, so the horizontal layout orders it as image then text column.
                    uiBtnBuyLevel.gameObject.transform.SetParent(line2.transform);
                    line1.transform.SetParent(vlayout.transform);
                    line2.transform.SetParent(vlayout.transform);
                    vlayout.transform.SetParent(panel.transform);

                    // add to spend stars panel
                    panel.transform.SetParent(uiSpendStarsLevelsPanelContent.transform);

                    // position & scale
                    panel.transform.localScale = new Vector3(1f, 1f, 1f);

                    // locked levels overlay image setup
                    RectTransform locksOverlayRt = overlayPanel.GetComponent<RectTransform>();
                    // Anchor and pivot at the bottom-right corner of the level image, with a (5,
                    // -5) offset, make the 20x20 lock badge overhang that corner by 5 units each
                    // way.
                    locksOverlayRt.anchorMin = new Vector2(1, 0);
                    locksOverlayRt.anchorMax = new Vector2(1, 0);
                    locksOverlayRt.pivot = new Vector2(1, 0);
                    locksOverlayRt.sizeDelta = new Vector2(20, 20);
                    locksOverlayRt.anchoredPosition = new Vector3(5, -5);

                    RectTransform overlayLockedUnlockedRt = overlayLockedUnlocked.GetComponent<RectTransform>();
                    // Stretching with 2-unit offsets on each side insets the lock icon to 16x16
                    // inside the 20x20 badge.
                    overlayLockedUnlockedRt.anchorMin = new Vector2(0, 0);
                    overlayLockedUnlockedRt.anchorMax = new Vector2(1, 1);
                    overlayLockedUnlockedRt.pivot = new Vector2(0.5f, 0.5f);
                    overlayLockedUnlockedRt.anchoredPosition = new Vector2(0f, 0f);
                    overlayLockedUnlockedRt.offsetMin = new Vector2(2, 2);
                    overlayLockedUnlockedRt.offsetMax = new Vector2(-2, -2);

                    // each time you've added all the button contents, update the progress
                    Singleton<LoadingScreen>.Instance.ProgressOnLoad();
                }
            }
        }
        #endregion
        #endregion
    }
}
