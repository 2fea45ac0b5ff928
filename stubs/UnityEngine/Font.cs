// Stand-in for the Unity engine's Font, FontStyle and TextGenerator: text is laid out with a simple
// metric (Latin glyphs half the font size wide, CJK and full-width glyphs a full em) and word wrapping.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Font : Object
    {
        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }

    public enum HorizontalWrapMode
    {
        Wrap = 0,
        Overflow = 1
    }

    public enum VerticalWrapMode
    {
        Truncate = 0,
        Overflow = 1
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public float lineSpacing;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;
        /// <summary>Size of the box the text is laid out in.</summary>
        public Vector2 generationExtents;
    }

    public sealed class TextGenerator
    {
        /// <summary>Characters on the lines that fit the box (all of them when vertical overflow is allowed).</summary>
        public int characterCountVisible { get; private set; }

        public bool Populate(string str, TextGenerationSettings settings)
        {
            List<int> lines = Layout(str ?? "", settings);
            int count = lines.Count;
            if (settings.verticalOverflow == VerticalWrapMode.Truncate)
            {
                count = Mathf.Min(count, Mathf.FloorToInt(settings.generationExtents.y / LineHeight(settings) + 0.001f));
            }
            int visible = 0;
            for (int i = 0; i < count; i++)
            {
                visible += lines[i];
            }
            characterCountVisible = visible;
            return true;
        }

        internal static float LineHeight(TextGenerationSettings settings)
        {
            float spacing = settings.lineSpacing <= 0f ? 1f : settings.lineSpacing;
            return Mathf.Max(1, settings.fontSize) * 1.15f * spacing;
        }

        internal static float GlyphWidth(char c, int fontSize)
        {
            if (c == ' ')
            {
                return fontSize * 0.3f;
            }
            bool wide = (c >= 0x1100 && c <= 0x11FF) || (c >= 0x2E80 && c <= 0xA4CF) || (c >= 0xAC00 && c <= 0xD7A3)
                || (c >= 0xF900 && c <= 0xFAFF) || (c >= 0xFE30 && c <= 0xFE4F) || (c >= 0xFF00 && c <= 0xFF60)
                || (c >= 0xFFE0 && c <= 0xFFE6);
            return wide ? fontSize : fontSize * 0.55f;
        }

        /// <summary>Width of the longest line of str, without wrapping.</summary>
        internal static float MeasureWidth(string str, int fontSize)
        {
            float best = 0f, width = 0f;
            foreach (char c in str ?? "")
            {
                if (c == '\n')
                {
                    best = Mathf.Max(best, width);
                    width = 0f;
                    continue;
                }
                width += GlyphWidth(c, fontSize);
            }
            return Mathf.Max(best, width);
        }

        /// <summary>Breaks str into lines (at newlines, and at spaces or between CJK glyphs when wrapping); returns the character count of each line.</summary>
        internal static List<int> Layout(string str, TextGenerationSettings settings)
        {
            List<int> lines = new List<int>();
            bool wrap = settings.horizontalOverflow == HorizontalWrapMode.Wrap;
            float maxWidth = settings.generationExtents.x;
            int lineStart = 0, lastBreak = -1;
            float width = 0f;
            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                if (c == '\n')
                {
                    lines.Add(i + 1 - lineStart);
                    lineStart = i + 1;
                    lastBreak = -1;
                    width = 0f;
                    continue;
                }
                float w = GlyphWidth(c, settings.fontSize);
                if (wrap && width + w > maxWidth && i > lineStart && c != ' ')
                {
                    // Break after the last space or wide glyph, else (one long word) right here.
                    int breakAt = lastBreak >= lineStart ? lastBreak + 1 : i;
                    lines.Add(breakAt - lineStart);
                    lineStart = breakAt;
                    lastBreak = -1;
                    width = 0f;
                    for (int j = lineStart; j < i; j++)
                    {
                        width += GlyphWidth(str[j], settings.fontSize);
                    }
                }
                width += w;
                if (c == ' ' || w >= settings.fontSize)
                {
                    lastBreak = i;
                }
            }
            if (lineStart < str.Length || lines.Count == 0)
            {
                lines.Add(str.Length - lineStart);
            }
            return lines;
        }
    }
}
