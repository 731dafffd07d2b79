/*
 * Toggles a panel's RectTransform height between heightMin and heightMax, with a child button
 * whose caret sprite shows which way the next click goes. Start waits for the asset loader, loads
 * both caret sprites from the ui bundle, and wires the button click. SetToMinSize and SetToMaxSize
 * set the height and isMax, then refresh the caret through SetCorrectImage, which can wire the
 * button itself if it runs before Start. When dynamicHeightMax is on, Update derives heightMax
 * from the child Text's preferred height and reapplies it while the panel is expanded.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    [RequireComponent(typeof(RectTransform))]
    public class TwoSizedPanel : MonoBehaviour
    {
        private RectTransform rt;
        public int heightMin;
        public int heightMax;
        public bool isMax = false;
        private Button uiToMinOrMaxButton;
        private Sprite toMinSprite;
        private Sprite toMaxSprite;
        private Image toMinOrToMaxImage;
        private Text text;
        public bool dynamicHeightMax = false;
        private bool isInitialized = false;

        /// <summary>
        /// Set on quit or destroy so that Update stops reading the Text and resizing once teardown
        /// begins.
        /// </summary>
        private bool m_ShuttingDown;

        void OnApplicationQuit()
        {
            m_ShuttingDown = true;
        }

        void OnDestroy()
        {
            m_ShuttingDown = true;
        }

        // Start is called before the first frame update
        IEnumerator Start()
        {
            // The sprites can only be loaded once AssetsLoadingHelper reports it is initialized,
            // so everything below waits on it.
            yield return new WaitUntil(() => Singleton<AssetsLoadingHelper>.Instance.isInitialized);

            //récupérer la texture
            AssetBundle uiBundle = Singleton<AssetsLoadingHelper>.Instance.GetLoadedAssetBundle(AssetsBundlesEnum.ui);
            toMinSprite = uiBundle.LoadAsset<Sprite>("caret-top");
            toMaxSprite = uiBundle.LoadAsset<Sprite>("caret-bottom");
            rt = GetComponent<RectTransform>();
            uiToMinOrMaxButton = GetComponentInChildren<Button>();
            // Expects the first child of the first Button below this panel to hold the caret
            // Image. A size method called earlier already wired the click; its caret is set again
            // now that the sprites are loaded.
            if (toMinOrToMaxImage == null)
            {
                toMinOrToMaxImage = uiToMinOrMaxButton.transform.GetChild(0).GetComponent<Image>();
                uiToMinOrMaxButton.onClick.AddListener(uiToMinOrMaxButton_onClick);
            }
            else
            {
                SetCorrectImage();
            }
            // The first Text below the panel drives the dynamic height; isInitialized is set only
            // after it is fetched, so Update never reads it before then.
            text = GetComponentInChildren<Text>();
            isInitialized = true;
        }

        /// <summary>
        /// The click flips the state: an expanded panel shrinks, and a collapsed one grows.
        /// </summary>
        void uiToMinOrMaxButton_onClick()
        {
            if (isMax == true)
            {
                SetToMinSize();
                return;
            }
            SetToMaxSize();
        }

        void Update()
        {
            if (m_ShuttingDown)
            {
                return;
            }
            if (isInitialized)
            {
                // Adds 20 to the text's preferred height and clamps the result between heightMin
                // and 200. For example, with heightMin 40, a preferred height of 150 gives 170,
                // and a preferred height of 250 gives 270, which is clamped to 200.
                if (dynamicHeightMax == true && text.preferredHeight > heightMax)
                {
                    heightMax = (int)text.preferredHeight + 20;
                    heightMax = Mathf.Clamp(heightMax, heightMin, 200);
                    // si la taille max a changée et que le panel est agrandi on affiche le nouveau panel agrandi
                    if (isMax == true)
                    {
                        SetToMaxSize();
                    }
                }

                // A shrinking text lowers heightMax the same way, for example from 170 down to 100
                // for a preferred height of 80. Because heightMax then sits 20 above the preferred
                // height, this branch keeps matching on later frames as well.
                if (dynamicHeightMax == true && text.preferredHeight < heightMax)
                {
                    heightMax = (int)text.preferredHeight + 20;
                    heightMax = Mathf.Clamp(heightMax, heightMin, 200);
                    // si la taille max a changée et que le panel est agrandi on affiche le nouveau panel agrandi
                    if (isMax == true)
                    {
                        SetToMaxSize();
                    }
                }
            }
        }

        internal void SetToMinSize()
        {
            // Calling either size method makes a hidden panel visible before it is resized.
            if (gameObject.activeSelf == false)
            {
                gameObject.SetActive(true);
            }

            // rt is fetched here as well, because this can be called while Start is still waiting
            // for the loader.
            if (rt == null)
            {
                rt = GetComponent<RectTransform>();
            }
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, heightMin);
            isMax = false;
            SetCorrectImage();
        }

        internal void SetToMaxSize()
        {
            if (gameObject.activeSelf == false)
            {
                gameObject.SetActive(true);
            }

            if (rt == null)
            {
                rt = GetComponent<RectTransform>();
            }
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, heightMax);
            isMax = true;
            SetCorrectImage();
        }

        /// <summary>
        /// Before Start has loaded the sprites, this assigns a null sprite. Start calls it again
        /// afterwards so the caret appears.
        /// </summary>
        void SetCorrectImage()
        {
            if (gameObject.activeSelf == false)
            {
                gameObject.SetActive(true);
            }

            if (uiToMinOrMaxButton == null)
            {
                uiToMinOrMaxButton = GetComponentInChildren<Button>();
            }

            if (toMinOrToMaxImage == null)
            {
                toMinOrToMaxImage = uiToMinOrMaxButton.transform.GetChild(0).GetComponent<Image>();
                uiToMinOrMaxButton.onClick.AddListener(uiToMinOrMaxButton_onClick);
            }

            // An expanded panel shows caret-top, because a click will shrink it; a collapsed panel
            // shows caret-bottom.
            toMinOrToMaxImage.sprite = isMax ? toMinSprite : toMaxSprite;
        }
    }
}
