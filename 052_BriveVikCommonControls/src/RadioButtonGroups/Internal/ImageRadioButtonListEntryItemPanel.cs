using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using BriveVik.Common.Graphics;

namespace BriveVik.Common.Controls.RadioButtonGroups.Internal
{
  [ToolboxItem(false)]
  internal partial class ImageRadioButtonListEntryItemPanel : UserControl
  {
    public ImageRadioButtonListEntryItemPanel() => InitializeComponent();


    public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
    {
      // Text is measured for a box ten times the panel height wide, one row high.
      var textBlockSize = descriptionBlock.GetPreferredSize(new System.Drawing.Size(Height * 10, Height));
      // At least ten heights wide; e.g. Height 54 gives a minimum of 540 even for short text.
      var width = Math.Max(textBlockSize.Width + radioButton.PreferredSize.Width +tableLayoutPanel1.Padding.Horizontal+ tableLayoutPanel1.Margin.Horizontal, Height*10);
      return new System.Drawing.Size(width, Height);
    }

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
      base.ScaleControl(factor, specified);
      Trace.TraceInformation($"ImageRadioButtonListEntryItemPanel Buttongröße: {radioButton.Size}");
    }

    #region Properties

    public override string Text
    {
      get => base.Text;
      set
      {
        base.Text = value;
        descriptionBlock.Text = value;
      }
    }

    /// <summary>
    /// Bild im RadioButton
    /// </summary>
    public Image Image
    {
      get => radioButton.Image;
      set => radioButton.Image = value;
    }

    /// <summary>
    /// Bildgröße
    /// </summary>
    public Size ImageSize
    {
      get
      {
        // Leaves a 6 pixel margin inside the button; e.g. a 66×50 button gives a 44×44 image, and
        // a side under 6 gives Size.Empty.
        var imageSize = Math.Min(radioButton.Width, radioButton.Height)-6;
        if (imageSize < 0)
          return Size.Empty;
        return new Size(imageSize, imageSize);
      }
    }

    /// <summary>
    /// Weite des Bildplatzes (des RadioButtons) in PaneelEinträgen von RadioButtonLists, die Bilder enthalten
    /// </summary>
    /// <remarks>
    /// Die Weite des Textkörpers wird in GetPreferredSize geliefert.
    ///
    /// Achtung, zwei Werte können hier gesetzt werden: ImageButtonWidth und ImageSize, 
    /// man kann das natürlich über die der Designerdatei machen. Aber auch per Designer:
    /// die Größe des RadioButtons in der Designdatei richtet sich nach der Anzahl
    /// der EInträge und muss alles in allem ein Quadrat
    /// </remarks>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int ImageButtonWidth
    {
      get => radioButton.Width;
      set
      {
        // Layout is held while the width changes, then redone at once so the text column takes up
        // the rest.
        tableLayoutPanel1.SuspendLayout();
        radioButton.Width = value;
        tableLayoutPanel1.ResumeLayout(true);
      }
    }

    public bool Checked
    {
      get => radioButton.Checked; set
      {
        if (radioButton.Checked == value)
          return;
        radioButton.Checked = value;
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    internal event System.EventHandler SelectedStateChanged;
    private void radioButton_CheckedChanged(object sender, System.EventArgs e)
    {
      // Fires on both checking and unchecking, since the radio button raises CheckedChanged for
      // each.
      if (SelectedStateChanged != null)
        SelectedStateChanged(this, System.EventArgs.Empty);
    }

    #endregion
    /// <summary>
    /// Clicking the description selects the entry just like the button.
    /// </summary>
    private void descriptionBlock_Click(object sender, System.EventArgs e) => Checked = true;
  }
}
