/*
 * Creates RTF text elements that can only be inserted into Paper containers, with a default size
 * twice as wide as the base one. On initialisation, an element whose RTF still equals the built-in
 * placeholder template is rewritten. The new text uses the default font name and size and the
 * configured default text, and the element gets a transparent fill.
 */
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Special;
using System.ComponentModel;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents
{
    [Browsable(true)]
    public class RTFTextFactory : EMElementFactory<EMRTFTextElement, RTFTextControlUI>
    {
        public RTFTextFactory()
        {
            m_InitalMeasurementTgtLocation = ElementFactory.DefaultInitalMeasurementTgtLocation;
        }

        public override SizeF GetDefaultRootSize(WindowlessContainer ce)
        {
            SizeF sz = base.GetDefaultRootSize(ce);
            // Only the width doubles; e.g. a base size of 100×40 becomes 200×40.
            sz.Width *= 2;
            return sz;
        }

        private static string GetDefaultRtfContent(Font f)
        {
            string rtf = "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1031{\\fonttbl{\\f0\\fswiss\\fcharset0 Arial;}}\\viewkind4\\uc1\\pard\\f0\\fs20 [Text]\\par}";
            rtf = rtf.Replace("Arial", f.Name);
            // RTF \fs counts half-points, so the point size is doubled and rounded: 10 pt gives
            // \fs20, 10.5 pt gives \fs21, and a 0.3 pt font still yields \fs1 through the Max
            // clamp.
            int sz = System.Math.Max(1, (int)System.Math.Round(2 * f.SizeInPoints));
            rtf = rtf.Replace("\\fs20", string.Format("\\fs{0}", sz));
            return rtf;
        }

        protected override void InitWithAppDefaults(WindowlessComponent wc)
        {
            base.InitWithAppDefaults(wc);
            RTFTextElement rt = wc as RTFTextElement;
            wc.BeginInit();
            if (rt != null)
            {
                // Only untouched placeholder content is replaced, so text that was already edited
                // or loaded is kept.
                if (rt.RTFText == "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1031{\\fonttbl{\\f0\\fswiss\\fcharset0 Arial;}}\\viewkind4\\uc1\\pard\\f0\\fs20 [Text]\\par}")
                {
                    string rtf = GetDefaultRtfContent(GlobalSettings.Current.DefaultFont);
                    // Backslashes must be escaped before braces, or the backslashes added for \{
                    // and \} would be doubled again; e.g. a{b} becomes a\{b\}.
                    string txt = GlobalSettings.Current.DefaultText.Replace("\\", "\\\\");
                    txt = txt.Replace("{", "\\{");
                    txt = txt.Replace("}", "\\}");

                    rtf = rtf.Replace("[Text]", txt);
                    rt.RTFText = rtf;
                }
            }
            // The fill is set even when wc isn't an RTFTextElement; EndInit closes the batch and
            // Invalidate then requests a repaint.
            wc.Fill = (Brush)PredefinedBrushes.Transparent;

            wc.EndInit();
            wc.Invalidate();
        }

        public override bool CanInsertInto(WindowlessContainer ce)
        {
            if (!base.CanInsertInto(ce))
            {
                return false;
            }
            return ce is Paper;
        }

        protected override IImage InternalGetIcon(IconProviderArgs args)
        {
            return RTFTextElement.GetStaticIcon(args);
        }
    }
}
