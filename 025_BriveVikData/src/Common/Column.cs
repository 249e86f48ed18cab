/*
 * Represents a data column that either keeps its own identity (name, caption) and settings (data
 * type, visibility, read-only flag, default value, converter, editor, extended properties) or
 * takes them from an inner column or inner property descriptor. That inner source is looked up by
 * m_InnerColumnName among the attached data source's internal property descriptors. HasIdentity
 * and HasSettings pick, for each group, between the local fields and the inner source, and both
 * read as true while an attached DataSource is not yet Ready. Cell values are read and written
 * through a lazily built ColumnPropertyDescriptor, which is discarded and rebuilt after a rename.
 * Setting changes are announced as ListChanged events on the DataSource and as a property-changed
 * notification. The column can also be enumerated over its values, written to and read from XML
 * attributes and elements, and cloned by an XML round trip.
 */
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Comparison;
using BriveVik.Common.Graphics;
using BriveVik.Common.Spatial;
using BriveVik.Data.Interfaces;
using BriveVik.Data.Enumerators;
using System.Xml;
using System.Xml.Serialization;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using BriveVik.Common;
using BriveVik.Common.Xml;
using BriveVik.Common.Logging;
using BriveVik.Common.Utilities;
using BriveVik.Common.Collections;
using System.IO;
using BriveVik.Drawing;

namespace BriveVik.Data.Common
{
  public class Column : 
    LTComponent,
    ICloneable, 
    IEnumerable<object>,
    IHidable, 
    IIconProvider
    
  {

    #region Datentypen-spezifische Grafiken
    #region
    /// <summary>
    /// Runs once, before the type is first used. It creates the shared default ColumnGenerator and
    /// registers one icon factory per value type. Each factory fetches a bitmap from XamlImageCache
    /// under a fixed cache key, using the size and back colour requested in the args.
    /// </summary>
    static Column()
    {
      m_ColumnGenerator = new ColumnGenerator();
      
      TypeIconProviders.Register(typeof(double), (args) => { return XamlImageCache.Instance.GetBitmap("TypNumerisch_16x", Resources.TypNumerisch_16x, args.Size, args.BackColor); });
      TypeIconProviders.Register(typeof(string), (args) => { return XamlImageCache.Instance.GetBitmap("TypAlphabetisch_16x", Resources.TypAlphabetisch_16x, args.Size, args.BackColor); });
      TypeIconProviders.Register(typeof(bool), (args) => { return XamlImageCache.Instance.GetBitmap("TypBool_16x", Resources.TypBool_16x, args.Size, args.BackColor); });
      TypeIconProviders.Register(typeof(DateTime), (args) => { return XamlImageCache.Instance.GetBitmap("TypDatum_16x", Resources.TypDatum_16x, args.Size, args.BackColor); });
      // TimeSpan reuses the date image and the same cache key as DateTime, so both share one
      // cached bitmap per size and colour.
      TypeIconProviders.Register(typeof(TimeSpan), (args) => { return XamlImageCache.Instance.GetBitmap("TypDatum_16x", Resources.TypDatum_16x, args.Size, args.BackColor); });
      TypeIconProviders.Register(typeof(double), (args) => { return XamlImageCache.Instance.GetBitmap("TypNumerisch_16x", Resources.TypNumerisch_16x, args.Size, args.BackColor); });

      TypeIconProviders.Register(typeof(Brush), (args) => { return XamlImageCache.Instance.GetBitmap("ChooseColor", Resources.ChooseColor, args.Size, args.BackColor); });
      TypeIconProviders.Register(typeof(LatLng), (args) => { return XamlImageCache.Instance.GetBitmap("TypKoordinate_16x", Resources.TypKoordinate_16x, args.Size, args.BackColor); });

      // Lets the default comparison machinery order or compare Brush values through
      // CommonBrushComparer.
      DefaultComparer.AddComparer(typeof(Brush), CommonBrushComparer.Instance);
    }

    /// <summary>
    /// Local defaults while HasSettings is true and nothing has been assigned yet: type object,
    /// visible, and a default value of DBNull.
    /// </summary>
    protected Type m_DataType = typeof(object);
    protected bool m_Visible = true;
    protected object m_DefaultValue = DBNull.Value;

    /// <summary>
    /// Owning data source. It is assigned through the DataSource setter, which wires events, or
    /// through SetDataSourceCore, which does not.
    /// </summary>
    protected DataSourceBase m_DataSource;
    /// <summary>
    /// Key used to look up the inner property descriptor in the data source's
    /// InternalPropertyDescriptors. It is also the fallback Name when the column has no identity
    /// and no descriptor resolves.
    /// </summary>
    protected string m_InnerColumnName;
    /// <summary>
    /// Cache for the resolved inner column. It is filled lazily by InnerColumn and cleared by
    /// Reset.
    /// </summary>
    protected Column m_InnerColumn;
    protected bool m_ConvertToDataType;
    /// <summary>
    /// Created on demand by the PropertyDescriptor getter. It is disposed and cleared by
    /// ResetPropertyDescriptor.
    /// </summary>
    protected ColumnPropertyDescriptor m_PropertyDescriptor;
    protected bool m_ReadOnly;
    protected bool m_Hidden;
    protected TypeConverter m_TypeConverter;
    protected Type m_TypeEditor;
    /// <summary>
    /// Used only while HasSettings is true. Otherwise ExtendedProperties returns the inner column's
    /// bag.
    /// </summary>
    private PropertyBag m_ExtendedProperties = new PropertyBag();
    #endregion
    #endregion

    #region flag
    /// <summary>
    /// Raw flag values. The HasIdentity and HasSettings getters can still report true when these
    /// are false, namely while the data source is not Ready.
    /// </summary>
    private bool _HasIdentity = false;
    private bool _HasSettings = false;
    #endregion

    #region Konstruktoren
    #region Konstruktoren

    // Parameterloser Konstruktor (Anlegen einer neuer virtuelle Datenspalte)
    public Column() 
    {
      // Both flags stay false, so name, caption and settings are taken from the inner source once
      // InnerColumnName and DataSource are set.
      InitDefaults();
    }

    /// <summary>
    /// Builds a standalone column: both flags are set before Name, Caption and DataType are
    /// assigned, so the setters store values locally instead of forwarding them. A null or empty
    /// columnName leaves the inherited name untouched. A null dataType makes the DataType setter
    /// throw ArgumentNullException.
    /// </summary>
    public Column(string columnName, string caption, Type dataType)
    {
      InitDefaults();

      // This order matters: with the flags still false and no inner column, the setters below
      // would go through InnerColumnVerify and throw InvalidOperationException.
      HasIdentity = true;
      HasSettings = true;

      if(!string.IsNullOrEmpty(columnName))
      {
        Name = columnName;
      }

      Caption =  caption;
      DataType = dataType;
    }

    /// <summary>
    /// InitDefaults runs before the null check and leaves both flags false. As a result,
    /// InitColumn(Column) only records the inner name and writes base Name and Caption, while all
    /// settings stay delegated to innerColumn.
    /// </summary>
    public Column(Column innerColumn)
    {
      InitDefaults();

      if(innerColumn == null)
      {
        throw new ArgumentNullException();
      }

      InitColumn(innerColumn);
    }


    /// <summary>
    /// A ColumnPropertyDescriptor is unwrapped to its column and handled like the Column
    /// constructor. Any other descriptor has its metadata copied into local fields.
    /// </summary>
    public Column(PropertyDescriptor innerPropertyDescriptor)
    {
      InitDefaults();
      
      if(innerPropertyDescriptor == null)
      {
        throw new ArgumentNullException();
      }
    
      InitColumn(innerPropertyDescriptor);
    }

    /// <summary>
    /// Copies everything from the DataColumn into local fields and sets both flags, so the result
    /// no longer depends on the DataColumn afterwards.
    /// </summary>
    public Column(DataColumn innerDataColumn)
    {
      InitDefaults();

      if(innerDataColumn == null)
      {
        throw new ArgumentNullException();
      }
      InitColumn(innerDataColumn);
    }

    #endregion Konstruktoren
    #endregion 

    #region casts
    #region cast: TypedData=Column
    // implizite Typkonvertierung Column -> TypedData
    // macht es Möglich eine Spalte in einer Formel zu verwenden

    public static implicit operator TypedData(Column c)
    {
      // A null column converts to null. Otherwise the column is wrapped together with its current
      // DataType, which may be read through from the inner descriptor.
      if(c == null)
      {
        return null;
      }
      else
      {
        return new TypedData(c, c.DataType);
      }
    }

    #endregion 

    #region cast: Column = PropertyDescriptor
    /// <summary>
    /// Returns the lazily created descriptor. The result is null while the column has no DataSource
    /// and nothing is cached.
    /// </summary>
    public static implicit operator PropertyDescriptor(Column col)
    {
      if(col == null)
      {
        return null;
      }
      else
      {
        return col.PropertyDescriptor;
      }
    }
    #endregion
    #endregion cast


    #region Initialisierung
    #region InitDefaults
    /// <summary>
    /// Constructors call this first and then rely on both flags being false. An override should
    /// keep that state or call the base.
    /// </summary>
    protected virtual void InitDefaults()
    {

      #region flags
      HasIdentity = false;
      HasSettings = false;
      #endregion flags
    }

    /// <summary>
    /// A ColumnPropertyDescriptor is unwrapped and delegated to InitColumn(Column), so a column
    /// built from it gets the same treatment as one built from the wrapped column.
    /// </summary>
    protected virtual void InitColumn(PropertyDescriptor propertyDescriptor)
    {
      if(propertyDescriptor is ColumnPropertyDescriptor)
      {
        InitColumn(((ColumnPropertyDescriptor)(propertyDescriptor)).Column);
      }
      else
      {
        #region flags
        // The flags are set before CopySettings so that its property assignments are stored
        // locally and not forwarded to an inner column.
        HasIdentity = true;
        HasSettings = true;
        #endregion flags

        m_InnerColumnName = propertyDescriptor.Name;

        CopySettings(propertyDescriptor, this, true);

      }
    }

    /// <summary>
    /// Copies the descriptor's metadata through cDst's property setters. This means each value
    /// lands in cDst's own fields only for the groups whose flag is set, and is forwarded to cDst's
    /// inner column otherwise.
    /// </summary>
    public static void CopySettings(PropertyDescriptor pdSrc, Column cDst, bool copyName)
    {
      if(copyName)
      {
        cDst.Name = pdSrc.Name;
      }

      cDst.Caption = pdSrc.DisplayName;
      cDst.DataType = pdSrc.PropertyType;
      cDst.ReadOnly = pdSrc.IsReadOnly;
      cDst.TypeConverter = pdSrc.Converter;
      //
      // Remarks:
      //     Currently supported values are "System.ComponentModel.Design.ComponentEditor"
      //     for extending design-time behavior of a component, and "System.Drawing.Design.UITypeEditor"
      //     for specifying the an editor for use with properties.
      EditorAttribute editorAttribute = (EditorAttribute)pdSrc.Attributes[typeof(EditorAttribute)];
      // Type.GetType returns null for a name it cannot resolve, so an unresolvable editor name
      // leaves the column without an editor.
      cDst.TypeEditor = editorAttribute == null ? null : Type.GetType(editorAttribute.EditorTypeName);
    }

    /// <summary>
    /// cDst.InitColumn overwrites cDst's inner column name with cSrc.Name and may overwrite its
    /// Name. Both are saved first and restored afterwards: the inner name always, the Name only
    /// when copyName is false. Only the groups whose flag is set on cDst are copied as settings.
    /// </summary>
    public  static void CopySettings(Column cSrc, Column cDst, bool copyName)
    {
      string OldinnerColumnName = cDst.InnerColumnName;
      string oldName = cDst.Name;

      cDst.InitColumn(cSrc);

      cDst.InnerColumnName = OldinnerColumnName;
      if(!copyName)
      {
        cDst.Name = oldName;
      }
    }

    /// <summary>
    /// Sets both flags, then copies name, caption, type, read-only flag and default value into
    /// local fields.
    /// </summary>
    protected virtual void InitColumn(DataColumn dataColumn)
    {
      m_InnerColumnName = dataColumn.ColumnName;

      #region flags
      HasIdentity = true;
      HasSettings = true;
      #endregion flags
      
      Name = dataColumn.ColumnName;
      Caption = dataColumn.Caption;
      
      DataType = dataColumn.DataType;
      ReadOnly = dataColumn.ReadOnly;
      DefaultValue = dataColumn.DefaultValue;

      // Visible is true when the "Visible" entry is missing or its string equals bool.TrueString
      // ("True"); for example "False" gives false. Hidden is true only when a "Hidden" entry
      // exists and its ToString() is "True".
      Visible = (dataColumn.ExtendedProperties["Visible"]==null || ((string)dataColumn.ExtendedProperties["Visible"]) == true.ToString());
      Hidden = (dataColumn.ExtendedProperties["Hidden"] != null && dataColumn.ExtendedProperties["Hidden"].ToString() == true.ToString());

      // Format settings obtained for the DataColumn are kept only when they are themselves a
      // TypeConverter. Otherwise the converter is left as it was.
      var fs = FormatSettingsProvider.Current.FromDataColumn(dataColumn, true);
      if (fs is TypeConverter)
      {
              this.TypeConverter = (TypeConverter)fs;
      }
    }

    /// <summary>
    /// Copies from another column group by group. Identity goes through the setters when
    /// HasIdentity is true, and straight into base otherwise. Settings are copied only when
    /// HasSettings is true and stay delegated otherwise.
    /// </summary>
    protected virtual void InitColumn(Column column)
    {
      // The inner name is set first so that delegated reads afterwards resolve to column in the
      // data source.
      m_InnerColumnName = column.Name;

      if(HasIdentity)
      {
        Name = column.Name;
        Caption = column.Caption;
      }
      else
      {
        // Writes base directly because the overridden setters would forward to the inner column
        // through InnerColumnVerify.
        base.Name = column.Name;
        base.Caption = column.Caption;
      }
      
      if(HasSettings)
      {
        DataType = column.DataType;
        DefaultValue = column.DefaultValue;
        Visible = column.Visible;
        Hidden = column.Hidden;
        ReadOnly = column.ReadOnly;
        TypeConverter = column.TypeConverter; // !
        TypeEditor = column.TypeEditor;
        // AddRange merges the entries into the existing bag rather than replacing it.
        ExtendedProperties.AddRange(column.ExtendedProperties);
      }
    }
    #endregion InitDefaults

    #endregion Initialisierung

    #region Properties
    #region Properties

    
    // die folgenden Properties sind virtual ohne Implementierung
    // um die entsprechenden Spalt-Typen zu überschreiben

    #region IsInfrastructureColumn
    // Virtual, nicht implementiert um von Columns-Diensten überlagert zu werden
    public virtual bool IsInfrastructureColumn
    {
      get
      {
        // Base columns are never infrastructure columns; derived column kinds override this.
        return false;
      }
    }
    #endregion IsInfrastructureColumn

    #region IsCalculated
    // Virtual, nicht implementiert um von Columns-Diensten überlagert zu werden
    public virtual bool IsCalculated
    {
      get
      {
        // Base columns are never calculated; derived column kinds override this.
        return false;
      }
    }
    #endregion IsCalculated

    #region identity: HasIdentity, HasSettings

    // Liefert/setzt true, wenn die Identität der Spalte (Name und Caption) 
    // selbst bestimmt werden soll, oder von der InnerColumn/Inner-PropertyDescriptor zu beziehen ist.
    public bool HasIdentity
    {
      // True when the flag is set, or when an attached DataSource is not Ready. During loading,
      // Name and Caption are therefore read from and written to the local fields. Once the source
      // is Ready, the flag alone decides.
      get
      {
        // Die Spalte ist mit einer DataSource verbunden, die noch nicht fertig initialisiert ist
        // (z.B. eine DataSource für einen DataSourceCatalog vor Aufruf von
        // IDataSourceCatalogSupport.OnCatalogLoaderCompleted)
        // Wir können die Identität der DataSource (noch) nicht feststellen
        
        // => Wir interpretieren die Spalte, als ob HasIdentity=True wäre.

        return _HasIdentity || (DataSource != null && !DataSource.Ready);
      }
      set {_HasIdentity = value;}
    }

    // Liefert/setzt true, wenn die Einstellungen der Spalte (DataType, Visible, DefaultValue, etc)
    // selbst bestimmt werden soll, oder von der InnerColumn/Inner-PropertyDescriptor zu beziehen ist.
    public bool HasSettings
    {
      // Same rule as HasIdentity. A column with the flag false therefore uses its local settings
      // while loading and switches to its inner source once the DataSource becomes Ready.
      get
      {
        // Die Spalte ist mit einer DataSource verbunden, die noch nicht fertig initialisiert ist
        // (z.B. eine DataSource für einen DataSourceCatalog vor Aufruf von
        // IDataSourceCatalogSupport.OnCatalogLoaderCompleted)
        // Wir können die Identität der DataSource (noch) nicht feststellen
        
        // => Wir interpretieren die Spalte, als ob HasSettings=True wäre.

        return _HasSettings  || (DataSource!= null && !DataSource.Ready);
      }
      set { _HasSettings  = value;}
    }

    #region Name
    public override string Name
    {
      // Three cases. Without identity and without an inner descriptor, the stored inner name is
      // returned. Without identity but with a descriptor, the descriptor's Name is returned; the
      // Verify accessor looks it up again and throws if it has vanished. With identity, the base
      // name is returned. Example: a column with HasIdentity false wrapping "Price" reports
      // "Price".
      get
      {
        if(!HasIdentity && InnerPropertyDescriptor == null ) 
        {
          return m_InnerColumnName;
        }
        else if(!HasIdentity && InnerPropertyDescriptor != null)
        {
          // wenn noch kein Name gesetzt ist, versuchen wird InnerColumn Namen zu ermitteln
          return InnerPropertyDescriptorVerify.Name; 
        }
        else
        {
          return base.Name;
        }
      }
      set
      {
        // Comparing against the current getter value makes an assignment of the same name a no-op,
        // with no descriptor reset and no events.
        if(Name == value)
        {
          return;
        }

        // The cached descriptor is tied to the old name, so it is disposed first and the data
        // source is told to rebuild its descriptor collection.
        ResetPropertyDescriptor();

        if(HasIdentity)
        {
          #region eigenständige Spalte
          base.Name = value;
          Reset();
          FirePropertyDescriptorChanged();
          #endregion eigenständige Spalte
        }
        else
        {
          #region nicht eigenständige Spalte
          // Without identity the rename is pushed to the inner column, which must exist and not be
          // deleted, and the base name is updated as well.
          InnerColumnVerify.Name= value;
          base.Name = value;
          #endregion nicht eigenständige Spalte
        }
      }
    }
    #endregion Name

    #region Caption
    public override string Caption
    {
      get
      {
        // Unlike Name, there is no fallback to m_InnerColumnName: without identity and without an
        // inner descriptor, base.Caption is returned.
        if(!HasIdentity && InnerPropertyDescriptor != null)
        {
          // wenn noch keine Caption gesetzt ist, versuchen wird InnerColumn Namen zu ermitteln
          return InnerPropertyDescriptorVerify.DisplayName; 
        }
        else
        {
          return base.Caption;
        }
      }
      set
      {
        if(Caption == value)
        {
          return;
        }
        
        // A caption change keeps the cached descriptor and only announces
        // PropertyDescriptorChanged.
        if(HasIdentity)
        {
          #region eigenständige Spalte
          base.Caption = value;
          FirePropertyDescriptorChanged();
          #endregion eigenständige Spalte
        }
        else
        {
          #region nicht eigenständige Spalte
          InnerColumnVerify.Caption= value;
          base.Caption = value;
          #endregion nicht eigenständige Spalte
        }
      }
    }
    #endregion Caption
    #endregion identity

    #region RowType
    // Row ist entweder System.Data.DataRow (für DataTableSource) 
    // oder der Object-Typ einer verbundenen Liste
    public Type RowType
    {
      get
      {
        // Requires an attached DataSource. CreatePropertyDescriptor passes this type to each new
        // ColumnPropertyDescriptor.
        return m_DataSource.RowType;
      }
    }
    #endregion RowType



    #endregion
    #endregion Properties


    #region Events
    #region Events

    #region FirePropertyChanged()
    protected virtual void FirePropertyChanged()
    {
      // RaiseChanged is inherited from LTComponent and reports a property-level change of the
      // column.
      RaiseChanged(ChangeCategory.PropertyChanged);
    }
    #endregion FirePropertyChanged

    #region FireListChanged(ListChangedEventArgs args)
    // feuert das dazu gehörende Ereignis, falls DataSource <> null
    protected virtual void FireListChanged(ListChangedEventArgs args)
    {
      // Forwards the event to the data source. Without a DataSource nothing is raised, so changes
      // to a detached column go unannounced.
      if(DataSource != null)
      {
        DataSource.FireListChanged(args);
      }
    }
    #endregion FireListChanged(ListChangedEventArgs args)

    #region FireResetList()
    // feuert das dazu gehörende Ereignis, falls DataSource <> null
    protected virtual void FireResetList()
    {
      if(DataSource != null)
      {
        DataSource.FireResetList();
      }
    }
    #endregion FireResetList

    #region ResetList()
    // feuert das dazu gehörende Ereignis, falls DataSource <> null
    // löscht zwischengespeicherte Inhalte der Liste und löst globale Änderung der DataSource aus
    protected virtual void ResetList()
    {
      if(DataSource != null)
      {
        // Clears the data source's cached content, as opposed to FireResetList, which only raises
        // the notification.
        DataSource.Reset();
      }
    }
    #endregion ResetList

    #region FirePropertyDescriptorChanged
    protected virtual void FirePropertyDescriptorChanged()
    {
      // Index -1 marks a schema change that is not tied to a row. Reading PropertyDescriptor here
      // may create the descriptor.
      FireListChanged(new ListChangedEventArgs(ListChangedType.PropertyDescriptorChanged, -1, PropertyDescriptor));
    }

    public void FireColumnChanged()
    {
      // ItemChanged with index -1 signals that the column's values changed, not its schema.
      FireListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, -1, PropertyDescriptor));
    }

    #endregion FirePropertyDescriptorChanged

    #endregion Events
    #endregion Events


    #region Zugriff auf Datenquelle
    #region Zugriff auf Datenquelle

    #region DataSource
    public virtual DataSourceBase DataSource
    {
      get 
      {
        return m_DataSource; 
      }
      // The InterceptListChanged handler is attached only when InterceptListChangedEvent is true.
      // The old source is unsubscribed before the field is replaced, so it stops calling into this
      // column. Removing a new delegate works because delegates with the same target and method
      // compare equal.
      protected internal set
      {
        if(m_DataSource == value)
        {
          return;
        }

        if(null != m_DataSource && InterceptListChangedEvent)
        {
          m_DataSource.InterceptListChanged -= new DataSourceBase.InterceptListChangedEventHandler(OnInterceptListChanged);
        }

        m_DataSource = value;

        if(null != m_DataSource && InterceptListChangedEvent)
        {
          m_DataSource.InterceptListChanged += new DataSourceBase.InterceptListChangedEventHandler(OnInterceptListChanged);
        }
      }
    }
    #endregion RowDataSource

    #region SetDataSourceCore
    /// <summary>
    /// One-time attachment that does no event wiring. It throws if a source is already set, if
    /// dataSource is null, or if dataSource.Columns already contains this column, so it must be
    /// called before the column is added.
    /// </summary>
    public void SetDataSourceCore(DataSourceBase dataSource)
    {
      if(m_DataSource != null)
      {
        throw new InvalidOperationException("DataSource already set.");
      }
      if(dataSource == null)
      {
        throw new ArgumentNullException();
      }
      if(dataSource.Columns.Contains(this))
      {
        throw new InvalidOperationException("Column already inserted.");
      }

      m_DataSource = dataSource;
    }
    #endregion SetDataSourceCore

    #region GetMismatchValue
    protected internal virtual object GetMismatchValue()
    {
      // The data source decides the mismatch value for the current DataType. A detached column
      // falls back to DBNull.
      if(DataSource != null)
      {
        return DataSource.GetMismatchValue(DataType);
      }
      else
      {
        return System.DBNull.Value; 
      }
    }
    #endregion GetMismatchValue
    #endregion Zugriff auf Datenquelle
    #endregion Zugriff auf Datenquelle


    #region OnListChanged-Event
    #region OnListChanged-Event

    protected virtual bool InterceptListChangedEvent
    {
      // False in the base class, so the DataSource setter never subscribes. Derived columns
      // override this together with OnInterceptListChanged.
      get
      {
        return false;
      }
    }

    protected virtual void OnInterceptListChanged(object sender, DataSourceBase.InterceptListChangedEventArgs e)
    {
    }

    #endregion OnListChanged-Event
    #endregion OnListChanged-Event



    #region Hilfsmethoden
    #region Hilfsmethoden

    #region InnerMostColumn
    public virtual Column InnerMostColumn
    {
      // Walks down the InnerColumn chain. It stops at a column that has no inner column, or at the
      // first inner column whose DataSource IsRootIdentity. Example: A wraps B (source not root),
      // which wraps C (source root); the result is C even if C itself wraps another column. The
      // starting column is never tested for IsRootIdentity.
      get
      {
        Column m_InnerMost = this;

        while(m_InnerMost != null)
        {
          if(m_InnerMost.InnerColumn == null)
          {
            return m_InnerMost;
          }

          m_InnerMost = m_InnerMost.InnerColumn;

          if(m_InnerMost.DataSource.IsRootIdentity)
          {
            return m_InnerMost;
          }
        }
        // der folgende Wert kommt nur im Fehlerfall zurück
        return null;
      }
    }
    #endregion InnerMostColumn

    #region InnerMostColumnName
    public string InnerMostColumnName
    {
      get
      {
        // Null only when InnerMostColumn returns null.
        Column m_InnerMost = InnerMostColumn;

        if(m_InnerMost != null)
        {
          return m_InnerMost.Name;
        }
        else
        {
          // der folgende Wert kommt nur im Fehlerfall zurück
          return null;
        }
      }
    }
    #endregion InnerMostColumnName

    #region InnerMostColumnCaption
    public string InnerMostColumnCaption
    {
      get
      {
        // Null only when InnerMostColumn returns null.
        Column m_InnerMost = InnerMostColumn;

        if(m_InnerMost != null)
        {
          return m_InnerMost.Caption;
        }
        else
        {
          // der folgende Wert kommt nur im Fehlerfall zurück
          return null;
        }
      }
    }
    #endregion InnerMostColumnCaption


    // Indexer: nimmt die Datenzeile als Parameter, z.B. DataView.Columns[matchingRows[i]]
    #region this[object row] (get, set)
    public object this[object row]
    {
      get
      {
        // The row must be an outer row of the DataSource. Without a DataSource the descriptor is
        // null and access throws NullReferenceException.
        return PropertyDescriptor.GetValue(row);
      }
      set
      {
        PropertyDescriptor.SetValue(row, value);
      }
    }


    // liefert den Wert der Spalte in der Zeile mit gegebenem Index zurück.
    public object this[int rowIndex]
    {
      get
      {
        // The row is looked up by index in the DataSource's outer row list and then read or
        // written through the column's descriptor.
        return PropertyDescriptor.GetValue(DataSource[rowIndex]);
      }
      set
      {
        PropertyDescriptor.SetValue(DataSource[rowIndex], value);
      }
    }

    #region InternalCount
    // gibt die Länge der internen (verbundenen) Liste zurück
    protected internal int InternalCount
    {
      get
      {
        // This and the following internal helpers forward unchanged to the same-named DataSource
        // members and need an attached source.
        return m_DataSource.InternalCount;
      }
    }
    #endregion InternalCount

    #region InternalRow(int index)
    // gibt die Instanz einer Zeile zurück, z.B.  DataSource1.InnerColumnSource.Row(index)
    protected internal object InternalRow(int index)
    {
      return m_DataSource.InternalRow(index);
    }
    #endregion InternalRow(int index)

    #region InternalRows
    // gibt die Instanz der gesamten verbundenen Datenliste zurück
    protected internal IEnumerable InternalRows
    {
      get
      {
        return m_DataSource.InternalRows;
      }
    }
    #endregion InternalRows
    #endregion Indexer

    #region InternalPropertyDescriptors
    // gibt Zugriff auf die Propertydescriptors der inneren Datensquelle
    protected internal PropertyDescriptorCollection InternalPropertyDescriptors
    {
      get
      {
        // Returns null when the column is detached, which in turn makes InnerPropertyDescriptor
        // null.
        if(m_DataSource != null)
        {
          return m_DataSource.InternalPropertyDescriptors;
        }
        else
        {
          return null;
        }
      }
    }
    #endregion

    #region RowIndexFromRow
    protected internal int RowIndexFromRow(object outerRow)
    {
      return m_DataSource.RowIndexFromRow(outerRow);
    }
    #endregion RowIndexFromRow

    #region InternalRowFromRow
    protected internal object InternalRowFromRow(object outerRow)
    {
      return m_DataSource.InternalRowFromRow(outerRow);
    }
    #endregion InternalRowFromRow

    #region InternalRowIndexFromRow
    protected internal int InternalRowIndexFromRow(object outerRow)
    {
      return m_DataSource.InternalRowIndexFromRow(outerRow);
    }
    #endregion InternalRowIndexFromRow
    #endregion Hilfsmethoden

    #region BeginSetValue, EndSetValue
    protected internal void BeginSetValue(ExtendedListChangedEventArgs e)
    {
      // Forwards the event args to the DataSource's BeginSetValue.
      m_DataSource.BeginSetValue(e);
    }

    protected internal void EndSetValue(ExtendedListChangedEventArgs e)
    {
      // Forwards the event args to the DataSource's EndSetValue.
      m_DataSource.EndSetValue(e);
    }

    #endregion
    #endregion Hilfsmethoden



    #region InnerColumn-Implementierung
    #region InnerColumnName
    public string InnerColumnName
    {
      get
      {
        return m_InnerColumnName;
      }

      set
      {
        // Changing the key invalidates the cached inner column and descriptor and raises both
        // notifications. The identity and settings flags are not changed.
        if(m_InnerColumnName == value)
        {
          return;
        }
        m_InnerColumnName = value;

        ResetPropertyDescriptor();
        Reset();

        FirePropertyDescriptorChanged();
        FirePropertyChanged();
      }
    }
    #endregion InnerColumnName

    #region InnerColumn
    public virtual Column InnerColumn
    {
      get
      {
        // Once found, the inner column stays cached until Reset clears it.
        if(m_InnerColumn != null)
        {
          return m_InnerColumn;
        }

        PropertyDescriptor innerDescriptor = InnerPropertyDescriptor;

        // Only a ColumnPropertyDescriptor yields a Column. A plain descriptor, such as a DataTable
        // or object property, gives null, although InnerPropertyDescriptor is still usable.
        if(innerDescriptor is ColumnPropertyDescriptor)
        {
          m_InnerColumn = ((ColumnPropertyDescriptor)innerDescriptor).Column;
          return m_InnerColumn;
        }
        return null;
      }
      
    }

        #region  InnerColumnVerify
        public Column InnerColumnVerify
        {
            get
            {
                // Every delegated getter and setter goes through this accessor. A missing or
                // deleted inner column therefore raises InvalidOperationException instead of
                // producing a default value.
                var ic = this.InnerColumn;
                if(ic == null)
                {
                  
                  throw new InvalidOperationException(string.Format("050720131616: Column '{0}' not found", this.InnerColumnName));
                }
                else if(ic.Deleted)
                {
                  
                  throw new InvalidOperationException(string.Format("050720131617: Column '{0}' deleted", this.InnerColumnName));
                }
                else
                {
                  return ic;
                }
            }
        }
        #endregion InnerColumnVerify

    #endregion InnerColumn

    #region InnerPropertyDescriptor
    // liefert die PropertyDescriptor der verbundenen Datenliste
    // wie die DataSource das macht bleibt verborgen: z.B. BindingList, PropertyDescriptor.GetChildProperties, evtl. Fallback(!) DataTable.TypeDescriptionProvider 
    protected internal virtual PropertyDescriptor InnerPropertyDescriptor
    {
      get
      {
        // Null when there is no key or no descriptor collection. The collection's name indexer is
        // case-sensitive and returns null when nothing matches.
        if(string.IsNullOrEmpty(m_InnerColumnName))
        {
          return null;
        }
        PropertyDescriptorCollection pdc = InternalPropertyDescriptors;
        if(pdc != null)
        {
          return pdc[m_InnerColumnName];
        }

        return null;
      }
    }
        protected internal PropertyDescriptor InnerPropertyDescriptorVerify
        {
            get
            {
                // Same lookup, but a failure throws InvalidOperationException naming
                // InnerColumnName.
                var result = this.InnerPropertyDescriptor;
                if (result == null)
                {
                    throw new InvalidOperationException(string.Format("PropertyDescriptor '{0}' not found", this.InnerColumnName));
                }
                else
                {
                    return result;
                }
            }
        }
    #endregion InnerPropertyDescriptor
    #endregion InnerColumn-Implementierung

    #region DataType
    public bool ConvertToDataType
    {
      // Only stored and serialized here, as the "Convert" attribute. Nothing in this class reads
      // it for conversion.
      get
      {
        return m_ConvertToDataType;
      }
      set
      {
        m_ConvertToDataType = value;
      }
    }



    public Type DataType
    {
      get
      {
        // Without settings, the inner descriptor's PropertyType is also written into m_DataType,
        // so switching HasSettings on later keeps the type last read. The getter reads from the
        // descriptor, while the setter forwards through InnerColumnVerify, which needs a Column as
        // the inner source.
        m_DataType = 
          HasSettings ?
          m_DataType :
          InnerPropertyDescriptorVerify.PropertyType; 

        return m_DataType;
      }
      set
      {
        if(DataType == value)
        {
          return;
        }
    
        if(value == null)
        {
          throw new ArgumentNullException("DataType");
        }

        if(HasSettings)
        {
          m_DataType = value;
          // The converter is cleared so the next TypeConverter read calls CreateTypeConverter for
          // the new type.
          m_TypeConverter = null;
          FirePropertyDescriptorChanged();
          FirePropertyChanged();
        }
        else 
        {
          InnerColumnVerify.DataType = value;
        }
      }
    }
    #endregion DataType

    #region  PropertyDescriptor
    #region Reset

    // Setzt die internen Informationen zurück, so dass diese neu bezogen werden müssen.
    // Wird ausgelöst, wenn die Live-Einstellungen (Name, Caption, Converter, DataType, etc.) sich ändern
    protected internal virtual void Reset()
    {
      // Drops the cached inner column and tells the existing descriptor to discard what it has
      // cached. The descriptor object itself is kept.
      m_InnerColumn = null;
      if (m_PropertyDescriptor != null)
      {
        m_PropertyDescriptor.Reset();
      }
    }
    #endregion Reset


    #region ResetPropertyDescriptor
    // löscht den Verweis auf intern erstellte PropertyDescriptor.
    // wird ausgelöst, wenn die Eigenschaften der Column geändert werden
    // (Name, InnerColumnName).
    protected virtual void ResetPropertyDescriptor()
    {
      // Unlike Reset, this disposes and forgets the descriptor and has the data source rebuild its
      // collection, so the next PropertyDescriptor read creates a fresh one.
      Reset();
      if(m_PropertyDescriptor != null)
      {
        m_PropertyDescriptor.Dispose();
      }
      m_PropertyDescriptor = null;

      if(DataSource != null)
      {
        DataSource.ResetPropertyDescriptorCollection();
      }
    }
    #endregion ResetPropertyDescriptor

    #region CreatePropertyDescriptor
    protected virtual ColumnPropertyDescriptor CreatePropertyDescriptor()
    {
      // A detached column cannot build a descriptor because RowType needs the data source.
      if(m_DataSource == null)
      {
        return null;
      }

      return new ColumnPropertyDescriptor(this, RowType);
    }
    #endregion CreatePropertyDescriptor

    #region PropertyDescriptor
    // liefert einen PropertyDescriptor für die virtuelle Spalte.
    public ColumnPropertyDescriptor PropertyDescriptor
    {
      get
      {
        // A descriptor that is already cached is still returned after the source is gone. Only a
        // column with neither a source nor a cache yields null.
        if(m_DataSource == null && m_PropertyDescriptor == null)
        {
          return null;
        }

        // Catches a name changed without going through the Name setter. It traces an assertion and
        // rebuilds the descriptor so that its Name matches again.
        if(m_PropertyDescriptor != null && HasIdentity && m_PropertyDescriptor.Name != Name)
        {
          TraceHelper.Assert();
          ResetPropertyDescriptor();
        }
        if(m_PropertyDescriptor == null)
        {
          m_PropertyDescriptor = CreatePropertyDescriptor();
        }
        return m_PropertyDescriptor;
      }
    }
    #endregion PropertyDescriptor
    #endregion PropertyDescriptor

    #region Visible
    public bool Visible
    {
      get
      {
        // A deleted column always reads as invisible and ignores writes. Hidden mirrors this by
        // reading as hidden.
        if (Deleted)
        {
           return false;
        }
        // As with DataType, a delegated read stores the inner value in m_Visible.
        m_Visible = HasSettings ? m_Visible : InnerColumnVerify.Visible;
          return m_Visible;

      }
      set
      {
        if (Deleted)
        {
          return;
        }
        if(Visible == value)
        {
          return;
        }

        if(HasSettings)
        {
          m_Visible = value;
          FirePropertyDescriptorChanged();
          FirePropertyChanged();
        }
        else 
        {
          InnerColumnVerify.Visible = value;
        }
      }
    }
    #endregion Visible

    #region ReadOnly
    public virtual bool ReadOnly
    {
      get
      {
        // The setter has no equality check, so every assignment with HasSettings true raises both
        // notifications.
        m_ReadOnly = 
          HasSettings ?
          m_ReadOnly :
          this.InnerPropertyDescriptorVerify.IsReadOnly; 

        return m_ReadOnly;
      }
      set
      {
        if(HasSettings)
        {
          m_ReadOnly = value;
          FirePropertyDescriptorChanged();
          FirePropertyChanged();
        }
        else 
        {
          InnerColumnVerify.ReadOnly = value;
        }
      }
    }
    #endregion ReadOnly

    #region Hidden
    public bool Hidden
    {
      get
      {
        if (Deleted)
        {
          // A deleted column always reads as hidden and ignores writes.
          return true;
        }
        m_Hidden = HasSettings ? m_Hidden : InnerColumnVerify.Hidden;
        return m_Hidden;

      }
      set
      {
        if (Deleted)
        {
          return;
        }
        if (Hidden == value)
        {
          return;
        }

        if (HasSettings)
        {
          m_Hidden = value;
          FirePropertyDescriptorChanged();
          FirePropertyChanged();
        }
        else
        {
          InnerColumnVerify.Hidden = value;
        }
      }
    }
    #endregion Hidden

    #region DefaultValue
    public virtual object DefaultValue
    {
      get
      {
        m_DefaultValue = 
          HasSettings ?
          m_DefaultValue :
          InnerColumnVerify.DefaultValue; 
                            
        return m_DefaultValue;
      }
      set
      {
        // == on object compares references, so a freshly boxed value equal to the current one, for
        // example a second 0, still counts as a change.
        if(DefaultValue == value)
        {
          return;
        }

        if(HasSettings)
        {
          m_DefaultValue = value;
          FirePropertyDescriptorChanged();
          FirePropertyChanged();
        }
        else
        {
          InnerColumnVerify.DefaultValue = value;
        }
      }
    }
    #endregion DefaultValue
        
    #region TypeConverter

    #region CreateDefaultTypeConverter
    protected virtual TypeConverter CreateTypeConverter()
    {
      // The base returns null. With HasSettings true and no explicit converter, the getter calls
      // this again on every read.
      return null;
    }

    #endregion

    #region IsSystemTypeConverter
    public static bool IsSystemTypeConverter(TypeConverter c)
    {
      // True only when the converter's type comes from an assembly in the global assembly cache. A
      // null converter gives false.
      bool result = c?.GetType()?.Assembly?.GlobalAssemblyCache ?? false;
      return result;

    }
    #endregion IsSystemTypeConverter

        public virtual TypeConverter TypeConverter
    {
      get
      {
        if(this.HasSettings)
        {
          if(m_TypeConverter == null)
          {
            m_TypeConverter = CreateTypeConverter();
          }
          return m_TypeConverter;
        }
        else
        {
          // Unlike most delegated reads, a missing inner descriptor returns null here instead of
          // throwing.
          if(InnerPropertyDescriptor != null)
          {
            return InnerPropertyDescriptorVerify.Converter;
          }
          else 
          {
            return null;
          }
        }
      }

      set
      {
        if(TypeConverter == value)
        {
          return;
        }

        // Only traces an assertion; a converter from a GAC assembly is still accepted.
        TraceHelper.Assert(value == null || !IsSystemTypeConverter(value), "Globale Typen sollten nicht als TypeConverter verwendet werden.");

        if(this.HasSettings)
        {
          m_TypeConverter = value;
          // Reset makes the existing descriptor drop its cached information, so the new converter
          // is picked up without rebuilding the descriptor.
          Reset();
          FirePropertyChanged();
          FirePropertyDescriptorChanged();
        }
        else 
        {
          InnerColumnVerify.TypeConverter = value;
        }
      }
    }
    #endregion TypeConverter

    #region TypeEditor
    public Type TypeEditor
    {
      get
      {
        // A delegated read stores the inner editor type in m_TypeEditor.
        m_TypeEditor = HasSettings ? m_TypeEditor :InnerColumnVerify.TypeEditor;
        return m_TypeEditor;
      }
      set
      {
        if(TypeEditor == value)
        {
          return;
        }

        if(HasSettings)
        {
          m_TypeEditor = value;
          Reset();
          FirePropertyChanged();
          FirePropertyDescriptorChanged();
        }
        else 
        {
          InnerColumnVerify.TypeEditor = value;
        }

      }
    }

        #region Deleted
        public override bool Deleted
        {
            get
            {
                return base.Deleted;
            }
            set
            {
                if (base.Deleted == value)
                {
                    return;
                }
                base.Deleted = value;
                // Toggling the flag is announced to bound lists as removal or re-addition of the
                // column's descriptor, with index -1.
                if (value)
                {
                    FireListChanged(new ListChangedEventArgs(ListChangedType.PropertyDescriptorDeleted, -1, PropertyDescriptor));
                }
                else
                {
                    FireListChanged(new ListChangedEventArgs(ListChangedType.PropertyDescriptorAdded, -1, PropertyDescriptor));
                }
            }
        }
        #endregion
    #endregion TypeEditor

    #region ExtendedProperties

    // falls this.HasSettings == false, werden alle ExtendedProperties
    // dynamisch aus der InnerColumn bezogen
    public PropertyBag ExtendedProperties
    {
      get
      {
        // In the delegated case, entries added to the returned bag end up in the inner column's
        // bag.
        if(this.HasSettings)
        {
          return m_ExtendedProperties;
        }
        else
        {
          return InnerColumnVerify.ExtendedProperties;
        }
      }
    }
    #endregion

    #region Methoden
    #region Methoden

    #region Dispose
    public override void Dispose()
    {
      // Detaching first unsubscribes intercept handling and means ResetPropertyDescriptor no
      // longer asks the data source to rebuild its collection.
      DataSource = null;
      if(m_PropertyDescriptor != null && null != m_PropertyDescriptor)
      {
        m_PropertyDescriptor.Dispose();
        ResetPropertyDescriptor();
      }
      base.Dispose();
    }
    #endregion Dispose


    #region Serialisierung

    #region Deserialisierung

    public override void ReadXml(XmlReader reader)
    {
      // Reading only ever turns the flags on. A "Name" attribute enables identity, and a
      // "DataType" attribute enables settings. Attribute values go straight into fields without
      // events, with the current property values as defaults for missing attributes.
      LTXmlReaderHelper LTReader = new LTXmlReaderHelper(reader);

      m_InnerColumnName = LTReader.GetAttribute("InnerColumnName", InnerColumnName);

      if(LTReader.GetAttribute("Name", null as string) != null)
      {
        HasIdentity = true;
      }
      if(LTReader.GetAttribute("DataType", null as string) != null)
      {
        HasSettings = true;
      }

      // wenn wir im Debugger hier stehen bleiben, ist bei den folgenden Attributen etwas falsch gelaufen.
      if(HasSettings != _HasSettings)
      {
        // A mismatch means the data source is not Ready while the flag is false. The reads below
        // then still use the local fields.
        TraceHelper.Assert("HasSettings != _HasSettings");
      }

      if(HasIdentity)
      {
        // Base fields are written directly, bypassing the Name setter and its descriptor reset.
        m_name = LTReader.GetAttribute("Name", m_name);
        m_caption = LTReader.GetAttribute("Caption", m_caption);
      }
      if(HasSettings)
      {
        m_DataType = LTReader.GetAttribute("DataType", DataType);
        m_ReadOnly = LTReader.GetAttribute("ReadOnly", ReadOnly);
        m_Visible = LTReader.GetAttribute("Visible", this.Visible);
        m_Hidden = LTReader.GetAttribute("Hidden", Hidden);
        m_ConvertToDataType = LTReader.GetAttribute("Convert", ConvertToDataType);
        // These helpers use the property setters and so raise notifications. ReadDefaultValue must
        // run after DataType is read because it parses against DataType.
        ReadTypeConverter(LTReader);
        ReadTypeEditor(LTReader);
        ReadDefaultValue(LTReader);
      }

      // Mirrors WriteBaseClass(null) in WriteXml, placed at the same point between the attributes
      // and the TypeConverter and Properties entries.
      LTReader.ReadElements(null);
      
      if(HasSettings)
      {
        // A converter stored as an element replaces any converter created from the
        // TypeConverterName attribute. If the element is missing, the existing converter is kept.
        TypeConverter converter = (TypeConverter)LTReader.Read("TypeConverter");
        if(converter != null)
        {
          m_TypeConverter = converter;
        }
        // Replaces the bag as a whole. If the element is missing, the current bag is used as the
        // default.
        m_ExtendedProperties = (PropertyBag)LTReader.Read("Properties", m_ExtendedProperties);
      }
    }

    #endregion Deserialisierung

    #region Serialisierung

    public override void WriteXml(XmlWriter writer)
    {
      LTXmlWriterHelper LTWriter = new LTXmlWriterHelper(writer);

      // The attribute layout matches ReadXml: "Name" is written only with identity and "DataType"
      // only with settings, and that is how ReadXml restores both flags.
      LTWriter.WriteAttributeString("InnerColumnName", InnerColumnName);

      if(HasSettings != _HasSettings)
      {
        TraceHelper.Assert("HasSettings != _HasSettings");
      }

      if(HasIdentity)
      {
        LTWriter.WriteAttributeString("Name", Name);
        LTWriter.WriteAttributeString("Caption", Caption);
      }
      if(HasSettings)
      {
        LTWriter.WriteAttributeString("DataType", DataType);
        LTWriter.WriteAttributeString("ReadOnly", ReadOnly);
        LTWriter.WriteAttributeString("Visible", Visible);
        LTWriter.WriteAttributeString("Hidden", Hidden);
        LTWriter.WriteAttributeString("Convert", ConvertToDataType);
        WriteTypeConverter(LTWriter);
        WriteTypeEditor(LTWriter);
        WriteDefaultValue(LTWriter);
      }

      LTWriter.WriteBaseClass(null);

      if(HasSettings)
      {
        // Each converter is written once: an IXmlSerializable converter as this element, any other
        // converter only as a type-name attribute by WriteTypeConverter.
        if(TypeConverter is IXmlSerializable)
        {
          LTWriter.Write("TypeConverter", (IXmlSerializable)TypeConverter);
        }

        // An empty bag is omitted, and the reader then keeps its current bag.
        if(m_ExtendedProperties.Count > 0)
        {
          LTWriter.Write("Properties", m_ExtendedProperties);
        }
      }
    }

    #region WriteTypeConverter
    private void WriteTypeConverter(LTXmlWriterHelper LTWriter)
    {
      if(TypeConverter == null || TypeConverter is IXmlSerializable)
      {
        return;
      }
      // Only the type name is stored. On reading, ReadTypeConverter creates it again with a
      // parameterless constructor, so any converter state is not carried over.
      LTWriter.WriteAttributeString("TypeConverterName", TypeConverter.GetType());
    }
    #endregion WriteTypeConverter

    #region WriteTypeEditor
    private void WriteTypeEditor(LTXmlWriterHelper LTWriter)
    {
      if(TypeEditor == null)
      {
        return;
      }

      LTWriter.WriteAttributeString("EditorTypeName", TypeEditor);
    }
    #endregion WriteTypeEditor

    #region WriteDefaultValue
    private void WriteDefaultValue(LTXmlWriterHelper LTWriter)
    {
      // A default value is written only when it is not null or DBNull, implements IConvertible,
      // and DataType is IConvertible or an enum. It is written in the invariant culture, so 1.5
      // becomes "1.5" on any locale, and an enum value is written as its name.
      if(DefaultValue.IsNullOrDBNull())
      {
        return;
      }
      if(DataType == null)
      {
        return;
      }
      IConvertible c= DefaultValue as IConvertible;
      bool exactMatch = TypeHelpers.MatchType(DataType, typeof(IConvertible)) || DataType.IsEnum;
      if(c == null || !exactMatch)
      {
        Trace.TraceError("Warnung: Serialisierung für den Typ des DefaultValues nicht unterstützt.");
        return;
      }
      LTWriter.WriteAttributeString("DefaultValue", c.ToString(CultureInfo.InvariantCulture));
    }

    #endregion WriteDefaultValue

    #endregion Serialisierung

    #region LT-Deserialisierung

    #region ReadTypeEditor
    private void ReadTypeEditor(LTXmlReaderHelper LTReader)
    {
      // Goes through the setter. A missing attribute keeps m_TypeEditor, so no change is seen.
      TypeEditor = LTReader.GetAttribute("EditorTypeName", m_TypeEditor);
    }
    #endregion ReadTypeEditor

    #region ReadTypeConverter
    private void ReadTypeConverter(LTXmlReaderHelper LTReader)
    {
      // Missing attribute: nothing happens. Unresolvable type or object: an assertion is traced
      // and the step is skipped. Construction failure: a warning is added to the reader's status
      // and the converter is cleared.
      string TypeConvVal = LTReader.GetAttribute("TypeConverterName", null as string);
      if(string.IsNullOrEmpty(TypeConvVal))
      {
        return;
      }

      Type TypeConv = XmlConvertDataType.ToType(TypeConvVal);
      if(TypeConv == null || TypeConv == typeof(object))
      {
        TraceHelper.Assert(false, "Typ " + TypeConvVal + " nicht gefunden.", TypeConv != typeof(object));
        return;
      }

      try
      {
        TypeConverter = (TypeConverter)Activator.CreateInstance(TypeConv);
      }
      catch(Exception ex)
      {
        LTReader.AddStatusInfo(XmlStatusInfoType.Warning, "Formatierungsinformation der Spalte kann nicht gelesen werden",
          "Spalte: " + Caption + ", Typkonverter: " + TypeConv.FullName + ",\nDetails:" + ex.Message);
        TypeConverter = null;
      }
    }
    #endregion ReadTypeConverter

    #region ReadDefaultValue
    private void ReadDefaultValue(LTXmlReaderHelper LTReader)
    {
      // Parses against the DataType that ReadXml has already read. Enum names go through
      // Enum.Parse, which is case-sensitive and throws for unknown names. Other IConvertible types
      // use Convert.ChangeType with the invariant culture, matching WriteDefaultValue.
      string DefaultValueString = LTReader.GetAttribute("DefaultValue", null as string);

      if(string.IsNullOrEmpty(DefaultValueString))
      {
        return;
      }

      if(DataType == null)
      {
        return;
      }

      // This local shadows the property. The final this.DefaultValue assignment goes through the
      // setter and raises notifications.
      object DefaultValue = null;
      if(DataType.IsEnum)
      {
        DefaultValue = Enum.Parse(DataType, DefaultValueString);
      }
      else if(TypeHelpers.MatchType(DataType, typeof(IConvertible)))
      {
        DefaultValue = Convert.ChangeType(DefaultValueString, DataType, CultureInfo.InvariantCulture);
      }
      else
      { 
        Trace.TraceError("Warnung: Serialisierung für den Typ der Datenspalten nicht unterstützt; DefaultValue kann nicht gelesen werden.");
        return;
      }

      if(DefaultValue == null)
      {
        return;
      }
      this.DefaultValue = DefaultValue;
    }
    #endregion

    #endregion Deserialisierung
    #endregion Serialisierung

    #region Automatische Spalten-Erstellung
    #region ColumnGenerator-Implementierung
    #region ColumnGenerator
    /// <summary>
    /// Shared by all columns. It is created in the static constructor and can be replaced through
    /// the property below without any null check.
    /// </summary>
    private static ColumnGenerator m_ColumnGenerator;

    public static ColumnGenerator ColumnGenerator
    {
      get
      {
        return m_ColumnGenerator;
      }

      set
      {
        m_ColumnGenerator = value;
      }
    }
    #endregion ColumnGenerator
    #endregion ColumnGenerator-Implementierung

    #endregion Automatische Spalten-Erstellung
    #region ICloneable Implementierung
    #region Clone
    public virtual object Clone()
    {
      // The copy is made by an XML round trip, so only what WriteXml writes survives. State such
      // as the DataSource reference and cached descriptors is not carried over.
      Column clone = (Column)LTXmlReaderHelper.CloneSerializableObject(this);
      return clone;
    }

    public virtual object Clone(IXmlSerializable newObjectInstance)
    {
      // The serialized data is read into newObjectInstance, so the clone can be of another type
      // that reads the same XML.
      Column clone = (Column)LTXmlReaderHelper.CloneSerializableObject(this, newObjectInstance);
      return clone;
    }
    #endregion
    #endregion ICloneable Implementierung

    #region IEnumerable<Value> Implementierung
    #region GetEnumerator()
    // Die GetEnumerator-Methode ist wichtig, damit die Klasse von Formelfunktionen verwendet werden kann (Sum, Average, etc.)
    public IEnumerator<object> GetEnumerator()
    {
      // The iterator is lazy, so the DataSource check happens on the first MoveNext. A detached
      // column then yields nothing; otherwise the values are read through the descriptor in the
      // DataSource's row order.
      if(DataSource == null)
      {
        yield break;
      }

      foreach(object outerRow in this.DataSource)
      {
        yield return PropertyDescriptor.GetValue(outerRow);
      }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    #endregion GetEnumerator
    #endregion IEnumerable<Value> Implementierung

    #region GetIcon
    protected virtual IImage InternalGetIcon(IconProviderArgs args)
    {
      // The icon depends on DataType, which may be read through the inner descriptor and throw if
      // that descriptor cannot be found.
      return DataType.ColumnTypeImage(args);
    }

    IImage IIconProvider.GetIcon(IconProviderArgs args)
    {
      // Any exception, for example from a delegated column whose inner source has vanished, falls
      // back to the string type icon.
      try
      {
        return InternalGetIcon(args);
      }
      catch
      {
        return typeof(string).ColumnTypeImage(args);
      }
    }

    #endregion
    #endregion
    #endregion
  }
}
