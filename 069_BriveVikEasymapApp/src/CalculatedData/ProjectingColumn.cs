/*
 * Provides a pair of read-only double columns that take a point from two source columns of each
 * row and transform it from a source spatial reference to a destination one, with each column of
 * the pair returning one coordinate as chosen by ProjDim. The two columns find each other through
 * SecondColumnName, or through a direct reference that the editor sets while its dialog is open,
 * so that captions, deletion and settings stay in step. Setters of the reference and projection
 * properties reset the cached property descriptor, except while ReadXml runs. The nested
 * descriptor looks up the source columns lazily, parses and transforms the values of each row, and
 * records an error and returns DBNull when any step fails. The nested editor shows a property
 * dialog on one column inside an undo container and, when the user confirms, copies the settings
 * to the partner.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Help;
using BriveVik.Common.Interfaces;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Strings;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns;
using BriveVik.Data.Common.Columns.Editor;
using BriveVik.Data.Common.Converter;
using BriveVik.Drawing;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.DataManager.FormatSettings;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog;
using BriveVik.Projection;
using BriveVik.Undo;

namespace BriveVik.Easymap.App.CalculatedData {
  

  [DefaultResourceClass(typeof(CalculatedData_Resources))]
  [LTHelp("Projektionsspalte")]
  public class ProjectingColumn : CalculatedColumn, ICalculatedColumnEditor   , IPropertyPageValidator {
    /// <summary>
    /// The static constructor runs once, before the type is first used, so the type is registered
    /// before any instance or property grid asks for its description.
    /// </summary>
    static ProjectingColumn() {
      LtPropertySpecTypeDescriptionProvider.Register(typeof(ProjectingColumn));
    }

    /// <summary>
    /// Source and destination both start as WGS84 latitude/longitude, so a new column never has a
    /// null projection end. ReadXml puts back this same number format if loading leaves a
    /// StringConverter.
    /// </summary>
    public ProjectingColumn()
      : base(CalculatedData_Resources.KoordinatentransformationCaption, typeof (double)) {
        m_projection = new Projection.Projection();
        m_projection.Source = SpatialReference.LatLonWGS84;
        m_projection.Destination = SpatialReference.LatLonWGS84;
        this.TypeConverter = new EMZahlFormatSetting(4, false);
       
      
      }
    [
    CategoryRes("Allgemein", 5), LTPropertyRes("BezeichnungX", Order=1) 
    ]
    public string CaptionX {
      // The X caption is this column's own caption when it is the X column, and otherwise the
      // partner's caption. This lets one dialog on a single column edit both captions. When this
      // is the Y column, the partner must be resolvable.
      get { return m_projDim == ProjDim.X ? this.Caption : this.SecondColumn.Caption; }
      set {
        if (m_projDim == ProjDim.X)
          this.Caption = value;
        else
          this.SecondColumn.Caption = value;
      }
    }

     [
    CategoryRes("Allgemein", 5), LTPropertyRes("BezeichnungY", Order=2) 
    ]
    public string CaptionY {
      // This mirrors CaptionX. The Y caption belongs to this column only when ProjDim is Y.
      get { return m_projDim == ProjDim.Y ? this.Caption : this.SecondColumn.Caption; }
      set {
        if (m_projDim == ProjDim.Y)
          this.Caption = value;
        else
          this.SecondColumn.Caption = value;
      }
    }
/// <summary>
/// Computes each row's value for the owning column. It reads the source columns through their own
/// property descriptors and reads the owner's private projection directly.
/// </summary>
public class ProjectingColumnPropertyDescriptor : CalculatedColumnPropertyDescriptor {
    private Column m_ColX;
    private Column m_ColY;

    public ProjectingColumnPropertyDescriptor(ProjectingColumn column, Type componentType)
      : base(column, componentType) { }

    public ProjectingColumn Column {
      get { return (ProjectingColumn) base.Column; }
    }

    /// <summary>
    /// Dropping the cached columns makes the next read resolve XColumn and YColumn by name again.
    /// The property setters of the owning column call this after a reference changes.
    /// </summary>
    public override void Reset() {
      base.Reset();
      m_ColX = null;
      m_ColY = null;

    }

    /// <summary>
    /// A null lookup result is not cached, so an unresolved name is looked up again on every row
    /// until it resolves.
    /// </summary>
    private Column ColX {
      get {
        if (m_ColX == null) {
          m_ColX = Column.DataSource.Columns[Column.XColumn];
        }
        return m_ColX;
      }
    }

    private Column ColY {
      get {
        if (m_ColY == null) {
          m_ColY = Column.DataSource.Columns[Column.YColumn];
        }
        return m_ColY;
      }
    }

    /// <summary>
    /// A single converter instance is shared by all instances. It is used only for strings that
    /// contain a degree sign.
    /// </summary>
    private static TypeConverter s_degreeFloatConv = new DegreeFloatConverter();

    /// <summary>
    /// Any missing source column, source descriptor or projection gives DBNull without recording an
    /// error.
    /// </summary>
    protected override object GetCalculatedValue(object row) {
      if (ColX == null || ColY == null || ColX.PropertyDescriptor == null || ColY.PropertyDescriptor == null ||
          Column.m_projection == null)
        return DBNull.Value;

      try {
        object xval = ColX.PropertyDescriptor.GetValue(row);
        object yval = ColY.PropertyDescriptor.GetValue(row);
        // Degree strings go through the degree converter first. Other strings, and integers, fall
        // through to Single.TryParse with the current culture. A null cell makes ToString throw,
        // and the catch block below records that message.
        if (xval is string && xval.ToString().Contains("°")) {
          xval = s_degreeFloatConv.ConvertFromString(xval.ToString());
        }
        float x;
        // Values are narrowed to float before the transform. For example, a northing of 5432109.87
        // becomes 5432110, because floats near that size are spaced 0.5 apart.
        if (xval is double || xval is float) {
          x = Convert.ToSingle(xval);
        }
        else if (!Single.TryParse(xval.ToString(), out x)) {
          SetCurrentError(CalculatedData_Resources.DerWertKonnteNichtUmgewandeltWerden);
          return DBNull.Value;
        }
        if (yval is string && yval.ToString().Contains("°")) {
          yval = s_degreeFloatConv.ConvertFromString(yval.ToString());
        }
        float y;
        if (yval is double || yval is float) {
          y = Convert.ToSingle(yval);
        }
        else if (!Single.TryParse(yval.ToString(), out y)) {
          SetCurrentError(CalculatedData_Resources.DerWertKonnteNichtUmgewandeltWerden);
          return DBNull.Value;
        }

        // Both columns of a pair build and transform the same point on their own, and each keeps
        // only its own coordinate.
        PointF src = new PointF(x, y);

        PointF dest = Column.m_projection.Transform(src);
        // The value is cast back to double to match the double type the column declares in its
        // constructor.
        return Column.ProjDim == ProjDim.X ? (double) dest.X : (double) dest.Y;
      }
      catch (Exception e1) {
        // Any failure in the conversion or the transform is recorded through SetCurrentError and
        // ends in DBNull.
        SetCurrentError(e1.Message);
      }

      return DBNull.Value;
    }

    /// <summary>
    /// The column is computed only. Writing a value always throws.
    /// </summary>
    protected override void SetCalculatedValue(object row, object value) {
      throw new NotSupportedException();
    }
  }    private Projection.Projection m_projection = null;
    [
    CategoryRes("Bezug", 1), LTPropertyRes("RechtswertLaengengrad", Order = 10), TypeConverter(typeof (ColumnTypeConverter))
    ]
    public string XColumn {
      get { return m_xColumn; }
      // Resetting the descriptor discards its cached source columns. While m_InReadXml is set, the
      // reset is skipped because ReadXml assigns properties during loading.
      set {
        m_xColumn = value;
        if (!m_InReadXml)
          PropertyDescriptor.Reset();
      }
    }

    private string m_xColumn;
    [
    CategoryRes("Bezug", 1), LTPropertyRes("HochwertBreitengrad", Order = 12), TypeConverter(typeof (ColumnTypeConverter))
    ]
    public string YColumn {
      get { return m_yColumn; }
      set {
        m_yColumn = value;
        if (!m_InReadXml)
          PropertyDescriptor.Reset();
      }
    }

    private string m_yColumn;



    [
    CategoryRes("Projektion", 3), LTPropertyRes("Quelle", Order=11), TypeConverter(typeof(ProjectionConverter))
    ]
    public SpatialReference ProjSrc {
      get {
        return m_projection.Source;
      }
      // The new reference is stored into the shared projection object. The editor hands the
      // partner clones so that the two columns do not share instances.
      set {
        m_projection.Source = value;
        if (!m_InReadXml)
          PropertyDescriptor.Reset();
      }
    }

    [
    CategoryRes("Projektion", 3), LTPropertyRes("Ziel", Order = 12), TypeConverter(typeof(ProjectionConverter))
    ]
    public SpatialReference ProjDst {
      get {
        return m_projection.Destination;
      }
      set {
        m_projection.Destination = value;
        if (!m_InReadXml)
          PropertyDescriptor.Reset();
      }
    }

    private ProjDim m_projDim;
    /// <summary>
    /// Selects which coordinate of the transformed point this column returns. The factory sets X on
    /// the first column and Y on the second.
    /// </summary>
    public ProjDim ProjDim {
      get { return m_projDim; }
      set {
        m_projDim = value;
        if (!m_InReadXml)
          PropertyDescriptor.Reset();
      }
    }


    /// <summary>
    /// The partner's name is persisted in XML and resolved through DataSource whenever no temporary
    /// reference is set.
    /// </summary>
    public string SecondColumnName {
      get; set;
    }
    /// <summary>
    /// The editor sets this direct link while its dialog is open, when name lookup may not work
    /// yet. It takes precedence over the name and is cleared after the settings are applied.
    /// </summary>
    protected ProjectingColumn m_TmpSecondColumn;
    protected ProjectingColumn SecondColumn {
      get {
        if (m_TmpSecondColumn != null)
          return m_TmpSecondColumn;
        if (!string.IsNullOrEmpty(SecondColumnName) && DataSource != null)
          return (ProjectingColumn) DataSource.Columns[SecondColumnName];
        return null;
      }
      set { m_TmpSecondColumn = value; }
    }

    public override bool Deleted
    {
      get { return base.Deleted; }
      set
      {
          // The early return on an unchanged value stops the recursion between partners. Setting A
          // to deleted sets B, B sets A again, and A then returns here.
          if (value == base.Deleted)
              return;
          base.Deleted = value;
          ProjectingColumn seconColumn = SecondColumn;
          if (seconColumn != null) {
              seconColumn.Deleted = value;
          }
      }
    }

    public bool Validate() { 
      // The column is valid when both source column names are set and both spatial references
      // exist. Whether the names match real columns is not checked.
      bool ret = !string.IsNullOrEmpty(m_xColumn) && !string.IsNullOrEmpty(m_yColumn) && m_projection != null &&
                 m_projection.Destination != null && m_projection.Source != null;
      return ret;
    } 

    protected override CalculatedColumnPropertyDescriptor CreateCalculatedColumnPropertyDescriptor() {
      // DataSource must already be set, because the descriptor is built for its row type.
      return new ProjectingColumnPropertyDescriptor(this, DataSource.RowType);
    }

    protected internal override PropertyDescriptor InnerPropertyDescriptor {
      get { return null; }
    }

    private bool m_InReadXml = false;
    /// <summary>
    /// Attributes are read before the child elements go to base.ReadXml. A missing XColumn or
    /// YColumn attribute keeps the current value, and a missing SecondColumnName gives null. The
    /// finally block clears the flag even when parsing throws.
    /// </summary>
    public override void ReadXml(XmlReader reader) {
      LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
      m_InReadXml = true;
      try {
        SecondColumnName = helper.GetAttribute("SecondColumnName", null);
        m_xColumn = helper.GetAttribute("XColumn", XColumn);
        m_yColumn = helper.GetAttribute("YColumn", YColumn);
        m_projDim = helper.GetEnumValue<ProjDim>("ProjDim");
        string _val = helper.GetAttribute("ProjSrc", null);
        ProjSrc = (SpatialReference) ArgumentParser.Parse(_val);
        _val = helper.GetAttribute("ProjDst", null);
        ProjDst = (SpatialReference)ArgumentParser.Parse(_val);

        helper.ReadElements(base.ReadXml);
        // A stored StringConverter is replaced with the same numeric format the constructor sets.
        if (TypeConverter is StringConverter) {
          TypeConverter = new EMZahlFormatSetting(4, false);
        }
      }
      finally {
        m_InReadXml = false;
      }
    }

    /// <summary>
    /// Writes the same attribute names that ReadXml reads, and then the content of the base class.
    /// </summary>
    public override void WriteXml(XmlWriter writer) {
      LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
      helper.WriteAttributeString("SecondColumnName", SecondColumnName);
      helper.WriteAttributeString("XColumn", XColumn);
      helper.WriteAttributeString("YColumn", YColumn);
      helper.WriteEnumValue<ProjDim>("ProjDim", ProjDim);
      helper.WriteAttributeString("ProjSrc",ArgumentParser.StringRepresentation(ProjSrc));
      helper.WriteAttributeString("ProjDst",ArgumentParser.StringRepresentation(ProjDst));
      helper.WriteBaseClass(base.WriteXml);
    }

   

    #region ICalculatedColumnEditor Members

    public bool CanGetCalculatedColumnEditor() {
      return true;
    }

    public object GetCalculatedColumnEditor() {
      // The partner is looked up by name. An unresolved name gives a null partner, which the
      // editor accepts and then edits this column alone.
      ProjectingColumn secondColumn =
                        (ProjectingColumn)this.DataSource.Columns[SecondColumnName];
      return new ProjectingColumnEditor(this, secondColumn);
    }

    internal class ProjectingColumnEditor : EMCalculatedColumnEditor {
      private ProjectingColumn m_ColumnY;
      public ProjectingColumnEditor(ProjectingColumn columnX, ProjectingColumn columnY) : base(columnX) {
        m_ColumnY = columnY;
      }

      /// <summary>
      /// Copies the reference columns and cloned projections to the partner. ProjDim is not copied,
      /// so each column keeps its coordinate. Clearing both temporary links sends SecondColumn back
      /// to name lookup.
      /// </summary>
      private void ApplySettingsToSecondColumn() {
        if (m_ColumnY == null)
          return;
        ProjectingColumn columnX = (ProjectingColumn)this.Column;
        m_ColumnY.XColumn = columnX.XColumn;
        m_ColumnY.YColumn = columnX.YColumn;
        m_ColumnY.ProjSrc = (SpatialReference) columnX.ProjSrc.Clone();
        m_ColumnY.ProjDst = (SpatialReference)columnX.ProjDst.Clone();
        columnX.SecondColumn = null;
        m_ColumnY.SecondColumn = null;
      }

      public override bool Edit(IWin32Window wnd) {
        ProjectingColumn columnX = (ProjectingColumn) this.Column;
        ProjectingColumn columnY = m_ColumnY;
        // Both columns are linked directly before the dialog opens, so CaptionX and CaptionY can
        // reach the partner even while its name does not resolve, for example during the factory's
        // Init.
        columnX.SecondColumn = columnY;
        if (columnY != null)
          columnY.SecondColumn = columnX;
        EMDocument doc = ((IDataManagerProperty) columnX.DataSource).DataManager.Document;
        PropertyDialog dlg = new PropertyDialog();
        dlg.SelectedObject = columnX;
        dlg.ConstantHeader = true;
        dlg.Title = CalculatedData_Resources.KoordinatentransformationTitle;
        dlg.Caption = CalculatedData_Resources.KoordinatentransformationTitle;
        dlg.Description = CalculatedData_Resources.KoordinatentransformationDescription;
        dlg.CaptionXamlImageDefinition = CalculatedData_Resources.KoordinatentransformationXaml;
        dlg.ConnectHelp(Column);
        doc.UndoManager.BeginContainer(
            String.Format(CalculatedData_Resources.Bearbeiten, Column.Caption), null);
        try {
          // Both columns are recorded before the dialog opens, so one undo step covers the edits
          // to both. When the user cancels, the container is cancelled, and EndContainer still
          // runs in the finally block.
          doc.UndoManager.AddUndo("", new UndoCalculatedColumnEdit(Column));
          if (columnY != null)
            doc.UndoManager.AddUndo("", new UndoCalculatedColumnEdit(columnY));

          if (dlg.ShowDialog(wnd) != DialogResult.OK) {
            doc.UndoManager.CancelCurrentContainer();
            return false;
          }
          ApplySettingsToSecondColumn();
        }
        finally {
          doc.UndoManager.EndContainer();
        }
        // Invalidate runs only after the user confirms and the settings have been copied.
        Invalidate();
        return true;
      }
    }

    #endregion
  }
}
