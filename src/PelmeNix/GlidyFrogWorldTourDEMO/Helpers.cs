/*
 * Static helpers for the game scripts. Two conversions go between screen pixels and world points
 * through Camera.main and drop depth, and a third gives the plain 2D distance. The builders each
 * create a new GameObject with no parent, holding a RectTransform and one UI component set from
 * their arguments. CreateUIButton builds its label with CreateUIText and parents it to the button,
 * and callers place the returned object themselves.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    /// <summary>
    /// Conversions between screen and world through the main camera, and the builders of the UI
    /// elements created at runtime.
    /// </summary>
    public static class Helpers
    {
        /// <summary>
        /// Screen pixels to world units, with z forced to 0.
        /// </summary>
        public static Vector3 ScreenToWorldPosition2D(Vector3 screenPosition)
        {
            // The input z is taken as the distance from the camera, and Input.mousePosition has z
            // 0. With the camera at z -10 in an orthographic view, the raw point lies at z -10,
            // and zeroing puts it on the plane z 0.
            Vector3 worldPosition = Camera.main.ScreenToWorldPoint(screenPosition);
            return new Vector3(worldPosition.x, worldPosition.y, 0);
        }

        /// <summary>
        /// World units to screen pixels, with z forced to 0.
        /// </summary>
        public static Vector3 WorldToScreenPosition2D(Vector3 worldPosition)
        {
            // The screen z is the depth in front of the camera; dropping it leaves just the pixel
            // x and y.
            Vector3 screenPosition = Camera.main.WorldToScreenPoint(worldPosition);
            return new Vector3(screenPosition.x, screenPosition.y, 0);
        }

        public static float Distance2D(Vector2 a, Vector2 b)
        {
            // Vector3 arguments convert implicitly to Vector2, which drops z, so depth never adds
            // to the distance.
            return Vector2.Distance(a, b);
        }

        internal static GameObject CreateUIPanel(string name, string builtinSpriteName, float alpha)
        {
            GameObject panel = new GameObject(name);
            panel.AddComponent<RectTransform>();
            Image image = panel.AddComponent<Image>();
            image.sprite = Resources.GetBuiltinResource<Sprite>(builtinSpriteName);
            // Sliced keeps the sprite's borders at their size when the panel stretches; the white
            // colour leaves the sprite's colours alone and alpha sets only the opacity.
            image.type = Image.Type.Sliced;
            image.color = new Color(1f, 1f, 1f, alpha);
            return panel;
        }

        internal static GameObject CreateUIImage(string name, Sprite sprite, bool preserveAspect, Image.Type type, float pixelsPerUnitMultiplier)
        {
            GameObject imageObject = new GameObject(name);
            imageObject.AddComponent<RectTransform>();
            Image image = imageObject.AddComponent<Image>();
            image.sprite = sprite;
            image.preserveAspect = preserveAspect;
            image.type = type;
            image.pixelsPerUnitMultiplier = pixelsPerUnitMultiplier;
            return imageObject;
        }

        internal static GameObject CreateUIText(string name, string text, string fontName, TextAnchor alignment, int fontSize, HorizontalWrapMode horizontalWrapMode, VerticalWrapMode verticalWrapMode)
        {
            GameObject textObject = new GameObject(name);
            textObject.AddComponent<RectTransform>();
            Text uiText = textObject.AddComponent<Text>();
            uiText.text = text;
            // Resources.Load returns null when no font of that name is under a Resources folder,
            // which leaves the Text without a font.
            uiText.font = Resources.Load<Font>(fontName);
            uiText.alignment = alignment;
            uiText.fontSize = fontSize;
            uiText.horizontalOverflow = horizontalWrapMode;
            uiText.verticalOverflow = verticalWrapMode;
            return textObject;
        }

        /// <summary>
        /// The label is a child Text stretched over the button.
        /// </summary>
        internal static Button CreateUIButton(string name, string label, float width, float height, bool interactable)
        {
            GameObject buttonObject = new GameObject(name);
            buttonObject.AddComponent<RectTransform>().sizeDelta = new Vector2(width, height);
            buttonObject.AddComponent<Image>();
            Button button = buttonObject.AddComponent<Button>();
            button.interactable = interactable;

            // Arial at size 12, centred, overflowing both ways, so a long label is not cut at the
            // button's edges.
            GameObject labelObject = CreateUIText("Text", label, "Arial", TextAnchor.MiddleCenter, 12, HorizontalWrapMode.Overflow, VerticalWrapMode.Overflow);
            labelObject.transform.SetParent(buttonObject.transform);
            RectTransform labelTransform = labelObject.GetComponent<RectTransform>();
            labelTransform.anchorMin = Vector2.zero;
            labelTransform.anchorMax = Vector2.one;
            // Anchors from 0 to 1 with a zero sizeDelta make the label's rectangle exactly fill
            // the button at any size.
            labelTransform.sizeDelta = Vector2.zero;
            return button;
        }
    }
}
