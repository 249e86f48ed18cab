/*
 * Describes processing types in the dropdown. The tooltip is the description with its tags
 * stripped, the caption is the first line of that tooltip, and the icon comes from the type
 * itself. Any other object is passed to the Default descriptor.
 */
using BriveVik.Easymap.App.Analysen;
using BriveVik.Drawing;
using BriveVik.Common.UIElements;

namespace BriveVik.Easymap.App.Factories.Dialogs.PageSelectDropTableModeInternals
{
    /// <summary>
    /// Translate for the factory dropdown view
    /// </summary>
    internal class VerarbeitungstypUITypeDescriptor: UITypeDescriptor
    {
        #region Properties

        public static VerarbeitungstypUITypeDescriptor Instance { get; private set; } = new VerarbeitungstypUITypeDescriptor();

        #endregion

        #region Overides

        public override bool GetTypeDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage)
        {
            var vt = obj as AnalyseVerarbeitungstyp;
            if (vt == null)
            {
                return Default.GetTypeDescription(desc, obj, context, imageSize, noImage);
            }

            desc.ToolTipText = HtmlDescriptionExtractor.PrepareHtmlDescriptionForTooltip(vt.Description);
            // The caption comes from the cleaned tooltip, so "Kurz<BR>Lang" gives the caption
            // "Kurz" while the tooltip keeps both lines.
            desc.Caption = HtmlDescriptionExtractor.GetFirstLine(desc.ToolTipText);
            desc.SetIconProvider(vt, imageSize);
            return true;
        }

        #endregion
    }
}
