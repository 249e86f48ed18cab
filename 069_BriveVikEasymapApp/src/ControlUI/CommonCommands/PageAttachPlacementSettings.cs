/*
 * Wizard page that pairs a component selection list with a settings grid holding an alignment
 * value and a spacing value. The constructor gives both grid items their defaults, editors and
 * converters. The public properties pass straight through to the inner selection page or read and
 * write the grid values.
 */
using BriveVik.Common.Controls.Wizard;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.WindowlessComponents;
using BriveVik.Common.Graphics;
using BriveVik.Easymap.App.Dialogs.SelectWindowlessComponents;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.Graphics.Metric;
using AnchorStyles = BriveVik.Drawing.AnchorStyles;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands
{
    public partial class PageAttachPlacementSettings : WizardPage
    {
        public PageAttachPlacementSettings()
        {
            InitializeComponent();
            // Alignment starts as AnchorStyles.Ignored and spacing as 0.1 mm. The AnchorStyle and
            // Buffer getters cast PropertyValue directly, so it must keep holding these types or
            // the cast throws.
            settingsGridItemAusrichtung.PropertyValue = AnchorStyles.Ignored;
            settingsGridItemAusrichtung.Editor = new AnchorStylesEditorWinforms();
            settingsGridItemAusrichtung.Converter = new AnchorStylesTypeConverter();

            settingsGridItemAbstand.PropertyValue = new MetricFloat(0.1f, MetricUnit.MM);
            settingsGridItemAbstand.Converter = new MetricFloatConverter();
        }
        public override Size GetPreferredSize(Size proposedSize)
        {
            // The size is computed from this page with a fixed 590 by 340 size, and proposedSize
            // is not used.
            return Common.Controls.Containers.PreferredSizeCalculations.CalcMinimumSizeFixed(this, new Size(590, 340));
        }
        public bool Multiselect
        {
            get { return this.pageSelectWindowlessComponents1.Multiselect; }
            set { this.pageSelectWindowlessComponents1.Multiselect = value; }
        }
        public void AddComponent(ILTComponent c, bool bCheck)
        {
            this.pageSelectWindowlessComponents1.AddComponent(c, bCheck);
        }
        public List<ILTComponent> Items
        {
            get { return pageSelectWindowlessComponents1.Items; }
        }
        public List<ILTComponent> Selection
        {
            get { return pageSelectWindowlessComponents1.Selection; }
        }
        public AnchorStyles AnchorStyle
        {
            get { return (AnchorStyles)( this.settingsGridItemAusrichtung.PropertyValue ); }
            set { this.settingsGridItemAusrichtung.PropertyValue = value; }
        }
        public MetricFloat Buffer
        {
            get { return (MetricFloat)( this.settingsGridItemAbstand.PropertyValue ); }
            set { this.settingsGridItemAbstand.PropertyValue = value; }
        }
    }
}
