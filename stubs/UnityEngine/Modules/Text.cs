// Stand-in for Unity's text layout (UnityEngine): Font, TextGenerator, TextGenerationSettings, HorizontalWrapMode, VerticalWrapMode and RectOffset; glyphs are measured as half an em (Latin) or one em (others) wide.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Font : Object
    {
    }

    public enum HorizontalWrapMode
    {
        Wrap = 0,
        Overflow = 1,
    }

    public enum VerticalWrapMode
    {
        Truncate = 0,
        Overflow = 1,
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public float scaleFactor;
        public float lineSpacing;
        public Vector2 generationExtents;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize;
        public int resizeTextMaxSize;
    }

    public class TextGenerator
    {
        public int characterCountVisible { get; private set; }

        // Lays the text out; with best fit, at the largest size (from max down to min) whose lines fit the height.
        public bool PopulateWithErrors(string str, TextGenerationSettings settings, GameObject context)
        {
            int size = settings.resizeTextForBestFit ? settings.resizeTextMaxSize : settings.fontSize;
            while (true)
            {
                characterCountVisible = Layout(str, settings, size).visible;
                if (!settings.resizeTextForBestFit || characterCountVisible >= (str ?? "").Length || size <= settings.resizeTextMinSize) break;
                size--;
            }
            return true;
        }

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            settings.horizontalOverflow = HorizontalWrapMode.Overflow;
            return Layout(str, settings, settings.fontSize).width;
        }

        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            settings.verticalOverflow = VerticalWrapMode.Overflow;
            return Layout(str, settings, settings.fontSize).height;
        }

        // Breaks at newlines and, when wrapping, before the character that would cross the width; counts the characters on lines within the height.
        static (int visible, float width, float height) Layout(string str, TextGenerationSettings s, int fontSize)
        {
            str = str ?? "";
            float size = fontSize * (s.scaleFactor > 0f ? s.scaleFactor : 1f);
            float lineHeight = size * (s.lineSpacing > 0f ? s.lineSpacing : 1f), x = 0f, widest = 0f;
            List<int> lineEnds = new List<int>();
            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                if (c == '\n') { lineEnds.Add(i + 1); x = 0f; continue; }
                float advance = size * (c < 0x100 ? 0.5f : 1f);
                if (s.horizontalOverflow == HorizontalWrapMode.Wrap && x > 0f && x + advance > s.generationExtents.x)
                {
                    lineEnds.Add(i);
                    x = 0f;
                }
                x += advance;
                widest = Mathf.Max(widest, x);
            }
            lineEnds.Add(str.Length);
            int visible = str.Length;
            if (s.verticalOverflow == VerticalWrapMode.Truncate && lineHeight > 0f)
            {
                int fit = (int)(s.generationExtents.y / lineHeight + 0.001f);
                if (fit < lineEnds.Count) visible = fit == 0 ? 0 : lineEnds[fit - 1];
            }
            return (visible, widest, lineEnds.Count * lineHeight);
        }
    }

    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }
    }
}
