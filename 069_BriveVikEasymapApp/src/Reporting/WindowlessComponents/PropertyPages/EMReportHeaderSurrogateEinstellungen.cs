/*
 * Settings object shown in the property grid for a report header's TextElement. It reuses the base
 * text-element settings and changes only the ShowTextProperty value. Its type is registered with a
 * property-spec type-description provider.
 */
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;

namespace BriveVik.Easymap.App.Reporting.WindowlessComponents.PropertyPages {
    [DefaultResourceClass(typeof(Report_WindowlessComponents_PropertyPages_Resources))]
    public class EMReportHeaderSurrogateEinstellungen : TextElementSurrogateEinstellungen {
        /// <summary>
        /// The static constructor runs once before the type is first used, so the registration is
        /// in place before any instance is described.
        /// </summary>
        static EMReportHeaderSurrogateEinstellungen() { LtPropertySpecTypeDescriptionProvider.Register(typeof(EMReportHeaderSurrogateEinstellungen)); }

        public EMReportHeaderSurrogateEinstellungen(TextElement te) : base(te) {}

        /// <summary>
        /// The base class decides what the value 0 means for showing the text property.
        /// </summary>
        protected override int ShowTextProperty => 0;
    }
}
