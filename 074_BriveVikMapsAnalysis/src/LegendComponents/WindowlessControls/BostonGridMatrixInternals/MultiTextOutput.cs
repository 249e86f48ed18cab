/*
 * Collects text labels with their positions and draws them together. Entries are kept in a HashSet
 * with value equality on text and location, so the same text added twice at the same point is
 * drawn once. The set's enumeration order is unspecified. Draw applies the same font, brush,
 * format and rotation to every entry.
 */
namespace BriveVik.Maps.Analysis.LegendComponents.WindowlessControls.BostonGridMatrixInternals
{
    using BriveVik.Common.Graphics.Text;
    using BriveVik.Common.Graphics.Transformation;
    using BriveVik.Drawing;
    using System.Collections.Generic;

    class MultiTextOutput
    {
        class _TextEntry
        {
            public string Text { get; set; }
            public PointF Location { get; set; }
            /// <summary>
            /// Both text and location must match; this is what lets the HashSet drop repeated
            /// labels.
            /// </summary>
            public override bool Equals(object obj)
            {
                var te = obj as _TextEntry;
                if (te == null)
                {
                    return false;
                }
                return object.Equals(te.Text, Text) && object.Equals(te.Location, Location);
            }
            public override int GetHashCode()
            {
                var hc = 4817778;
                hc ^= Text?.GetHashCode() ?? 0;
                hc ^= Location.GetHashCode();
                return hc;
            }
        }

        public void Add(string text, PointF location)
        {
            _textEntries.Add(new _TextEntry
            {
                Text = text,
                Location = location
            });
        }

        HashSet<_TextEntry> _textEntries = new HashSet<_TextEntry>();

        public void Clear()
        {
            _textEntries.Clear();
        }

        public void Draw(IGraphics g, Font f, Brush b, StringFormat sf, float rotation)
        {
            foreach (var te in _textEntries)
            {
                // A rotation of exactly 0 skips the rotation scope entirely.
                if (rotation == 0)
                {
                    TextPaint.Draw(g, te.Text, f, b, te.Location, sf);
                }
                else
                {
                    // For any other angle, each label gets its own RotationSection anchored at its
                    // location, and that section is disposed right after the label is drawn.
                    using (new RotationSection(g, te.Location, rotation))
                    {
                        TextPaint.Draw(g, te.Text, f, b, te.Location, sf);
                    }
                }
            }
        }
    }
}
