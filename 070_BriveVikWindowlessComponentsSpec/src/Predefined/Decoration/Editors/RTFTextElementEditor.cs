/*
 * Provides an in-place rich text editor for an RTFTextElement. InitializeEditingControl attaches
 * this control and a formatting toolbar to the element's host control, loads the element's RTF and
 * zoom, and positions both over the element. Each text change marks the value as changed and
 * re-runs UpdateControlPosition. That method re-fits the editor to the corrected location for the
 * current RTF and raises EditingControlRectangleChanged. The host calls ApplyEditingControlValue
 * to write the RTF back and DetachEditingControl to remove both controls, while Escape raises
 * EditingCanceled. m_Wc is the shared state: InitializeEditingControl sets it and
 * DetachEditingControl clears it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents.Editor;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.Graphics;
using BriveVik.Drawing.Winforms;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Properties;
using BriveVik.Services;
using System.Collections.Generic;
using BriveVik.Common.Controls.Textfields;
using BriveVik.Common.Controls.Boxes;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration.Editors
{
    /// <summary>
    /// Hidden from the designer toolbox; the editor is created in code by its host.
    /// </summary>
    [ToolboxItem(false)]
    public class RTFTextElementEditor : BaseWindowlessComponentEditorControl, IWindowlessComponentEditingControl
    {
        /// <summary>
        /// The edited element; set by InitializeEditingControl and set to null by
        /// DetachEditingControl.
        /// </summary>
        private RTFTextElement m_Wc;
        /// <summary>
        /// Last rectangle computed by UpdateControlPosition, returned through
        /// EditingControlRectangle.
        /// </summary>
        private Rectangle m_EditingControlRectangle;
        private bool m_EditingControlValueChanged;
        private IContainer components;
        private AdvRichTextBox textBox1;
        private Panel panel1;
        private TextBoxBausteinContextMenu contextMenuStripRtf;
        /// <summary>
        /// Formatting toolbar bound to textBox1; it is added to the host as a sibling of this
        /// editor, not as a child, and placed above it.
        /// </summary>
        private RTFBoxToolbar m_toolbar = new RTFBoxToolbar();

        public RTFTextElementEditor()
        {
            InitializeComponent();
        }

        public bool InitializeEditingControl(WindowlessComponent wc, Point activationPoint)
        {
            // Both checks throw before any field is assigned or any control is added.
            if (!(wc is RTFTextElement))
                throw new InvalidOperationException("Element ist kein RTFTextElement");

            if (!(wc.Control is System.Windows.Forms.Control))
                throw new InvalidOperationException("Host ist kein Control");

            Telemetry.LogAction("InitializeEditingControl", new Dictionary<string, string> { { "Type", GetType().FullName } }, null);

            m_Wc = (RTFTextElement)wc;
            try
            {
                // The text box background follows the element's fill: transparent becomes white
                // and alpha is forced to 255, so a half-transparent blue fill gives opaque blue.
                // If this throws ArgumentException, the box keeps its current background color.
                var col = CommonBrush.GetRepresentativeColor(m_Wc.Fill);
                if (col == BriveVik.Drawing.Color.Transparent)
                    col = BriveVik.Drawing.Color.White;
                col = BriveVik.Drawing.Color.FromArgb(255, col);
                textBox1.BackColor = col.ToGDI();
            }
            catch (ArgumentException)
            {
            }

            var hostControl = (System.Windows.Forms.Control)m_Wc.Control;
            hostControl.Controls.Add(this);
            this.Cursor = EditingControlCursor;

            m_toolbar.RichTextBox = textBox1;
            // Without docking, the toolbar keeps the Left and Top that UpdateControlPosition
            // assigns.
            m_toolbar.Dock = System.Windows.Forms.DockStyle.None;
            hostControl.Controls.Add(m_toolbar);
            m_toolbar.Cursor = EditingControlCursor;

            // Positions once before the RTF is loaded; loading it below can raise TextChanged,
            // which positions again for the real content.
            UpdateControlPosition();
            this.Focus();
            textBox1.Focus();
            textBox1.Rtf = m_Wc.RTFText;
            // Zoom follows the element's RTF-to-output scale, so edited text matches the size of
            // the drawn element.
            textBox1.ZoomFactor = ZoomFactor;
            textBox1.SelectAll();
            // Cleared last because the Rtf assignment above can raise TextChanged, which would
            // otherwise report an unedited value as changed.
            m_EditingControlValueChanged = false;
            return true;
        }

        public void DetachEditingControl()
        {
            // A second call finds m_Wc null and only sets it to null again.
            if (m_Wc != null)
            {
                var hostControl = (System.Windows.Forms.Control)m_Wc.Control;
                hostControl.Controls.Remove(this);
                hostControl.Controls.Remove(m_toolbar);
            }
            m_Wc = null;
        }

        /// <summary>
        /// Determines whether the hosting program (e.g. a DataGridView)
        /// should ignore any input key (e.g. CursorLeft).
        /// </summary>
        /// <param name="keyData">Flags describing a key</param>
        /// <param name="hostWantsInputKey">Flagt determining whether hosting program is interested in the key</param>
        /// <returns>True if the hosting program should ignore the key, otherwise false</returns>
        public bool EditingControlWantsInputKey(System.Windows.Forms.Keys keyData, bool hostWantsInputKey)
        {
            // Claims every key regardless of hostWantsInputKey, so cursor keys and Enter stay in
            // the editor.
            return true;
        }

        private float ZoomFactor
        {
            get
            {
                // Averages horizontal and vertical scale, so ScaleX 1.5 and ScaleY 0.5 give 1.0.
                // With no element, or if creating graphics or measuring throws, the zoom is 1.
                if (m_Wc == null)
                    return 1;

                var zf = 1f;
                try
                {
                    var g = BriveVik.Drawing.Winforms.Extensions.FromGDI(this.CreateGraphics());
                    try
                    {
                        // The graphics get the element's composite transform, so the measured
                        // scale includes the display transform.
                        g.Transform = m_Wc.CompositeTransform;
                        var scale = m_Wc.GetRTFToOutputScale(g);
                        zf = (scale.ScaleX + scale.ScaleY) / 2;
                    }
                    finally
                    {
                        g.Dispose();
                    }
                }
                catch
                {
                }
                return zf;
            }
        }
        private void UpdateControlPosition()
        {
            // Returns without moving anything when there is no element or its host is not a
            // Control.
            var hostControl = m_Wc?.Control as System.Windows.Forms.Control;
            if (hostControl == null)
                return; 

            var pWC = m_Wc.Location;
            // The corrected location depends on the current RTF, which is why every text change
            // re-runs this method.
            var pDisplay = m_Wc.GetCorrectedLocation(pWC, textBox1.Rtf);

            // Both parallelograms are mapped to display coordinates, and their bounds are rounded
            // up to whole rectangles.
            pWC = pWC.Transform(m_Wc.CompositeTransform);
            pDisplay = pDisplay.Transform(m_Wc.CompositeTransform);

            var rectDisplay = pDisplay.Bounds.Ceiling();
            var r = pWC.Bounds.Ceiling();
            rectDisplay = PreserveAnchor(r, rectDisplay, m_Wc?.Anchor ?? BriveVik.WindowlessComponents.Anchor.Middle);

            // The toolbar sits 5 pixels above the editor, with its left edge clamped at 0, so an
            // editor at X -12 puts the toolbar at Left 0.
            m_toolbar.Left = Math.Max(rectDisplay.X, 0);
            m_toolbar.Top = rectDisplay.Top - m_toolbar.Height - 5;
            this.Location = rectDisplay.Location.ToGDI();
            this.Size = rectDisplay.Size.ToGDI();
            textBox1.Width = rectDisplay.Width;
            textBox1.Height = rectDisplay.Height;
            Rectangle rect = rectDisplay;
            // The paint-over rectangle is the editor rectangle grown with Inflate(2, 2) and
            // shifted by (-1, -1); listeners are told afterwards.
            rect.Inflate(2, 2);
            rect.Offset(-1, -1);
            m_EditingControlRectangle = rect;
            if (EditingControlRectangleChanged != null)
                EditingControlRectangleChanged(this, EventArgs.Empty);
        }
        /// <summary>
        /// Gets the rectangle, that the host should paint 'over' (when WindowslessComponentEmbedDrawingMode.Active)
        /// </summary>
        public Rectangle EditingControlRectangle => m_EditingControlRectangle;

        /// <summary>
        /// Gets / sets a value determining, whether the value contained in the editing control
        /// has been changed by the user.
        /// </summary>
        public bool EditingControlValueChanged
        {
            get
            {
                return m_EditingControlValueChanged;
            }
            set
            {
                m_EditingControlValueChanged = value;
            }
        }

        /// <summary>
        /// Is called on end of editing prior applying the value by the host.
        /// </summary>
        /// <remarks>
        /// This method should apply the editing control value to the wc. (e.g in iPropertyHostSupport.SetPropertyValue)
        /// </remarks>
        public void ApplyEditingControlValue()
        {
            // Without an IInteractiveWindowlessHost the RTF is not written back. The assignment is
            // bracketed by BeginComponentAction, named with the caption, and EndComponentAction,
            // which runs even if the setter throws.
            if (!(m_Wc.Control is IInteractiveWindowlessHost iph))
                return;

            iph.BeginComponentAction(string.Format(Resources.AenderungAn0, m_Wc.Caption));
            try
            {
                m_Wc.RTFText = textBox1.Rtf;
            }
            finally
            {
                iph.EndComponentAction();
            }
        }

        /// <summary>
        /// Gets the cursor used for editing.
        /// </summary>
        public Cursor EditingControlCursor => Cursors.Default;

        /// <summary>
        /// Gets the edited component.
        /// </summary>
        public WindowlessComponent WindowlessComponent => m_Wc;

        /// <summary>
        /// Raised, when the editor rectangle has changed
        /// </summary>
        public event EventHandler EditingControlRectangleChanged;
        /// <summary>
        /// Raised, after the user has cancelled the editing.
        /// </summary>
        /// <remarks>
        /// The hosting programm simply should invalidate the old editing control rect.
        /// </remarks>
        public event EventHandler EditingCanceled;

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            // Each edit marks the value changed and refits the editor to the new content.
            m_EditingControlValueChanged = true;
            UpdateControlPosition();
        }

        private void EMTextElementEditor_KeyDown(object sender, KeyEventArgs e)
        {
            // Only a bare Escape cancels; with Shift, Ctrl or Alt held, nothing happens. This
            // handler is attached to both the text box and the editor itself.
            if (e.KeyCode == Keys.Escape && e.Modifiers == 0)
            {
                if (EditingCanceled != null)
                    EditingCanceled(this, EventArgs.Empty);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the toolbar along with the designer container and clears the subscriber
            // lists of both events.
            if (disposing && (components != null))
            {
                components.Dispose();
                m_toolbar.Dispose();
                EditingCanceled = null;
                EditingControlRectangleChanged = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout: the text box sits inside panel1 and starts with a hint text
        /// that InitializeEditingControl replaces. It has no border or scroll bars, accepts Tab and
        /// uses the custom context menu.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RTFTextElementEditor));
            this.panel1 = new System.Windows.Forms.Panel();
            this.textBox1 = new BriveVik.Common.Controls.Boxes.AdvRichTextBox();
            this.contextMenuStripRtf = new BriveVik.Common.Controls.Textfields.TextBoxBausteinContextMenu(this.components);
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.AccessibleDescription = null;
            this.panel1.AccessibleName = null;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackgroundImage = null;
            this.panel1.Controls.Add(this.textBox1);
            this.panel1.Font = null;
            this.panel1.Name = "panel1";
            // 
            // textBox1
            // 
            this.textBox1.AcceptsTab = true;
            this.textBox1.AccessibleDescription = null;
            this.textBox1.AccessibleName = null;
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.BackgroundImage = null;
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.ContextMenuStrip = this.contextMenuStripRtf;
            this.textBox1.DetectUrls = false;
            this.textBox1.Font = null;
            this.textBox1.HideSelection = false;
            this.textBox1.Name = "textBox1";
            this.textBox1.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.textBox1.SelectionAlignmentAdv = BriveVik.Common.Controls.Boxes.TextAlign.Left;
            this.textBox1.Text = Resources.Freihandtext_Hints;
            this.textBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.EMTextElementEditor_KeyDown);
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            // 
            // contextMenuStripRtf
            // 
            this.contextMenuStripRtf.AccessibleDescription = null;
            this.contextMenuStripRtf.AccessibleName = null;
            resources.ApplyResources(this.contextMenuStripRtf, "contextMenuStripRtf");
            this.contextMenuStripRtf.BackgroundImage = null;
            this.contextMenuStripRtf.Font = null;
            this.contextMenuStripRtf.Name = "contextMenuStripRtf";
            this.contextMenuStripRtf.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.contextMenuStripRtf.Textbox = this.textBox1;
            // 
            // RTFTextElementEditor
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.panel1);
            this.Font = null;
            this.Name = "RTFTextElementEditor";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.EMTextElementEditor_KeyDown);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
