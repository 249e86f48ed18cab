/*
 * Edits a von/bis range whose two ends are IComparable values, in a two-row text box layout. Text
 * becomes values, and values become text, only through the TypeConverter in Converter. So
 * Converter must be set before Analysebereich is written; without it the setter does nothing and
 * the getter reads both ends as null. An empty box, a '*' or text the converter rejects all read
 * back as an open (null) end. Return or Escape in either box raises ReturnPressed or
 * EscapePressed, so a host such as a drop-down can close.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.TypeEditors.Attributes;
using System.ComponentModel;
using BriveVik.Drawing.Design;

namespace BriveVik.Classify.WinForms.TabbedEditCtrl.AnalysebereichUI
{
  /// <summary>
  /// A null Von or Bis means that side of the range is open.
  /// </summary>
  public struct Analysebereich
  {
    private IComparable _von;

    public IComparable Von
    {
      get { return _von; }
      set { _von = value; }
    }


    private IComparable _bis;

    public IComparable Bis
    {
      get { return _bis; }
      set { _bis = value; }
    }
  }

  public class AnalysebereichControl : UserControl
  {
    public AnalysebereichControl()
    {
      InitializeComponent();
    }


    #region Regelung der Typen über die hereingereichte Basisklasse

    public TypeConverter Converter { get; set; }


    /// <summary>
    /// Whitespace is trimmed before the '*' check, so ' * ' also counts as open. Any exception from
    /// the converter is caught and gives null, so mistyped text cannot be told apart from an open
    /// end.
    /// </summary>
    private IComparable FromString( string s )
    {
      if (string.IsNullOrEmpty( s ) || Converter == null)
        return null;
      try
      {
        s = s.Trim();
        if (s == "*")
          return null;
        var result = Converter.ConvertFromString( s ) as IComparable;
        return result;
      }
      catch
      {
        return null;
      }
    }


    /// <summary>
    /// A null end or a missing converter gives an empty string, so an open end shows as a blank box
    /// rather than '*'.
    /// </summary>
    private string ToString( IComparable c )
    {
      if (c != null && Converter != null)
        return Converter.ConvertToString( c );
      return string.Empty;
    }
    #endregion Regelung der Typen über die hereingereichte Basisklasse

    #region Kommunikation von innen nach außen (this.Analysebereich)
    /// <summary>
    /// The getter parses the box text afresh on each read, so it reflects what is typed at that
    /// moment.
    /// </summary>
    public Analysebereich Analysebereich
    {
      get
      {
        var result = new Analysebereich();
        result.Von = FromString( this.textBoxVon.Text );
        result.Bis = FromString( this.textBoxBis.Text );
        return result;
      }
      set
      {
        // Without a converter the boxes keep their previous text.
        if (Converter == null)
          return;
        this.textBoxVon.Text = ToString( value.Von );
        this.textBoxBis.Text = ToString( value.Bis );
      }
    }
    #endregion Kommunikation von innen nach außen (this.Analysebereich)

    private void labelVon_Click( object sender, EventArgs e )
    {

    }


    #region Ausgelagerter Carriage-Return-Editor-Schließer-Code

    public event EventHandler ReturnPressed;
    public event EventHandler EscapePressed;

    /// <summary>
    /// Both text boxes share this handler, and the events are raised with the control itself as
    /// sender, not the text box.
    /// </summary>
    private void TextBoxKeyDown( object sender, KeyEventArgs e )
    {
      if (e.KeyCode == Keys.Return && ReturnPressed != null)
        ReturnPressed( this, EventArgs.Empty );
      if (e.KeyCode == Keys.Escape && EscapePressed != null)
        EscapePressed( this, EventArgs.Empty );
    }
    #endregion

    #region Designer

    private IContainer components = null;
    private TableLayoutPanel tableLayoutPanel1;
    private Label labelVon;
    private Label labelBis;
    private TextBox textBoxBis;
    private TextBox textBoxVon;


    protected override void Dispose( bool disposing )
    {
      if (disposing && (components != null))
        components.Dispose();
      base.Dispose( disposing );
    }


    private void InitializeComponent()
    {
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.textBoxBis = new System.Windows.Forms.TextBox();
      this.labelVon = new System.Windows.Forms.Label();
      this.labelBis = new System.Windows.Forms.Label();
      this.textBoxVon = new System.Windows.Forms.TextBox();
      this.tableLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel1.ColumnCount = 2;
      this.tableLayoutPanel1.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
      this.tableLayoutPanel1.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
      this.tableLayoutPanel1.Controls.Add( this.textBoxBis, 1, 1 );
      this.tableLayoutPanel1.Controls.Add( this.labelVon, 0, 0 );
      this.tableLayoutPanel1.Controls.Add( this.labelBis, 0, 1 );
      this.tableLayoutPanel1.Controls.Add( this.textBoxVon, 1, 0 );
      this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel1.Location = new System.Drawing.Point( 0, 0 );
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 3;
      this.tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle() );
      this.tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle() );
      this.tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
      this.tableLayoutPanel1.Size = new System.Drawing.Size( 226, 58 );
      this.tableLayoutPanel1.TabIndex = 0;
      // 
      // textBoxBis
      // 
      this.textBoxBis.Dock = System.Windows.Forms.DockStyle.Top;
      this.textBoxBis.Location = new System.Drawing.Point( 34, 29 );
      this.textBoxBis.Name = "textBoxBis";
      this.textBoxBis.Size = new System.Drawing.Size( 189, 20 );
      this.textBoxBis.TabIndex = 3;
      this.textBoxBis.KeyDown += new System.Windows.Forms.KeyEventHandler( this.TextBoxKeyDown );
      // 
      // labelVon
      // 
      this.labelVon.AutoSize = true;
      this.labelVon.Location = new System.Drawing.Point( 3, 0 );
      this.labelVon.Name = "labelVon";
      this.labelVon.Size = new System.Drawing.Size( 25, 13 );
      this.labelVon.TabIndex = 0;
      this.labelVon.Text = "von";
      this.labelVon.Click += new System.EventHandler( this.labelVon_Click );
      // 
      // labelBis
      // 
      this.labelBis.AutoSize = true;
      this.labelBis.Location = new System.Drawing.Point( 3, 26 );
      this.labelBis.Name = "labelBis";
      this.labelBis.Size = new System.Drawing.Size( 20, 13 );
      this.labelBis.TabIndex = 1;
      this.labelBis.Text = "bis";
      // 
      // textBoxVon
      // 
      this.textBoxVon.Dock = System.Windows.Forms.DockStyle.Top;
      this.textBoxVon.Location = new System.Drawing.Point( 34, 3 );
      this.textBoxVon.Name = "textBoxVon";
      this.textBoxVon.Size = new System.Drawing.Size( 189, 20 );
      this.textBoxVon.TabIndex = 2;
      this.textBoxVon.KeyDown += new System.Windows.Forms.KeyEventHandler( this.TextBoxKeyDown );
      // 
      // AnalysebereichControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add( this.tableLayoutPanel1 );
      this.Name = "AnalysebereichControl";
      this.Size = new System.Drawing.Size( 226, 58 );
      this.tableLayoutPanel1.ResumeLayout( false );
      this.tableLayoutPanel1.PerformLayout();
      this.ResumeLayout( false );
    }
    #endregion Designer
  }
}
