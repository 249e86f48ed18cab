/*
 * Provides a Panel that draws one MapScaleRange on its MapScale by handing both to
 * MaßstabsbereichPainter inside its Paint handler. The handler is attached in InitializeComponent,
 * and ResizeRedraw makes every resize repaint the whole bar. Nothing is drawn until both Range and
 * MapScale are set.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Maps.Providers.SpecialSupports;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Maps.Layout.Styles.UI
{
    [ToolboxItem(false)]
    public class MaßstabsbereichEditorControl : Panel
    {
        #region Constructors

        public MaßstabsbereichEditorControl()
        {
            // Without ResizeRedraw, a resize would only repaint the newly exposed strip and the
            // scaled bar would be left out of date.
            SetStyle(ControlStyles.ResizeRedraw, true);
            InitializeComponent();

        }

        #endregion

        #region Properties

        public MapScale MapScale { get;set; }
        public MapScaleRange Range { get; set; }

        #endregion

        #region Event Handlers

        private void MaßstabsbereichEditorControl_Paint(object sender, PaintEventArgs e)
        {
           if (Range == null || MapScale == null)
            {
                return;
            }
            MaßstabsbereichPainterArgs args = new MaßstabsbereichPainterArgs(MapScale, e.Graphics.FromGDI(),ClientRectangle.FromGDI(),
                BackColor.FromGDI(), ForeColor.FromGDI());
            // With exactly one range the painter uses ColorSingle and can mark a too-narrow range
            // as an error.
            args.Ranges = new[] { Range };

            MaßstabsbereichPainter.DrawMaßstabsbereich(args);
        }
        #endregion

        #region IDisposable
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Designer

        private IContainer components;

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MaßstabsbereichEditorControl));
            SuspendLayout();
            // 
            // MaßstabsbereichEditorControl
            // 
            resources.ApplyResources(this, "$this");
            Paint += MaßstabsbereichEditorControl_Paint;
            ResumeLayout(false);
        }


        #endregion
    }
}
