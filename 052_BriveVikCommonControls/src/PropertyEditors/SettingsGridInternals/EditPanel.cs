/*
 * Builds a one-row value editor from six optional parts laid out in a TableLayoutPanel: an image,
 * a textbox, a spin button, a label, a combo box and a dialog button. Each Show* property hides or
 * restores its column by changing that column's style. The Text setter pushes the stored value
 * into whichever parts are shown, and textbox edits flow back through TextChanged; textbox
 * commits, combo selection and button clicks are re-raised as this panel's own events. Combo items
 * are rebound from DropDownEntries only when marked stale. PerformClick forwards a screen-point
 * click to the child underneath, and DrawControls paints the shown parts onto an outside Graphics.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.Buttons;
using BriveVik.Common.Controls.Textfields;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Theming.Winforms;
using BriveVik.WinApi;
using Image = System.Drawing.Image;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;

namespace BriveVik.Common.Controls.PropertyEditors.SettingsGridInternals; 

public class EditPanel : UserControl
   {
      /// <summary>
      /// Indexes into tableLayoutPanel1.ColumnStyles and _defaultSizeTypes; each must match the
      /// column its control is added to in InitializeComponent.
      /// </summary>
      const int ColImage = 0;
      const int ColTextbox = 1;
      const int ColNumericUpDown = 2;
      const int ColLabel = 3;
      const int ColCombobox = 4;
      const int ColDlgButton = 5;

      /// <summary>
      /// Runs once before any instance exists and excludes the type from AmbientColorTheming;
      /// colors reach the children through OnBackColorChanged and OnForeColorChanged instead.
      /// </summary>
      static EditPanel()
      {
         AmbientColorTheming.ExceptFromTheming(typeof(EditPanel));
      }

      /// <summary>
      /// Set at the start of Dispose and checked by the deferred auto drop-down, which can run
      /// after the panel is gone.
      /// </summary>
      bool _Disposed;
      Image _image;
      Size _imageScalingSize = new Size(20, 16);
      /// <summary>
      /// Each column's size type captured right after InitializeComponent, so SetColumnVisible can
      /// restore it: Percent for columns 1 and 3, and AutoSize (the ColumnStyle() default) for the
      /// others.
      /// </summary>
      SizeType[] _defaultSizeTypes;

      string _currentTextValue;
      /// <summary>
      /// True only after AquireTextboxContexmenu installed a menu; Dispose frees the textbox menu
      /// only in that case.
      /// </summary>
      bool _disposeTextBoxContextMenuStrip;

      /// <summary>
      /// Starts true so the first UpdateComboItems binds the data source.
      /// </summary>
      bool _mustUpdateComboItems = true;
      DropDownEntryCollection _dropDownEntries;
      DropDownEntry _selectedEntry;
      /// <summary>
      /// True from DropDownClosed until a deferred action clears it; label clicks in that window
      /// schedule no auto drop-down.
      /// </summary>
      bool _dropDownClosing;
      /// <summary>
      /// Nonzero while InternalPerformClick sends synthetic mouse messages, so a nested
      /// PerformClick returns at once.
      /// </summary>
      int _InAutoEditItem;
      /// <summary>
      /// Set by a label Click and cleared by a DoubleClick; the deferred action opens the list only
      /// if it is still set when it runs.
      /// </summary>
      bool _showDeferredAutoDropDown;

      IContainer components;
      TableLayoutPanel tableLayoutPanel1;
      Panel panelImage;
      Panel panelTextboxHolder;
      EditCommit textBoxEditProperty;
      TextBoxSpinButton spinButton;
      EditPanelComboBox imageComboBox;
      EditPanelButton buttonShowDialog;
      EditPanelLabel labelPropertyValue;
      ContextMenuStrip contextMenuStripLabel;
      ToolStripMenuItem kopierenToolStripMenuItem;

      /// <summary>
      /// InitializeComponent must run first because _defaultSizeTypes reads the column styles it
      /// creates. The dialog button takes the scroll bar arrow width, and its height is scaled by
      /// the DPI factor (factor 1.5 turns 22 into 33); the combo and spin button reuse that width.
      /// </summary>
      public EditPanel()
      {
         InitializeComponent();

         kopierenToolStripMenuItem.Text = Resources.TextKopieren;

         _defaultSizeTypes = tableLayoutPanel1.ColumnStyles.Cast<ColumnStyle>()
                                                           .Select(_cs => _cs.SizeType)
                                                           .ToArray();

         var scaleFactor = HighDPIExtensionMethods.GetAutoScaleFactor(IntPtr.Zero);
         buttonShowDialog.Width = SystemInformation.HorizontalScrollBarArrowWidth;
         buttonShowDialog.Height = (int)(buttonShowDialog.Height * scaleFactor.Height);

         imageComboBox.Width = buttonShowDialog.Width;
         imageComboBox.Descriptor = DropDownEntryUIDescriptor.Instance;

         spinButton.Width = buttonShowDialog.Width;
         spinButton.Height = tableLayoutPanel1.Height;
      }

      public event EventHandler ItemEnter;

      /// <summary>
      /// Children's MouseEnter events are routed here, so sender is the child control, not this
      /// panel.
      /// </summary>
      protected virtual void OnItemEnter(object sender, EventArgs e)
      {
         ItemEnter?.Invoke(sender, e);
      }

      /// <summary>
      /// The flag is set first and ItemEnter subscribers are dropped; the label's context menu
      /// belongs to components and is freed with it.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         _Disposed = true;

         ItemEnter = null;

         if (disposing && _disposeTextBoxContextMenuStrip)
         {
            textBoxEditProperty.ContextMenuStrip?.Dispose();
            textBoxEditProperty.ContextMenuStrip = null;
         }

         if (disposing && components != null)
         {
            components.Dispose();
         }

         base.Dispose(disposing);
      }

      [DefaultValue(null)]
      public Image Image
      {
         get
         {
            return _image;
         }
         set
         {
            if (_image == value)
               return;
            _image = value;
            if (panelImage.Visible)
               panelImage.Invalidate();
         }
      }

      /// <summary>
      /// The panel is 2 px wider than the image, e.g. 20x16 gives a 22 px column; no repaint is
      /// requested here.
      /// </summary>
      public Size ImageScalingSize
      {
         get
         {
            return _imageScalingSize;
         }
         set
         {
            _imageScalingSize = value;
            panelImage.Width = _imageScalingSize.Width + 2;
         }
      }

      /// <summary>
      /// True when any of the six columns counts as visible under IsColumnVisible.
      /// </summary>
      public bool SomethingVisible
      {
         get
         {
            for (var n = 0; n < tableLayoutPanel1.ColumnCount; n++)
            {
               if (IsColumnVisible(n))
                  return true;
            }
            return false;
         }
      }

      /// <summary>
      /// Only an Absolute column of width 0 counts as hidden; Percent and AutoSize columns always
      /// count as visible.
      /// </summary>
      bool IsColumnVisible(int n)
      {
         var cs = tableLayoutPanel1.ColumnStyles[n];
         return cs.SizeType != SizeType.Absolute || (cs.Width > 0f);
      }

      /// <summary>
      /// ColumnStyles[n] is the live style object, so editing it changes the layout. Showing
      /// restores the saved size type with width 50, which only matters for the two Percent columns
      /// (50/50 split); hiding collapses the column to Absolute 0.
      /// </summary>
      void SetColumnVisible(int n, bool b)
      {
         var cs = tableLayoutPanel1.ColumnStyles[n];
         if (b)
         {
            cs.SizeType = _defaultSizeTypes[n];
            cs.Width = 50f;
         }
         else
         {
            cs.SizeType = SizeType.Absolute;
            cs.Width = 0f;
         }
      }

      /// <summary>
      /// ShowImage is re-read after the column changed, so the textbox left margin becomes 3 with
      /// the image and 5 without.
      /// </summary>
      [DefaultValue(true)]
      public bool ShowImage
      {
         get
         {
            return IsColumnVisible(ColImage);
         }
         set
         {
            if (value == ShowImage)
               return;

            panelImage.Visible = value;
            SetColumnVisible(ColImage, value);
            var r = textBoxEditProperty.Margin;
            r.Left = ShowImage ? 3 : 5;
            textBoxEditProperty.Margin = r;
         }
      }

      /// <summary>
      /// Stretches the spin button, label and image panel to the table height minus their vertical
      /// margins before the base layout runs; with height 24 the label (margin 2 top, 0 bottom)
      /// becomes 22.
      /// </summary>
      protected override void OnLayout(LayoutEventArgs e)
      {
         spinButton.Height = tableLayoutPanel1.Height - spinButton.Margin.Vertical;
         labelPropertyValue.Height = tableLayoutPanel1.Height - labelPropertyValue.Margin.Vertical;
         panelImage.Height = tableLayoutPanel1.Height - panelImage.Margin.Vertical;
         base.OnLayout(e);
      }

      /// <summary>
      /// _currentTextValue is the stored value; the setter copies it only into parts that are
      /// shown. The label gets it through NoPrefix, and the combo selects the first entry with
      /// equal Text, or nothing when none matches.
      /// </summary>
      [DefaultValue(null)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public override string Text
      {
         get
         {
            return _currentTextValue;
         }
         set
         {
            _currentTextValue = value;

            if (ShowTextbox)
               textBoxEditProperty.Text = value;
            if (ShowLabel)
               labelPropertyValue.Text = value.NoPrefix();
            if (ShowComboBox)
            {
               SelectedEntry = DropDownEntries.Where(_e => (_e.Text == value)).FirstOrDefault();
            }
         }
      }

      /// <summary>
      /// Hiding the holder hides the textbox with it, which the assertion checks through the
      /// textbox's own Visible.
      /// </summary>
      [DefaultValue(true)]
      public bool ShowTextbox
      {
         get
         {
            return IsColumnVisible(ColTextbox);
         }
         set
         {
            if (value == ShowTextbox)
               return;

            panelTextboxHolder.Visible = value;
            TraceHelper.Assert(textBoxEditProperty.Visible == panelTextboxHolder.Visible);

            SetColumnVisible(ColTextbox, value);
         }
      }

      /// <summary>
      /// The factory receives the textbox, and its menu is then freed by this panel's Dispose; a
      /// null factory leaves the current menu and flag unchanged.
      /// </summary>
      internal void AquireTextboxContexmenu(Func<TextBox, ContextMenuStrip> contextMenuFactory)
      {
         if (contextMenuFactory == null)
            return;

         textBoxEditProperty.ContextMenuStrip = contextMenuFactory.Invoke(textBoxEditProperty);

         _disposeTextBoxContextMenuStrip = true;
      }

      public bool ShowPassword
      {
         get
         {
            return textBoxEditProperty.UseSystemPasswordChar;
         }
         set
         {
            textBoxEditProperty.UseSystemPasswordChar = value;
         }
      }

      /// <summary>
      /// The textbox copies the holder's color, which follows BackColor; DrawControls fills the
      /// holder only when its color differs from BackColor.
      /// </summary>
      void SetTextboxBkColor()
      {
         panelTextboxHolder.BackColor = BackColor;
         textBoxEditProperty.BackColor = panelTextboxHolder.BackColor;
      }

      [DefaultValue(true)]
      public bool ShowLabel
      {
         get
         {
            return IsColumnVisible(ColLabel);
         }
         set
         {
            if (value == ShowLabel)
               return;

            labelPropertyValue.Visible = value;
            SetColumnVisible(ColLabel, value);
         }
      }

      /// <summary>
      /// The spin button is linked to the textbox in InitializeComponent; while it is shown the
      /// textbox commits on every change of its Text property.
      /// </summary>
      [DefaultValue(true)]
      public bool ShowUpDown
      {
         get
         {
            return IsColumnVisible(ColNumericUpDown);
         }
         set
         {
            if (value == ShowUpDown)
               return;

            spinButton.Visible = value;

            textBoxEditProperty.FireCommitEventAtTextPropertyChange = value;

            SetColumnVisible(ColNumericUpDown, value);
         }
      }

      [DefaultValue(0)]
      public int UpDownMinimum
      {
         get
         {
            return spinButton.MinimumValue;
         }
         set
         {
            spinButton.MinimumValue = value;
         }
      }

      [DefaultValue(100)]
      public int UpDownMaximum
      {
         get
         {
            return spinButton.MaximumValue;
         }
         set
         {
            spinButton.MaximumValue = value;
         }
      }

      [DefaultValue(true)]
      public bool ShowDialogButton
      {
         get
         {
            return IsColumnVisible(ColDlgButton);
         }
         set
         {
            if (value == ShowDialogButton)
               return;

            buttonShowDialog.Visible = value;

            SetColumnVisible(ColDlgButton, value);
         }
      }

      public enum DialogButtonLabels
      {
         ShowDialog,
         ShowDropDown
      }

      /// <summary>
      /// Read back from the button text: only EditPanelButton.DropDownArrow reads as ShowDropDown,
      /// any other text as ShowDialog.
      /// </summary>
      public DialogButtonLabels DialogButtonLabel
      {
         get
         {
            return (buttonShowDialog.Text == EditPanelButton.DropDownArrow) ? DialogButtonLabels.ShowDropDown : DialogButtonLabels.ShowDialog;
         }
         set
         {
            switch (value)
            {
               case DialogButtonLabels.ShowDialog:
                  buttonShowDialog.Text = "...";
                  break;
               default:
                  buttonShowDialog.Text = EditPanelButton.DropDownArrow;
                  break;
            }
         }
      }

      /// <summary>
      /// The getter reads only the button, while the setter applies the value to both the button
      /// and the combo.
      /// </summary>
      public bool UseTheming
      {
         get
         {
            return buttonShowDialog.UseTheming;
         }
         set
         {
            buttonShowDialog.UseTheming = value;
            imageComboBox.UseTheming = value;
         }
      }

      void CreateDropDownEntryCollection()
      {
         _dropDownEntries = new DropDownEntryCollection(this);
         _dropDownEntries.Changed += _dropDownEntries_Changed;
      }

      void _dropDownEntries_Changed(object sender, EventArgs e)
      {
         InvalidateComboItems();
         imageComboBox.Invalidate();
      }

      /// <summary>
      /// Created on first access; its Changed event marks the combo items stale and repaints, but
      /// the items are rebound only by the next UpdateComboItems.
      /// </summary>
      public DropDownEntryCollection DropDownEntries
      {
         get
         {
            if (_dropDownEntries == null)
               CreateDropDownEntryCollection();

            return _dropDownEntries;
         }
      }

      /// <summary>
      /// Items are rebound before selecting so the entry is already in the combo's data source.
      /// </summary>
      public DropDownEntry SelectedEntry
      {
         get
         {
            return _selectedEntry;
         }
         set
         {
            _selectedEntry = value;
            UpdateComboItems();
            if (_selectedEntry == null)
            {
               imageComboBox.SelectedItem = null;
            }
            else
            {
               imageComboBox.SelectedItem = _selectedEntry;
            }
         }
      }

      [DefaultValue(true)]
      public bool ShowComboBox
      {
         get
         {
            return IsColumnVisible(ColCombobox);
         }
         set
         {
            if (value == ShowComboBox)
               return;

            imageComboBox.Visible = value;

            SetColumnVisible(ColCombobox, value);
         }
      }

      /// <summary>
      /// When true and the combo is shown, label clicks and PerformClick hits on the label toggle
      /// the drop-down.
      /// </summary>
      public bool AutoDropDownComboBox { get; set; }

      public int DropDownWidth
      {
         get
         {
            return imageComboBox.DropDownWidth;
         }
         set
         {
            imageComboBox.DropDownWidth = value;
         }
      }

      /// <summary>
      /// Commits only when the textbox column is shown and the textbox itself is visible.
      /// </summary>
      public void ForceCommit()
      {
         if (ShowTextbox && textBoxEditProperty.Visible)
         {
            textBoxEditProperty.ForceCommit();
         }
      }

      public event EventHandler EditCommited;

      /// <summary>
      /// Commits are forwarded only while the textbox is visible, with this panel as sender.
      /// </summary>
      void textBoxEditProperty_CommitChange(object sender, EventArgs e)
      {
         if (textBoxEditProperty.Visible && EditCommited != null)
            EditCommited(this, EventArgs.Empty);
      }

      public event EventHandler ShowDialogClick;

      void buttonShowDialog_Click(object sender, EventArgs e)
      {
         if (ShowDialogClick != null)
            ShowDialogClick(this, EventArgs.Empty);
      }

      /// <summary>
      /// The image is drawn at ImageScalingSize and centred; a 20x16 image in a 22x24 panel lands
      /// at X=1, Y=4.
      /// </summary>
      void panelImage_Paint(object sender, PaintEventArgs e)
      {
         if (Image == null)
            return;

         var r = new Rectangle(Point.Empty, ImageScalingSize);
         r.X = (panelImage.Width - r.Width) / 2;
         r.Y = (panelImage.Height - r.Height) / 2;

         e.Graphics.DrawImage(Image, r);
      }

      void panelTextboxHolder_Paint(object sender, PaintEventArgs e)
      {
         DrawTextboxHolderBorder(e.Graphics, panelTextboxHolder.ClientRectangle);
      }

      void DrawTextboxHolderBorder(System.Drawing.Graphics g, Rectangle r)
      {
      }

      public event EventHandler SelectedIndexChanged;

      /// <summary>
      /// _selectedEntry always follows the combo, but SelectedIndexChanged is raised only while the
      /// combo column is shown.
      /// </summary>
      void imageComboBox_SelectedIndexChanged(object sender, EventArgs e)
      {
         _selectedEntry = imageComboBox.SelectedItem as DropDownEntry;

         if (SelectedIndexChanged != null && ShowComboBox)
            SelectedIndexChanged(this, EventArgs.Empty);
      }

      void InvalidateComboItems()
      {
         _mustUpdateComboItems = true;
      }

      /// <summary>
      /// Resetting DataSource can change the selection, so the previous item is reselected when the
      /// new collection still contains it.
      /// </summary>
      void UpdateComboItems()
      {
         if (!_mustUpdateComboItems) return;

         var sel = imageComboBox.SelectedItem;
         imageComboBox.DataSource = (IEnumerable)DropDownEntries;
         if (sel != null && DropDownEntries.Contains(sel))
            imageComboBox.SelectedItem = sel;
         _mustUpdateComboItems = false;
      }

      /// <summary>
      /// List images use ImageScalingSize only when the image column is shown, otherwise
      /// Size.Empty; stale items are rebound before the list opens.
      /// </summary>
      void imageComboBox_DropDown(object sender, CancelEventArgs e)
      {
         imageComboBox.DropDownImageSize = ShowImage ? ImageScalingSize : Size.Empty;
         UpdateComboItems();
      }

      void FinishDropDownClosing() { _dropDownClosing = false; }

      /// <summary>
      /// The flag stays true until the deferred action runs, so label clicks handled before then do
      /// not reopen the list.
      /// </summary>
      void imageComboBox_DropDownClosed(object sender, EventArgs e)
      {
         _dropDownClosing = true;
         Deferrer.EnqueueDeferredAction(FinishDropDownClosing, Deferrer.Priority.Low - 1000000);
      }

      /// <summary>
      /// Non-DropDownEntry items leave the supplied text unchanged.
      /// </summary>
      void imageComboBox_TextRequested(object sender, object item, ref string text)
      {
         var e = item as DropDownEntry;
         if (e != null)
         {
            text = e.Text;
         }
      }

      /// <summary>
      /// Entries without an ImageProvider yield a null image.
      /// </summary>
      void imageComboBox_ImageRequested(object sender, object item, BriveVik.Drawing.Size preferredSize, out BriveVik.Drawing.IImage image)
      {
         image = null;
         var e = item as DropDownEntry;
         if (e?.ImageProvider != null)
         {
            image = e.ImageProvider(preferredSize);
         }
      }

      /// <summary>
      /// Caps the auto-sizing combo at the panel's client size.
      /// </summary>
      protected override void OnResize(EventArgs e)
      {
         imageComboBox.MaximumSize = ClientSize;
         base.OnResize(e);
      }

      /// <summary>
      /// Children follow the panel's background; the button's colors are reset to Color.Empty
      /// instead.
      /// </summary>
      protected override void OnBackColorChanged(EventArgs e)
      {
         base.OnBackColorChanged(e);

         SetTextboxBkColor();

         spinButton.BackColor = BackColor;
         imageComboBox.BackColor = BackColor;
         imageComboBox.FlatAppearance.BorderColor = BackColor;
         labelPropertyValue.BackColor = BackColor;
         buttonShowDialog.BackColor = Color.Empty;
      }

      protected override void OnForeColorChanged(EventArgs e)
      {
         base.OnForeColorChanged(e);

         textBoxEditProperty.ForeColor = ForeColor;
         spinButton.ForeColor = ForeColor;
         buttonShowDialog.ForeColor = Color.Empty;
      }

      public void PerformClick(Point ptScreen)
      {
         InternalPerformClick(ptScreen);
      }

      /// <summary>
      /// Nested calls, points outside the client area and hits on nothing or on the table itself
      /// are ignored. A label hit only toggles the drop-down. Otherwise the child is focused and
      /// gets a synthetic button down and up at the point in its own coordinates; e.g. screen
      /// (500,300) over a child at screen (400,290) becomes (100,10).
      /// </summary>
      void InternalPerformClick(Point ptScreen)
      {
         if (_InAutoEditItem > 0)
            return;

         var ptClient = PointToClient(ptScreen);
         if (!ClientRectangle.Contains(ptClient))
            return;

         var hit = this.GetChildAtPointRecursive(ptClient);
         if (hit == null || hit == tableLayoutPanel1)
            return;

         if (hit is Label)
         {
            if (ShowComboBox && AutoDropDownComboBox)
               AutoDropDown();
            return;
         }

         hit.Focus();

         _InAutoEditItem++;
         try
         {
            ptClient = hit.PointToClient(ptScreen);
            Win32.SendLeftButtonDown(hit.Handle, ptClient.X, ptClient.Y);
            Win32.SendLeftButtonUp(hit.Handle, ptClient.X, ptClient.Y);
         }
         finally
         {
            _InAutoEditItem--;
         }
      }

      /// <summary>
      /// Only edits while the textbox is visible update the stored value returned by Text.
      /// </summary>
      void textBoxEditProperty_TextChanged(object sender, EventArgs e)
      {
         if (textBoxEditProperty.Visible)
            _currentTextValue = textBoxEditProperty.Text;
      }

      /// <summary>
      /// Rectangle.Union with an empty rectangle would stretch to the origin: Empty with
      /// (430,0,24,22) would give (0,0,454,22), so r2 is returned alone.
      /// </summary>
      static Rectangle RtUnion(Rectangle r1, Rectangle r2)
      {
         if (r1.IsEmpty)
            return r2;
         return Rectangle.Union(r1, r2);
      }

      /// <summary>
      /// Paints the shown parts shifted by topLeft, saving and restoring the Graphics state.
      /// drawSlight skips the textbox fill and forces flat button and arrow styles, which are
      /// restored after capture. The result is the union of the button and combo bounds in panel
      /// coordinates, without the offset, or Empty when neither is shown.
      /// </summary>
      public System.Drawing.Rectangle DrawControls(System.Drawing.Graphics g, System.Drawing.Point topLeft, bool drawSlight)
      {
         var ret = Rectangle.Empty;
         var state = g.Save();
         try
         {
            g.TranslateTransform(topLeft.X, topLeft.Y, MatrixOrder.Append);
            if (ShowTextbox && panelTextboxHolder.BackColor != BackColor && !drawSlight)
            {
               // The holder's client rectangle is mapped to panel coordinates through screen
               // coordinates.
               var r = RectangleToClient(panelTextboxHolder.RectangleToScreen(panelTextboxHolder.ClientRectangle));
               using (var b = new SolidBrush(panelTextboxHolder.BackColor))
                  g.FillRectangle(b, r);
               DrawTextboxHolderBorder(g, r);
            }
            if (ShowUpDown)
            {
               ControlCapture.Draw(spinButton, g, spinButton.Location);
            }
            if (ShowDialogButton)
            {
               var style = buttonShowDialog.ButtonDisplayStyle;
               buttonShowDialog.ButtonDisplayStyle = drawSlight ? EditPanelButton.ButtonDisplayStyles.ForceFlat : EditPanelButton.ButtonDisplayStyles.Default;
               ControlCapture.Draw(buttonShowDialog, g, buttonShowDialog.Location);
               buttonShowDialog.ButtonDisplayStyle = style;
               ret = RtUnion(ret, buttonShowDialog.Bounds);
            }
            if (ShowComboBox)
            {
               var style = imageComboBox.ArrowDisplayStyle;
               imageComboBox.ArrowDisplayStyle = drawSlight ? EditPanelComboBox.ArrowDisplayStyles.ForceFlat : EditPanelComboBox.ArrowDisplayStyles.Default;
               ControlCapture.Draw(imageComboBox, g, imageComboBox.Location);
               imageComboBox.ArrowDisplayStyle = style;
               ret = RtUnion(ret, imageComboBox.Bounds);
            }
         }
         finally
         {
            g.Restore(state);
         }
         return ret;
      }

      /// <summary>
      /// Holder bounds in panel coordinates, or Empty when the textbox column is hidden.
      /// </summary>
      internal System.Drawing.Rectangle GetTextboxBounds()
      {
         return (ShowTextbox ? RectangleToClient(panelTextboxHolder.RectangleToScreen(panelTextboxHolder.ClientRectangle)) : Rectangle.Empty);
      }

      /// <summary>
      /// The I-beam area is the holder extended 10 px above and below; a holder spanning Y 0..24
      /// answers for Y -10..34.
      /// </summary>
      internal System.Windows.Forms.Cursor GetHoverCursor(System.Drawing.Point pt)
      {
         if (ShowTextbox)
         {
            var r = RectangleToClient(panelTextboxHolder.RectangleToScreen(panelTextboxHolder.ClientRectangle));
            r.Inflate(0, 10);
            if (r.Contains(pt))
               return Cursors.IBeam;
         }
         return Cursors.Default;
      }

      void numericUpDown_CommitChange(object sender, EventArgs e)
      {
      }

      void numericUpDown_ValueChanged(object sender, EventArgs e)
      {
      }

      /// <summary>
      /// Cancels a pending auto drop-down if it has not yet run, then raises this panel's
      /// DoubleClick.
      /// </summary>
      void labelPropertyValue_DoubleClick(object sender, EventArgs e)
      {
         _showDeferredAutoDropDown = false;
         OnDoubleClick(e);
      }

      /// <summary>
      /// The drop-down is deferred rather than opened here so a following DoubleClick can cancel
      /// it.
      /// </summary>
      void labelPropertyValue_Click(object sender, EventArgs e)
      {
         if (ShowComboBox && AutoDropDownComboBox && !_dropDownClosing)
         {
            _showDeferredAutoDropDown = true;
            Deferrer.EnqueueDeferredAction(InternalShowDeferredAutoDropDown);
         }
      }

      /// <summary>
      /// The panel may be disposed before the deferred action runs.
      /// </summary>
      void InternalShowDeferredAutoDropDown()
      {
         if (!_Disposed && _showDeferredAutoDropDown)
            AutoDropDown();
      }

      /// <summary>
      /// Toggles the list: opens it when closed, closes it when open; nothing happens while the
      /// combo is not visible.
      /// </summary>
      void AutoDropDown()
      {
         TraceHelper.Assert(ShowComboBox);
         if (!imageComboBox.Visible)
            return;

         if (!imageComboBox.DroppedDown)
         {
            imageComboBox.ShowDropDown();
         }
         else
         {
            imageComboBox.HideDropDown();
         }
      }

      /// <summary>
      /// Clipboard.SetText rejects null or empty text, so an empty label copies nothing.
      /// </summary>
      void kopierenToolStripMenuItem_Click(object sender, EventArgs e)
      {
         if (!string.IsNullOrEmpty(labelPropertyValue.Text))
            Clipboard.SetText(labelPropertyValue.Text);
      }

      /// <summary>
      /// Builds one 100% row with six columns: columns 1 and 3 are Percent 50 and the others
      /// AutoSize. It also wires the child events, including every child's MouseEnter to
      /// OnItemEnter; the constructor then overrides some sizes.
      /// </summary>
      void InitializeComponent()
      {
         components = new Container();
         tableLayoutPanel1 = new TableLayoutPanel();
         panelImage = new Panel();
         panelTextboxHolder = new Panel();
         textBoxEditProperty = new EditCommit();
         spinButton = new TextBoxSpinButton();
         labelPropertyValue = new EditPanelLabel();
         contextMenuStripLabel = new ContextMenuStrip(components);
         kopierenToolStripMenuItem = new ToolStripMenuItem();
         imageComboBox = new EditPanelComboBox();
         buttonShowDialog = new EditPanelButton();
         tableLayoutPanel1.SuspendLayout();
         panelTextboxHolder.SuspendLayout();
         SuspendLayout();

         // tableLayoutPanel1
         tableLayoutPanel1.ColumnCount = 6;
         tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
         tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
         tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
         tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
         tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
         tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
         tableLayoutPanel1.Controls.Add(panelImage, 0, 0);
         tableLayoutPanel1.Controls.Add(panelTextboxHolder, 1, 0);
         tableLayoutPanel1.Controls.Add(spinButton, 2, 0);
         tableLayoutPanel1.Controls.Add(labelPropertyValue, 3, 0);
         tableLayoutPanel1.Controls.Add(imageComboBox, 4, 0);
         tableLayoutPanel1.Controls.Add(buttonShowDialog, 5, 0);
         tableLayoutPanel1.Dock = DockStyle.Fill;
         tableLayoutPanel1.Location = new Point(0, 0);
         tableLayoutPanel1.Margin = new Padding(0);
         tableLayoutPanel1.Name = "tableLayoutPanel1";
         tableLayoutPanel1.RowCount = 1;
         tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
         tableLayoutPanel1.Size = new Size(459, 24);
         tableLayoutPanel1.TabIndex = 0;

         // panelImage
         panelImage.Location = new Point(0, 0);
         panelImage.Margin = new Padding(0);
         panelImage.Name = "panelImage";
         panelImage.Size = new Size(41, 21);
         panelImage.TabIndex = 0;
         panelImage.Paint += panelImage_Paint;

         // panelTextboxHolder
         panelTextboxHolder.Controls.Add(textBoxEditProperty);
         panelTextboxHolder.Dock = DockStyle.Fill;
         panelTextboxHolder.Location = new Point(41, 0);
         panelTextboxHolder.Margin = new Padding(0);
         panelTextboxHolder.Name = "panelTextboxHolder";
         panelTextboxHolder.Padding = new Padding(5, 2, 1, 0);
         panelTextboxHolder.Size = new Size(177, 24);
         panelTextboxHolder.TabIndex = 1;
         panelTextboxHolder.Paint += panelTextboxHolder_Paint;

         // textBoxEditProperty
         textBoxEditProperty.BorderStyle = BorderStyle.None;
         textBoxEditProperty.Dock = DockStyle.Top;
         textBoxEditProperty.InputFormat = EditCommitFormat.String;
         textBoxEditProperty.Location = new Point(5, 2);
         textBoxEditProperty.Name = "textBoxEditProperty";
         textBoxEditProperty.Size = new Size(171, 13);
         textBoxEditProperty.TabIndex = 1;
         textBoxEditProperty.Text = "0";
         textBoxEditProperty.CommitChange += textBoxEditProperty_CommitChange;
         textBoxEditProperty.TextChanged += textBoxEditProperty_TextChanged;
         textBoxEditProperty.MouseEnter += OnItemEnter;

         // spinButton
         spinButton.Dock = DockStyle.Top;
         spinButton.FlatStyle = FlatStyle.Standard;
         spinButton.Location = new Point(220, 0);
         spinButton.Margin = new Padding(2, 0, 1, 0);
         spinButton.Name = "spinButton";
         spinButton.Size = new Size(16, 20);
         spinButton.TabIndex = 2;
         spinButton.TextBox = textBoxEditProperty;
         spinButton.MouseEnter += OnItemEnter;

         // labelPropertyValue
         labelPropertyValue.ContextMenuStrip = contextMenuStripLabel;
         labelPropertyValue.Dock = DockStyle.Top;
         labelPropertyValue.Location = new Point(239, 2);
         labelPropertyValue.Margin = new Padding(2, 2, 1, 0);
         labelPropertyValue.Name = "labelPropertyValue";
         labelPropertyValue.Size = new Size(174, 22);
         labelPropertyValue.TabIndex = 5;
         labelPropertyValue.Text = "0";
         labelPropertyValue.DoubleClick += labelPropertyValue_DoubleClick;
         labelPropertyValue.Click += labelPropertyValue_Click;
         labelPropertyValue.MouseEnter += OnItemEnter;

         // contextMenuStripLabel
         contextMenuStripLabel.Items.AddRange(new ToolStripItem[] { kopierenToolStripMenuItem });
         contextMenuStripLabel.Name = "contextMenuStripLabel";

         // kopierenToolStripMenuItem
         kopierenToolStripMenuItem.Name = "kopierenToolStripMenuItem";
         kopierenToolStripMenuItem.Text = "Kopieren";
         kopierenToolStripMenuItem.Click += kopierenToolStripMenuItem_Click;

         // imageComboBox
         imageComboBox.AutoSize = true;
         imageComboBox.AutosizeDropDownWidth = false;
         imageComboBox.DefaultDropDownDirection = ToolStripDropDownDirection.Right;
         imageComboBox.Dock = DockStyle.Top;
         imageComboBox.DropDownImageSize = new Size(0, 0);
         imageComboBox.DropDownWidth = 0;
         imageComboBox.Location = new Point(414, 0);
         imageComboBox.Margin = new Padding(0, 0, 1, 0);
         imageComboBox.Name = "imageComboBox";
         imageComboBox.Size = new Size(17, 21);
         imageComboBox.TabIndex = 3;
         imageComboBox.UseTheming = false;
         imageComboBox.SelectedItemChanged += imageComboBox_SelectedIndexChanged;
         imageComboBox.DropDownOpening += imageComboBox_DropDown;
         imageComboBox.DropDownClosed += imageComboBox_DropDownClosed;
         imageComboBox.MouseEnter += OnItemEnter;

         // buttonShowDialog
         buttonShowDialog.Location = new Point(434, 0);
         buttonShowDialog.Margin = new Padding(2, 0, 1, 0);
         buttonShowDialog.Name = "buttonShowDialog";
         buttonShowDialog.Size = new Size(24, 22);
         buttonShowDialog.TabIndex = 4;
         buttonShowDialog.Text = "...";
         buttonShowDialog.UseTheming = false;
         buttonShowDialog.UseVisualStyleBackColor = true;
         buttonShowDialog.UseVisualStyles = true;
         buttonShowDialog.Click += buttonShowDialog_Click;
         buttonShowDialog.MouseEnter += OnItemEnter;

         // EditPanel
         AutoScaleMode = AutoScaleMode.None;
         Controls.Add(tableLayoutPanel1);
         Name = "EditPanel";
         Size = new Size(459, 24);
         tableLayoutPanel1.ResumeLayout(false);
         tableLayoutPanel1.PerformLayout();
         panelTextboxHolder.ResumeLayout(false);
         panelTextboxHolder.PerformLayout();
         ResumeLayout(false);
      }
   }
