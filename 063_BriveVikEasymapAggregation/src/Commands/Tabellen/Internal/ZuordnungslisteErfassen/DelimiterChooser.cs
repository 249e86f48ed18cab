/*
 * A WinForms user control for picking one or more delimiters. A pipe-separated list becomes a row
 * of toggle-style check boxes in a flow panel, and a text field after them takes any other
 * delimiter. Assigning AvailableDelimiters rebuilds the buttons. ChoosenDelimiters combines the
 * tags of the checked buttons with the typed text, and its setter sets the check states. Two
 * string converters supply the captions and tooltips, so a tab, a line break or a space is visible
 * on its button. Each check change or text edit raises ChoosenDelimitersChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common.Controls.Textfields;

namespace BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.ZuordnungslisteErfassen
{
  public class DelimiterChooser : UserControl
  {
    /// <summary>
    /// Raw pipe-separated list as assigned; entries may be escaped forms such as "\\t", which are
    /// unescaped only when the buttons are built.
    /// </summary>
    private string _delimiterList;

    private IContainer      components;
    private FlowLayoutPanel flowLayoutPanel1;
    private Panel           panel1;
    private EditCommit      textBox1;
    private Label           labelAnderes;
    private ToolTip         toolTip1;

    /// <summary>
    /// Used in both directions: ConvertFrom unescapes list entries into real delimiters, and
    /// ConvertTo turns a delimiter into its button caption. Set to null, both steps pass strings
    /// through unchanged.
    /// </summary>
    [ DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ) ]
    [ EditorBrowsable( EditorBrowsableState.Never ) ]
    public TypeConverter ButtonLabellingConverter { get; set; } = new SpecialLetterConverter();

    [ DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ) ]
    [ EditorBrowsable( EditorBrowsableState.Never ) ]
    public TypeConverter ButtonTooltipConverter { get; set; } = new SpecialLetterTooltipConverter();

    /// <summary>
    /// A check box drawn as a toggle button that cannot take focus, so clicking it does not move
    /// focus away from the text field.
    /// </summary>
    private class DelimiterOptionCheckBox : CheckBox
    {
      public DelimiterOptionCheckBox()
      {
        Appearance   = Appearance.Button;
        Margin       = new Padding(1, 0, 1, 0);
        Size         = new Size( 29, 28);
        TextAlign    = ContentAlignment.MiddleCenter;
        UseVisualStyleBackColor = true;
        SetStyle( ControlStyles.Selectable, false );
      }

      protected override bool ShowFocusCues => false;
    }

    public DelimiterChooser()
    {
      InitializeComponent();
    }

    [ Localizable( false ) ]
    public string AvailableDelimiters
    {
      get => _delimiterList;
      set
      {
        // A null or empty value is stored but leaves the existing buttons in place, because
        // UpdateDelimiterButtons returns early.
        if ( _delimiterList == value )
          return;
        _delimiterList = value;
        UpdateDelimiterButtons();
      }
    }

    [ DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ) ]
    [ EditorBrowsable( EditorBrowsableState.Never ) ]
    public string[] ChoosenDelimiters
    {
      get
      {
        // The set drops duplicates. For example, a checked "," button plus "," typed into the text
        // field yield a single ",".
        HashSet<string> choosenDelimiters = new HashSet<string>();
        foreach ( CheckBox checkBox in DelimiterOptionButtons )
        {
          if ( checkBox.Tag == null )
            throw new InvalidOperationException();
          if ( checkBox.Checked )
            choosenDelimiters.Add( (string)checkBox.Tag );
        }
        if ( !string.IsNullOrEmpty( textBox1.Text ) )
          choosenDelimiters.Add( textBox1.Text );
        return choosenDelimiters.ToArray();
      }
      set
      {
        // The lookup only serves as a membership test; a null value unchecks every button. The
        // text field is not touched, and each changed check state raises ChoosenDelimitersChanged
        // once.
        var chosenDelimiters =
          value != null
            ? value.ToLookup( _x => _x )
            : null;
        foreach ( CheckBox checkBox in DelimiterOptionButtons )
        {
          if ( checkBox.Tag == null )
            throw new InvalidOperationException();
          checkBox.Checked = chosenDelimiters != null && chosenDelimiters.Contains( (string)checkBox.Tag );
        }
      }
    }

    private string GetFormatted( string s )
    {
      string result = s;
      if ( ButtonLabellingConverter?.CanConvertTo( typeof(string) ) ?? false )
        result = ButtonLabellingConverter.ConvertToString( s );
      return result;
    }

    /// <summary>
    /// Turns a list entry into the actual delimiter; with SpecialLetterConverter, "\\t" becomes a
    /// tab and unknown text passes through.
    /// </summary>
    private string GetUnescaped( string s )
    {
      string result = s;
      if ( ButtonLabellingConverter?.CanConvertFrom( typeof(string) ) ?? false )
        result = (string)ButtonLabellingConverter.ConvertFromString( s );
      return result;
    }

    private string GetTooltip( string s )
    {
      // Stays null when no converter is set, so the button gets no tooltip.
      string result = null;
      if ( ButtonTooltipConverter?.CanConvertTo( typeof(string) ) ?? false )
        result = ButtonTooltipConverter.ConvertToString( s );
      return result;
    }

    #region ChoosenDelimitersChanged

    public event EventHandler ChoosenDelimitersChanged;

    private void RaiseChoosenDelimitersChanged()
    {
      if ( ChoosenDelimitersChanged == null )
        return;
      ChoosenDelimitersChanged( this, EventArgs.Empty );
    }

    #endregion

    private void OptionCheckedChanged( object sender, EventArgs e )
    {
      RaiseChoosenDelimitersChanged();
    }

    private void TextBox1_TextChanged( object sender, EventArgs e )
    {
      RaiseChoosenDelimitersChanged();
    }

    /// <summary>
    /// Filters to check boxes, which skips panel1, the container of the text field and its label.
    /// </summary>
    private IEnumerable<CheckBox> DelimiterOptionButtons =>
      flowLayoutPanel1.Controls.Cast<Control>().Where( _c => _c is CheckBox ).Cast<CheckBox>();

    private void UpdateDelimiterButtons()
    {
      if ( string.IsNullOrEmpty( AvailableDelimiters ) )
        return;
      SuspendLayout();
      flowLayoutPanel1.SuspendLayout();
      // One third larger than the control font, for example 9 pt becomes 12 pt; only
      // single-character captions use it.
      Font bigFont = new Font( Font.FontFamily, Font.Size * 4.0f / 3.0f );
      // Copied to an array first because the loop removes controls from the collection it reads.
      foreach ( CheckBox checkBox in DelimiterOptionButtons.ToArray() )
      {
        toolTip1.SetToolTip( checkBox, null );
        checkBox.CheckedChanged -= OptionCheckedChanged;
        Controls.Remove( checkBox );
        checkBox.Dispose();
      }
      {
        {
          int i = 0;
          // Splitting on '|' means "|" itself cannot be offered as a button. For example,
          // ",|;|\\t" yields the buttons ",", ";" and a tab shown as "TAB".
          foreach ( string s in AvailableDelimiters.Split( '|' ) )
          {
            string delimiter = GetUnescaped( s );
            var chb = new DelimiterOptionCheckBox
            {
              Name     = $"buttonDelimiterOption{i}",
              TabIndex = i++,
              Text     = GetFormatted( delimiter ),
              Tag      = delimiter
            };
            // Multi-letter captions such as "TAB" keep the normal font.
            if ( chb.Text.Length == 1 )
              chb.Font = bigFont;
            chb.CheckedChanged += OptionCheckedChanged;
            Size size = chb.GetPreferredSize( chb.Size );
            // Grows the button to fit its caption but never below the 29-pixel default width.
            chb.Width = Math.Max( chb.Width, size.Width );
            flowLayoutPanel1.Controls.Add( chb );
            toolTip1.SetToolTip( chb, GetTooltip( delimiter ) );
          }
          // Moves the text-entry panel to the end of the child order, so the flow layout places it
          // after the new buttons.
          panel1.SendToBack();
          flowLayoutPanel1.ResumeLayout();
          flowLayoutPanel1.PerformLayout();
          ResumeLayout();
          PerformLayout();
        }
      }
    }

    /// <summary>
    /// Sizes the control to the wrapped flow panel plus this control's own padding.
    /// </summary>
    public override Size GetPreferredSize( Size proposedSize )
    {
      Size result = flowLayoutPanel1.GetPreferredSize( proposedSize );
      result.Width  += Padding.Horizontal;
      result.Height += Padding.Vertical;
      return result;
    }

    protected override void Dispose( bool disposing )
    {
      if ( disposing && components != null )
        components.Dispose();
      base.Dispose( disposing );
    }

    private void InitializeComponent()
    {
      components = new Container();
      ComponentResourceManager resources = new ComponentResourceManager( typeof(DelimiterChooser) );
      flowLayoutPanel1 = new FlowLayoutPanel();
      panel1           = new Panel();
      textBox1         = new EditCommit();
      labelAnderes     = new Label();
      toolTip1         = new ToolTip( components );
      flowLayoutPanel1.SuspendLayout();
      panel1.SuspendLayout();
      SuspendLayout();
      // 
      // flowLayoutPanel1
      // 
      resources.ApplyResources( flowLayoutPanel1, "flowLayoutPanel1" );
      flowLayoutPanel1.Controls.Add( panel1 );
      flowLayoutPanel1.Name = "flowLayoutPanel1";
      toolTip1.SetToolTip( flowLayoutPanel1, resources.GetString( "flowLayoutPanel1.ToolTip" ) );
      // 
      // panel1
      // 
      resources.ApplyResources( panel1, "panel1" );
      panel1.Controls.Add( textBox1 );
      panel1.Controls.Add( labelAnderes );
      panel1.Name = "panel1";
      toolTip1.SetToolTip( panel1, resources.GetString( "panel1.ToolTip" ) );
      // 
      // textBox1
      // 
      resources.ApplyResources( textBox1, "textBox1" );
      textBox1.InputFormat = EditCommitFormat.Text;
      textBox1.Name = "textBox1";
      toolTip1.SetToolTip( textBox1, resources.GetString( "textBox1.ToolTip" ) );
      textBox1.TextChanged += TextBox1_TextChanged;
      // 
      // labelAnderes
      // 
      resources.ApplyResources( labelAnderes, "labelAnderes" );
      labelAnderes.Name = "labelAnderes";
      toolTip1.SetToolTip( labelAnderes, resources.GetString( "labelAnderes.ToolTip" ) );
      // 
      // DelimiterChooser
      // 
      resources.ApplyResources( this, "$this" );
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add( flowLayoutPanel1 );
      Name = "DelimiterChooser";
      toolTip1.SetToolTip( this, resources.GetString( "$this.ToolTip" ) );
      flowLayoutPanel1.ResumeLayout( false );
      panel1.ResumeLayout( false );
      panel1.PerformLayout();
      ResumeLayout( false );
    }
  }

  internal class SpecialLetterConverter : StringConverter
  {
    public override object ConvertTo( ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
      object value, Type destinationType )
    {
      if ( destinationType == typeof(string) )
      {
        if ( Equals( value, "\t" ) )
          return "TAB";
        if ( Equals( value, "\n" ) )
          return System.StringExtensionMethods.VisibleLineBreak.ToString();
        if ( Equals( value, " " ) )
          return "\" \"";
      }
      return base.ConvertTo( context, culture, value, destinationType );
    }

    public override object ConvertFrom( ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
      object value )
    {
      if ( value is string s )
      {
        if ( s == "\\t" )
          return "\t";
        if ( s == "\\n" )
          return "\n";
      }
      return base.ConvertFrom( context, culture, value );
    }
  }

  /// <summary>
  /// Tooltip converter that maps seven delimiters (tab, line break, space, comma, semicolon,
  /// hyphen, "...") to resource texts. For any other delimiter, the base converter returns the
  /// delimiter itself as the tooltip.
  /// </summary>
  internal class SpecialLetterTooltipConverter : StringConverter
  {
    public override object ConvertTo( ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
      object value, Type destinationType )
    {
      if ( destinationType == typeof(string) )
      {
        if ( Equals( value, "\t" ) )
          return BriveVik.Common.Resources.TextTabulator;
        if ( Equals( value, "\n" ) )
          return BriveVik.Common.Resources.TextZeilenumbruch;
        if ( Equals( value, " " ) )
          return BriveVik.Common.Resources.TextLeerzeichen;
        if ( Equals( value, "," ) )
          return BriveVik.Common.Resources.TextKomma;
        if ( Equals( value, ";" ) )
          return BriveVik.Common.Resources.TextSemikolon;
        if ( Equals( value, "-" ) )
          return BriveVik.Common.Resources.TextBindestrich;
        if ( Equals( value, "..." ) )
          return BriveVik.Common.Resources.TextAuslassungszeichen;
      }
      return base.ConvertTo( context, culture, value, destinationType );
    }
  }
}
