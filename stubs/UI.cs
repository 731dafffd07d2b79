// Stand-in for Unity's UI: texts, images, buttons and sliders keep their state; layout groups and
// content size fitters only hold their settings, as there is no layout pass here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, MiddleLeft, MiddleCenter }

    public enum HorizontalWrapMode { Wrap, Overflow }

    public enum VerticalWrapMode { Truncate, Overflow }

    public class RectOffset
    {
        public int left, right, top, bottom;

        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public enum Type { Simple, Sliced, Tiled }

        public Sprite sprite;
        public Color color = Color.white;
        public bool preserveAspect;
        public Type type;
        public float pixelsPerUnitMultiplier = 1f;
    }

    public class Text : Behaviour
    {
        public string text = string.Empty;
        public Font font;
        public int fontSize = 14;
        public TextAnchor alignment;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;

        /// <summary>Lines of the text, wrapped at the rectangle's width (half a font size a letter), times 1.2 font sizes.</summary>
        public float preferredHeight
        {
            get
            {
                float width = transform is RectTransform rt ? rt.sizeDelta.x : 0f;
                int perLine = horizontalOverflow == HorizontalWrapMode.Wrap && width > 0f ? Math.Max(1, (int)(width / (fontSize * 0.5f))) : int.MaxValue;
                int lines = 0;
                foreach (var paragraph in text.Split('\n')) lines += Math.Max(1, (paragraph.Length + perLine - 1) / perLine);
                return lines * fontSize * 1.2f;
            }
        }
    }

    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color selectedColor;
    }

    public class Button : Behaviour
    {
        public sealed class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call) => listeners.Add(call);

            public void Invoke()
            {
                foreach (var call in listeners.ToArray()) call();
            }
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;
        public ColorBlock colors;
    }

    public class Slider : Behaviour
    {
        float m_MinValue;
        float m_MaxValue = 1f;
        float m_Value;

        public float minValue { get => m_MinValue; set { m_MinValue = value; this.value = m_Value; } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; this.value = m_Value; } }
        public float value { get => m_Value; set => m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue); }
    }

    public class ContentSizeFitter : Behaviour
    {
        /// <summary>
        /// Does nothing in this stub, where Unity's fitter sets the rectangle's width to its
        /// preferred size.
        /// </summary>
        public void SetLayoutHorizontal() { }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : Behaviour
    {
        public TextAnchor childAlignment;
        public bool childControlHeight, childControlWidth;
        public bool childScaleHeight, childScaleWidth;
        public bool childForceExpandHeight, childForceExpandWidth;
        public RectOffset padding = new RectOffset(0, 0, 0, 0);
        public float spacing;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}

namespace TMPro
{
    public abstract class TMP_Text : UnityEngine.Behaviour
    {
        public string text = string.Empty;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
