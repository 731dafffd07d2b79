/*
 * Loads the shop's accessory catalogue and builds its purchase UI once the asset, localization,
 * stars and loading-screen singletons report ready. Start fetches three asset bundles and the lock
 * and star sprites. Initialize then runs LoadAllPieces for the current language, which fills
 * allPieces and a sprite cache from a JSON text asset, records each visible item's cost, and calls
 * FeedAccessoriesPanel to create one panel per shop item under
 * uiSpendStarsAccessoriesPanelContent. Progress goes to the loading screen in unit steps along the
 * way, and isInitialized is raised only at the end, so GetItem returns null until then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    public class StuffManager : Singleton<StuffManager>
    {
        /// <summary>
        /// Static, so it is shared by every instance; LoadAllPieces and GetItem both lock on it
        /// around allPieces.
        /// </summary>
        private static readonly System.Object syncObj = new System.Object();

        /// <summary>
        /// Keyed by item key and holding only items whose visible flag was set in the loaded JSON;
        /// LoadAllPieces clears and refills it on each call.
        /// </summary>
        Dictionary<string, PieceOfStuffItem> allPieces;

        AssetBundle stuffbundle;
        AssetBundle uibundle;
        AssetBundle spritesbundle;
        /// <summary>
        /// Set as the last step of Initialize, after every panel is built; GetItem refuses lookups
        /// until then.
        /// </summary>
        internal bool isInitialized = false;

        Sprite lockedSprite;
        Sprite starSprite;
        /// <summary>
        /// Keyed by item key, plus "jumping_" + key for gloves. An existing entry is never
        /// replaced, so a reload in another language keeps the sprite first loaded for a key.
        /// </summary>
        Dictionary<string, Sprite> allLoadedAssetsSprites;
        /// <summary>
        /// This and the buttons map are keyed by item key and filled by FeedAccessoriesPanel.
        /// </summary>
        Dictionary<string, GameObject> allBuyAccessoryPanels;
        Dictionary<string, Button> allBuyAccessoryButtons;
        /// <summary>
        /// Cost per visible item key, read by GetHowManyStarsToUnlockStuffItem.
        /// </summary>
        Dictionary<string, int> nbStarsToUnlockAccessory;
        /// <summary>
        /// Parent of every panel FeedAccessoriesPanel builds; it must be assigned before Initialize
        /// runs or the SetParent call fails.
        /// </summary>
        public GameObject uiSpendStarsAccessoriesPanelContent;

        protected StuffManager() { }

        IEnumerator Start()
        {
            // WaitUntil re-checks the predicate each frame, so nothing below touches the bundles
            // or localization until all four managers are ready.
            yield return new WaitUntil(() => Singleton<AssetsLoadingHelper>.Instance.isInitialized
                                                && Singleton<LocalizationManager>.Instance.GetIsReady()
                                                && Singleton<StarsManager>.Instance.isInitialized
                                                && Singleton<LoadingScreen>.Instance.isInitialized);

            stuffbundle = Singleton<AssetsLoadingHelper>.Instance.GetLoadedAssetBundle(AssetsBundlesEnum.stuff);
            uibundle = Singleton<AssetsLoadingHelper>.Instance.GetLoadedAssetBundle(AssetsBundlesEnum.ui);
            spritesbundle = Singleton<AssetsLoadingHelper>.Instance.GetLoadedAssetBundle(AssetsBundlesEnum.sprites);

            // Both requests are started before the single wait, so they load side by side rather
            // than one after the other.
            var lockedSpriteRQ = uibundle.LoadAssetAsync<Sprite>("lock-locked");
            var starSpriteRQ = spritesbundle.LoadAssetAsync<Sprite>("etoile");

            yield return new WaitUntil(() => lockedSpriteRQ.isDone
                                                && starSpriteRQ.isDone);

            this.lockedSprite = lockedSpriteRQ.asset as Sprite;
            this.starSprite = starSpriteRQ.asset as Sprite;

            // StartCoroutine with a string finds the method by name, so renaming Initialize breaks
            // this call without a compile error. Yielding on it keeps Start running until
            // Initialize finishes.
            yield return StartCoroutine("Initialize");
        }

        IEnumerator Initialize()
        {
            // These must exist before LoadAllPieces runs, because it writes into
            // allLoadedAssetsSprites without a null check.
            allBuyAccessoryPanels = new Dictionary<string, GameObject>();
            allBuyAccessoryButtons = new Dictionary<string, Button>();
            allLoadedAssetsSprites = new Dictionary<string, Sprite>();

            yield return StartCoroutine("LoadAllPieces", Singleton<LocalizationManager>.Instance.currentLanguage);
            // Together with the three ProgressOnLoad(1) calls inside LoadAllPieces and the one
            // after FeedAccessoriesPanel, initialization reports five unit steps.
            Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);


            nbStarsToUnlockAccessory = new Dictionary<string, int>();
            foreach (var item in allPieces)
            {
                if (item.Value.visible)
                {
                    nbStarsToUnlockAccessory.Add(item.Key, item.Value.cost);
                }
            }

            // Runs once per Initialize on freshly created dictionaries; a second run over the same
            // keys would throw on Add.
            FeedAccessoriesPanel();

            Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);

            isInitialized = true;
        }

        /// <summary>
        /// Refills allPieces from the TextAsset named language.ToString() in the stuff bundle, then
        /// loads each visible item's sprite one request at a time. It relies on stuffbundle and
        /// allLoadedAssetsSprites having been set by Start and Initialize.
        /// </summary>
        internal IEnumerator LoadAllPieces(LanguagesEnum language)
        {
            lock (syncObj)
            {
                if (allPieces == null)
                {
                    allPieces = new Dictionary<string, PieceOfStuffItem>();
                }
                allPieces.Clear();

                var fileRQ = stuffbundle.LoadAssetAsync<TextAsset>(language.ToString());

                yield return new WaitUntil(() => fileRQ.isDone);

                var file = (fileRQ.asset as TextAsset).text;

                Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);

                var loadedData = JsonUtility.FromJson<PieceOfStuffData>(file);

                Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);

                for (short i = 0; i < loadedData.items.Length; i++)
                {
                    if (loadedData.items[i].visible)
                    {
                        // Dictionary.Add throws on a repeated key, so two visible entries sharing
                        // a key abort the load.
                        allPieces.Add(loadedData.items[i].key, loadedData.items[i]);

                        // Each sprite request is waited on before the next one starts, so the
                        // sprites load in sequence.
                        var spriteRQ = stuffbundle.LoadAssetAsync<Sprite>(loadedData.items[i].key);

                        yield return new WaitUntil(() => spriteRQ.isDone);
                        var loadedSprite = (spriteRQ.asset as Sprite);

                        // Only the first sprite seen for a key is cached; later loads of the same
                        // key are discarded.
                        if (!allLoadedAssetsSprites.ContainsKey(loadedData.items[i].key))
                        {
                            allLoadedAssetsSprites.Add(loadedData.items[i].key, loadedSprite);
                        }

                        // Gloves also need a second sprite named "jumping_" plus the key, so a
                        // gloves item with key k loads both k and jumping_k.
                        if (loadedData.items[i].category == StuffCategoryEnum.gloves)
                        {
                            var jumpingspriteRQ = stuffbundle.LoadAssetAsync<Sprite>("jumping_" + loadedData.items[i].key);

                            yield return new WaitUntil(() => jumpingspriteRQ.isDone);
                            var jumpingloadedSprite = (jumpingspriteRQ.asset as Sprite);

                            if (!allLoadedAssetsSprites.ContainsKey("jumping_" + loadedData.items[i].key))
                            {
                                allLoadedAssetsSprites.Add("jumping_" + loadedData.items[i].key, jumpingloadedSprite);
                            }
                        }
                    }
                }
                Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);
            }
        }

        /// <summary>
        /// Sums the constants 3 and 4 with the number of StuffCategoryEnum members; with four
        /// members it returns 3 + 4 + 4 = 11.
        /// </summary>
        internal int GetInitialLoadingEventsNumber()
        {
            return 3
                   + Enum.GetValues(typeof(StuffCategoryEnum)).Length
                   + 4;
        }

        internal PieceOfStuffItem GetItem(string key)
        {
            lock (syncObj)
            {
                // Before initialization this returns null rather than reading a dictionary that
                // may be only partly filled.
                if (!isInitialized) return null;
                PieceOfStuffItem item;
                // On a missing key TryGetValue leaves item at its default, so unknown keys also
                // yield null.
                allPieces.TryGetValue(key, out item);
                return item;
            }
        }

        internal bool IsUnlocked(string key)
        {
            return false;
        }

        private void FeedAccessoriesPanel()
        {
            // Skips the keys glidy and cloud and any key starting with no_. Every other item gets
            // a panel with its image on the left and a column on the right, where line1 holds the
            // name, category and description texts and line2 holds the buy button.
            foreach (var item in allPieces.Values)
            {
                if (item.key == "glidy"
                       || item.key == "cloud"
                       || item.key.StartsWith("no_"))
                {
                    continue;
                }

                var itemPanel = Helpers.CreateUIPanel($"uiBuyAccessory-{item.key}", "UISprite", .25f);
                allBuyAccessoryPanels.Add(item.key, itemPanel);

                var horizontalLayout = itemPanel.AddComponent<HorizontalLayoutGroup>();
                horizontalLayout.childAlignment = TextAnchor.MiddleLeft;
                horizontalLayout.childControlHeight = true;
                horizontalLayout.childControlWidth = false;
                horizontalLayout.childScaleHeight = true;
                horizontalLayout.childScaleWidth = true;
                horizontalLayout.childForceExpandHeight = true;
                horizontalLayout.childForceExpandWidth = true;
                horizontalLayout.padding = new RectOffset(2, 2, 2, 2);
                horizontalLayout.spacing = 2;

                itemPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(130, 60);

                var key = $"uiImgAccessory-{item.key}";
                // The indexer throws if the key is absent; LoadAllPieces caches a sprite for every
                // key it puts in allPieces, so a normal load satisfies this.
                var sprite = allLoadedAssetsSprites[item.key];
                var itemImg = Helpers.CreateUIImage(key, sprite, true, Image.Type.Simple, 1);
                itemImg.transform.SetParent(itemPanel.transform);
                itemImg.GetComponent<RectTransform>().sizeDelta = new Vector2(40, 50);


                // The lock badge is parented under the item image and later anchored to its
                // bottom-right corner.
                var itemLockedUnlockedPanel = Helpers.CreateUIPanel($"uiAccessoryLockedUnlocked-{item.key}", "Background", 1f);

                var lockedUnlockedImg = Helpers.CreateUIImage($"uiImgAccessoryLockedUnlocked-{item.key}", lockedSprite, true, Image.Type.Simple, 1);
                lockedUnlockedImg.transform.SetParent(itemLockedUnlockedPanel.transform);

                itemLockedUnlockedPanel.transform.SetParent(itemImg.transform);

                var vPanel = new GameObject("vlayout");
                var vPanelRt = vPanel.AddComponent<RectTransform>();
                vPanelRt.sizeDelta = new Vector2(86, 58);
                var vlayout = vPanel.AddComponent<VerticalLayoutGroup>();
                vlayout.childAlignment = TextAnchor.MiddleLeft;
                vlayout.childControlHeight = true;
                vlayout.childControlWidth = false;
                vlayout.childScaleHeight = true;
                vlayout.childScaleWidth = true;
                vlayout.childForceExpandHeight = true;
                vlayout.childForceExpandWidth = true;
                vlayout.padding = new RectOffset(0, 0, 0, 0);
                vlayout.spacing = 0;

                var line1 = new GameObject("line1");
                var line1Rt = line1.AddComponent<RectTransform>();
                var l1VLayout = line1.AddComponent<VerticalLayoutGroup>();
                l1VLayout.childAlignment = TextAnchor.MiddleLeft;
                l1VLayout.childControlHeight = true;
                l1VLayout.childControlWidth = true;
                l1VLayout.childScaleHeight = true;
                l1VLayout.childScaleWidth = true;
                l1VLayout.childForceExpandHeight = true;
                l1VLayout.childForceExpandWidth = true;
                l1VLayout.padding = new RectOffset(0, 0, 0, 0);
                l1VLayout.spacing = 0;

                var name = Helpers.CreateUIText("name", item.name, "Bangers", TextAnchor.MiddleCenter, 12, HorizontalWrapMode.Wrap, VerticalWrapMode.Overflow);
                // For example, category gloves gives the key STUFF_CATEGORY_GLOVES, which is shown
                // after the localized LBL_CATEGORY label.
                var catKey = $"STUFF_CATEGORY_{item.category.ToString().ToUpperInvariant()}";
                var catText = $"{Singleton<LocalizationManager>.Instance.GetLocalizedValue("LBL_CATEGORY")} {Singleton<LocalizationManager>.Instance.GetLocalizedValue(catKey)}";
                var category = Helpers.CreateUIText("category", catText, "Bangers", TextAnchor.MiddleCenter, 9, HorizontalWrapMode.Wrap, VerticalWrapMode.Overflow);
                var description = Helpers.CreateUIText("desc", item.description, "Bangers", TextAnchor.MiddleCenter, 7, HorizontalWrapMode.Overflow, VerticalWrapMode.Overflow);

                name.transform.SetParent(line1.transform);
                category.transform.SetParent(line1.transform);
                description.transform.SetParent(line1.transform);

                line1Rt.sizeDelta = new Vector2(86, 29);

                var line2 = new GameObject("line2");
                var line2Rt = line2.AddComponent<RectTransform>();
                var l2HLayout = line2.AddComponent<HorizontalLayoutGroup>();
                l2HLayout.childAlignment = TextAnchor.MiddleCenter;
                l2HLayout.childControlHeight = false;
                l2HLayout.childControlWidth = true;
                l2HLayout.childScaleHeight = false;
                l2HLayout.childScaleWidth = false;
                l2HLayout.childForceExpandHeight = true;
                l2HLayout.childForceExpandWidth = true;
                l2HLayout.padding = new RectOffset(0, 0, 0, 0);
                l2HLayout.spacing = 0;


                line2Rt.sizeDelta = new Vector2(86, 29);

                // The button label is the cost as text, so a cost of 25 shows "25".
                var buyButton = Helpers.CreateUIButton($"uiBtnBuyAccessory-{item.key}", item.cost.ToString(), 50, 20, IsStuffItemUnlockable(item.key));

                allBuyAccessoryButtons.Add(item.key, buyButton);

                var starImg = Helpers.CreateUIImage($"uiImgStarBtnBuyAccessory-{item.key}", starSprite, true, Image.Type.Simple, 1f);

                starImg.transform.SetParent(buyButton.gameObject.transform);
                // Moving the star to first sibling places it before the button's other children,
                // so Unity UI draws it beneath them.
                starImg.transform.SetAsFirstSibling();

                var imgTransform = starImg.GetComponent<RectTransform>();
                imgTransform.anchorMin = new Vector2(0f, 0.5f);
                imgTransform.anchorMax = new Vector2(0f, 0.5f);
                imgTransform.pivot = new Vector2(0f, 0.5f);
                // With anchors and pivot at the left middle, the 15×15 star sits 5 units in from
                // the button's left edge, centred vertically.
                imgTransform.anchoredPosition = new Vector2(5f, 0);
                imgTransform.sizeDelta = new Vector2(15, 15);

                buyButton.gameObject.transform.SetParent(line2.transform);

                line1.transform.SetParent(vPanel.transform);
                line2.transform.SetParent(vPanel.transform);

                vPanel.transform.SetParent(itemPanel.transform);

                itemPanel.transform.SetParent(uiSpendStarsAccessoriesPanelContent.transform);
                // SetParent keeps the world transform by default, which can change local scale
                // under a scaled parent; this resets it to 1.
                itemPanel.transform.localScale = new Vector3(1, 1, 1);

                var itemLockedUnlockedImg = itemLockedUnlockedPanel.GetComponent<RectTransform>();
                itemLockedUnlockedImg.anchorMin = new Vector2(1, 0);
                itemLockedUnlockedImg.anchorMax = new Vector2(1, 0);
                itemLockedUnlockedImg.pivot = new Vector2(1, 0);
                itemLockedUnlockedImg.sizeDelta = new Vector2(20, 20);
                // With anchor and pivot at the bottom-right, the offset (5, -5) pushes the 20×20
                // badge 5 units past the image's corner on both axes.
                itemLockedUnlockedImg.anchoredPosition = new Vector3(5, -5);

                var lockedUnlockedImgTransform = lockedUnlockedImg.GetComponent<RectTransform>();
                lockedUnlockedImgTransform.anchorMin = new Vector2(0, 0);
                lockedUnlockedImgTransform.anchorMax = new Vector2(1, 1);
                lockedUnlockedImgTransform.pivot = new Vector2(0.5f, 0.5f);
                lockedUnlockedImgTransform.anchoredPosition = new Vector2(0, 0);
                // Stretch anchors with these offsets inset the lock sprite 2 units inside the
                // badge on every side.
                lockedUnlockedImgTransform.offsetMin = new Vector2(2, 2);
                lockedUnlockedImgTransform.offsetMax = new Vector2(-2, -2);
            }
        }

        /// <summary>
        /// TryGetValue overwrites stars even on a miss, so an unknown key returns 0, not -1.
        /// Calling this before Initialize creates the dictionary throws.
        /// </summary>
        internal int GetHowManyStarsToUnlockStuffItem(string key)
        {
            int stars = -1;
            nbStarsToUnlockAccessory.TryGetValue(key, out stars);
            return stars;
        }

        /// <summary>
        /// Its result is passed as the last argument of CreateUIButton for each buy button, so
        /// every button is created with false there.
        /// </summary>
        internal bool IsStuffItemUnlockable(string key)
        {
            return false;
        }
    }
}
