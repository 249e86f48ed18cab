namespace BriveVik.Data.Common.Specialized {
    using BriveVik.Common.Xml;
    using BriveVik.Data.Aggregation;
    using BriveVik.Data.Common.Indexing;
    using BriveVik.Data.Common.Properties;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Xml;

    /// <summary>
    /// COlumn, die eine andere Spalteninformationne als Basis benötigt und Werte aus Aggregation erzeugen kann.
    /// </summary>
    public class AggregatedColumn : Column {

        /// <summary>
        /// Group is the default, which shows the group's own value and allows writing.
        /// </summary>
        protected GroupByMode m_GroupByMode = GroupByMode.Group;
        /// <summary>
        /// Bestimmt, ob der GroupByMode-Spaltentitel anhängen soll.
        /// </summary>
        public bool DecorateCaptionWithAggregationMode = true;
        /// <summary>
        /// Neues Objekt.
        /// </summary>
        public AggregatedColumn() {
            HasIdentity = true;
            HasSettings = true;
        }
        /// <summary>
        /// Neues Objekt
        /// </summary>
        /// <param name="innerColumnName">Name der Spalte, aus der gelesen wird.</param>
        /// <param name="innerColumnCaption">Titel der Spalte, aus der gelesen wird.</param>
        /// <param name="innerType">Datentyp der Spalte, aus der gelesen wird.</param>
        /// <param name="aggregationMode">Aggregationsmodus.</param>
        public AggregatedColumn(string innerColumnName, string innerColumnCaption, Type innerType, GroupByMode aggregationMode)
            : base(innerColumnName, innerColumnCaption, innerType) {
            HasIdentity = true;
            HasSettings = true;
            GroupByMode = aggregationMode;
        }
        /// <summary>
        /// Neues Objekt
        /// </summary>
        /// <param name="innerColumn">die Spalte, aus der gelesen wird.</param>
        /// <param name="aggregationMode">Aggregationsmodus.</param>
        public AggregatedColumn(Column innerColumn, GroupByMode aggregationMode) {
            HasIdentity = true;
            HasSettings = true;
            // A null inner column is allowed here, and the mode is still stored.
            if (innerColumn != null)
                InitColumn(innerColumn);
            GroupByMode = aggregationMode;
        }
        /// <summary>
        /// Neues Objekt
        /// </summary>
        /// <param name="innerColumn">die Spalte, aus der gelesen wird.</param>
        public AggregatedColumn(Column innerColumn)
            : this(innerColumn, GroupByMode.Group) {
        }
        /// <summary>
        /// Neues Objekt
        /// </summary>
        /// <param name="innerColumn">die Spalte, aus der gelesen wird.</param>
        /// <param name="aggregationMode">Aggregationsmodus.</param>
        public AggregatedColumn(PropertyDescriptor innerColumn, GroupByMode aggregationMode) {
            HasIdentity = true;
            HasSettings = true;
            if (innerColumn != null)
                InitColumn(innerColumn);
            GroupByMode = aggregationMode;
        }
        /// <summary>
        /// bestimmt, ob die Spalte die Inneren Einstellungen (oder ih Datentyp für constraint etc.)
        /// übernehmen kann/soll
        /// </summary>
        public virtual bool CanUseInnerSettings {
            get {
                return false;
            }
        }
        /// <summary>
        /// Gibt die innere Spalte zurück.
        /// </summary>
        public override Column InnerColumn {
            get {
                if (string.IsNullOrEmpty(InnerColumnName))
                    return null;
                // Wenn die Datasource noch nicht festgelegt wurde, PropertyDescriptor nicht abfragbar
                if (InternalPropertyDescriptors == null)
                    return null;
                // der PropertyDescriptor greift auf die Spalten zu, deshalb den Fetch auf Spalte umsetzen
                ColumnPropertyDescriptor Result = InternalPropertyDescriptors[InnerColumnName] as ColumnPropertyDescriptor;
                // A descriptor that is not a ColumnPropertyDescriptor yields no inner column.
                if (Result != null)
                    return Result.Column;
                return null;
            }
        }
        /// <summary>
        /// setzt die Quelle des Aggregates
        /// </summary>
        /// <param name="c">quell-Spalte</param>
        public void SetInnerColumn(Column c) {
            // Unlike the constructors, this method rejects null.
            if (c == null)
                throw new ArgumentNullException();
            InitColumn(c);
        }
        /// <summary>
        /// Titel aus der unteren Spalte
        /// </summary>
        public string InnerColumnCaption {
            get {
                // This needs a data source and an existing descriptor for InnerColumnName.
                // Otherwise the lookup fails.
                return InternalPropertyDescriptors[InnerColumnName].DisplayName;
            }
        }
        /// <summary>
        /// Typ aus der unteren Spalte
        /// </summary>
        public Type InnerColumnType {
            get {
                // The same precondition as InnerColumnCaption applies: a data source and a
                // descriptor for InnerColumnName.
                PropertyDescriptor prop = InternalPropertyDescriptors[InnerColumnName];
                return prop.PropertyType;
            }
        }
        /// <summary>
        /// setzt/gibt die Datenquelle aus. 
        /// </summary>
        public override DataSourceBase DataSource {
            get {
                return base.DataSource;
            }
            protected internal set {
                // The mode-derived type and caption are computed only on the first assignment, and
                // not while structural changes are suspended. Later reassignments keep the
                // existing type and caption.
                if (base.DataSource == null)
                {
                    base.DataSource = value;
                    if (!DataSource.SuspendStructuralChanges && !string.IsNullOrEmpty(InnerColumnName))
            {
                        InitGroupByMode();
                    }
                }
                else
                {
                    base.DataSource = value;
                }
            }
        }
        /// <summary>
        /// gibt den durch den Modus bestimmten Datentyp zurück.
        /// </summary>
        /// <param name="mode">Modus</param>
        /// <param name="baseType">Datentyp der Quelle</param>
        /// <returns></returns>
        public static Type DataTypeFromGroupByMode(GroupByMode mode, Type baseType) {
            if (mode == GroupByMode.Group)
                return baseType;
            // The cast carries the numeric value over, so every non-Group member of GroupByMode
            // has to match an AggregationMode member.
            AggregationMode agMode = (AggregationMode)mode;
            IAggregationMode dac = AggregationModeProvider.GetAggregationModeObject(agMode);
            if (dac != null) {
                return dac.ResultType(baseType);
            }
            // A mode without an aggregation object keeps the source type.
            return baseType;
        }
        /// <summary>
        /// zum Überprüfen von Änderungen am Aggregationsmodus.
        /// </summary>
        /// <param name="value"></param>
        protected virtual void CheckGroupByMode(GroupByMode value) {
        }
        /// <summary>
        /// Der Aggregationsmodus.
        /// </summary>
        public GroupByMode GroupByMode {
            get {
                return m_GroupByMode;
            }
            set {
                if (m_GroupByMode == value)
                    return;
                // The check runs before the field changes, so an override that throws leaves the
                // old mode in place.
                CheckGroupByMode(value);
                m_GroupByMode = value;
                // Kontrolle auf Änderung des Datentyps:
                if (m_DataSource == null)
                    return;
                InitGroupByMode();
                FirePropertyChanged();
            }
        }
        /// <summary>
        /// Definiert den Datentyp neu
        /// </summary>
        public void DetectDataType() {
            DetectDataType(null);
        }
        /// <summary>
        /// Definiert den Datentyp neu
        /// </summary>
        public void DetectDataType(Action beforeChangeDataType) {
            // Kontrolle auf Änderung des Datentyps:
            if (InnerColumn == null)
                return;
            Type newColumnType = DataTypeFromGroupByMode(m_GroupByMode, InnerColumnType);
            // If the type is unchanged, the callback is not invoked.
            if (DataType == newColumnType)
                return;
            if (beforeChangeDataType != null)
                beforeChangeDataType();
            DataType = newColumnType;
        }
        /// <summary>
        /// Initialisiert GroupByMode
        /// </summary>
        protected void InitGroupByMode() {
            // Nothing is derived until the inner column can be resolved through the data source.
            if (string.IsNullOrEmpty(InnerColumnName) || (InnerColumn == null))
                return;
            Type oldDataType = DataType;
            DetectDataType();
            // Decoration applies only outside Group mode and only while
            // DecorateCaptionWithAggregationMode is true.
            if (m_GroupByMode != GroupByMode.Group && DecorateCaptionWithAggregationMode) {
                AggregationMode agMode = (AggregationMode)m_GroupByMode;
                IAggregationMode dac = AggregationModeProvider.GetAggregationModeObject(agMode);
                // For example, inner caption "Umsatz" with description "Summe" gives "Umsatz
                // (Summe)".
                Caption = string.Format("{1} ({0})", dac.Description, InnerColumnCaption);
            } else {
                Caption = InnerColumnCaption;
            }
            // The comparison uses the type captured before DetectDataType, so the descriptor is
            // rebuilt only on a real type change.
            if (oldDataType != DataType)
                ResetPropertyDescriptor();
        }
        /// <summary>
        /// Bestimmt, ob das ReadOnly-Flag gesetzt werden darf, werft InvalidOperationException wenn Dimension nicht ReadOnly ist.
        /// </summary>
        /// <param name="value"></param>
        [System.Diagnostics.DebuggerStepThrough]
        protected virtual void ThrowIfInvalidReadOnlySetting(bool value) {
            // Outside Group mode only true may be assigned. Assigning false throws.
            if (!value && m_GroupByMode != GroupByMode.Group) {
                throw new InvalidOperationException();
            }
        }
        /// <summary>
        /// gibt an, ob die Column nur lese-Zugriff akzeptiert.
        /// </summary>
        public override bool ReadOnly {
            get {
                return base.ReadOnly || (m_GroupByMode != GroupByMode.Group);
            }
            [System.Diagnostics.DebuggerStepThrough]
            set {
                // The check runs before the base flag changes, so a rejected value leaves the flag
                // untouched.
                ThrowIfInvalidReadOnlySetting(value);
                base.ReadOnly = value;
            }
        }
        /// <summary>
        /// Erstellt einen PropertyDescriptor. Die von der Jüngstenableitung von ColumnPropertyDescriptor
        /// abgeleitete Klasse wir für die PropertyDescriptor-Erstellung benutzt.
        /// </summary>
        /// <returns></returns>
        protected override ColumnPropertyDescriptor CreatePropertyDescriptor() {
            return new AggregatedPropertyDescriptor(this, RowType);
        }
        /// <summary>
        /// Liest die XML-Struktur der Column aus dem XML-Reader.
        /// </summary>
        /// <param name="reader"></param>
        public override void ReadXml(XmlReader reader) {
            LTXmlReaderHelper xml = new LTXmlReaderHelper(reader);
            // The mode is read before the base elements, in the same order WriteXml writes them.
            GroupByMode = xml.GetEnumValue<GroupByMode>("GroupByMode");
            xml.ReadElements(base.ReadXml);
        }
        /// <summary>
        /// Schreibt die Column in eine XML-Struktur des XML-Writers.
        /// </summary>
        public override void WriteXml(XmlWriter writer) {
            LTXmlWriterHelper xml = new LTXmlWriterHelper(writer);
            // The mode is written ahead of the base class data, which ReadXml expects.
            xml.WriteEnumValue<GroupByMode>("GroupByMode", GroupByMode);
            xml.WriteBaseClass(base.WriteXml);
        }
        /// <summary>
        /// PropertyDescriptor, der jeweils den aggregierten Wert an der internen Zeile liest.
        /// </summary>
        public class AggregatedPropertyDescriptor : ColumnPropertyDescriptor {
            protected string m_CurrentError;

            /// <summary>
            /// Erstellt einen PropertyDescriptor zur Column.
            /// </summary>
            /// <param name="column"></param>
            protected internal AggregatedPropertyDescriptor(AggregatedColumn column, Type rowType)
                : base(column, rowType) {
            }
            /// <summary>
            /// gibt den PropertyDescriptor der darunterliegenden Spalte zurück.
            /// </summary>
            /// <param name="component"></param>
            /// <returns></returns>
            public override PropertyDescriptor GetBasePropertyDescriptor(object component) {
                // The base descriptor is cached after the first lookup. A null InnerColumnName
                // returns null and caches nothing.
                if (m_BasePropertyDescriptor == null) {
                    if (Column.InnerColumnName == null)
                        return null;
                    PropertyDescriptorCollection propertyDescriptors = InternalPropertyDescriptors;
                    m_BasePropertyDescriptor = propertyDescriptors[Column.InnerColumnName];
                }
                return m_BasePropertyDescriptor;
            }
            protected void SetCurrentError(string errorText) {
                // An empty text is stored as null, so "no error" is always null.
                if (string.IsNullOrEmpty(errorText))
                    errorText = null;
                m_CurrentError = errorText;
            }
            object _LastValue;
            object _LastRow;
            /// <summary>
            /// gibt den Fehler zur Zelle aus.
            /// </summary>
            /// <param name="component"></param>
            /// <returns></returns>
            public override string GetError(object component) {
                try {
                    // Only a new row triggers a fresh GetValue, which also resets m_CurrentError.
                    // For the same row the error from the earlier evaluation is returned. An
                    // exception becomes the error text instead of propagating.
                    if (component != _LastRow) {
                        _LastValue = GetValue(component);
                        _LastRow = component;
                    } else
                        return m_CurrentError;
                    return m_CurrentError;
                } catch (Exception ex) {
                    return ex.Message;
                }
            }

            /// <summary>
            /// gibt die aggregierten Werte aus.
            /// </summary>
            /// <param name="component"></param>
            /// <returns></returns>
            public override object GetValue(object component) {
                // This cache is matched by reference to the row object. GetError fills it for a
                // new row, and the aggregate paths refresh it. The Group path returns without
                // touching it, so a cached aggregate for the same row object still wins here.
                if (_LastRow == component)
                    return _LastValue;
                SetCurrentError(null);
                int index = InternalRowIndexFromRow(component);
                List<string> aggregatedIndexKeys = ((AggregatedDataSource)Column.DataSource).AggregateIndexKeys;
                // Every view row index has to have an entry in AggregateIndexKeys.
                if (index >= aggregatedIndexKeys.Count)
                    throw new IndexOutOfRangeException("185896384: InternalRowIndexFromRow lieferte Index größer als Array AggregateIndexKeys");
                PropertyDescriptor spalte = GetBasePropertyDescriptor(component);
                if (spalte == null) {
                    SetCurrentError(Resources.DieSpalteWurdeNichtGefunden);
                    return DBNull.Value;
                }
                string key = aggregatedIndexKeys[index];
                // A row without a group key shows DBNull.
                if (key == null)
                    return DBNull.Value;
                GroupingElement cur = ((AggregatedDataSource)Column.DataSource).AggregateIndex.GetAll(key);
                if (cur == null || cur.Values.IsEmpty())
                    return DBNull.Value;
                // aggregieren:
                if (((AggregatedColumn)Column).GroupByMode == GroupByMode.Group) {
                    // In Group mode the first source row's value stands for the whole group.
                    object innner = spalte.GetValue(InternalRow(cur.Values.First()));
                    return innner;
                } else {
                    AggregationMode agMode = (AggregationMode)((AggregatedColumn)Column).GroupByMode;
                    IAggregationMode dac = AggregationModeProvider.GetAggregationModeObject(agMode);
                    if (dac != null) {
                        // One value is read from every source row of the group, in the order of
                        // cur.Values.
                        object[] values = cur.Values.Select(_v => spalte.GetValue(InternalRow(_v))).ToArray();
                        object retValue = dac.Calc(values);
                        if (retValue == null || retValue == DBNull.Value) {
                            _LastValue = DBNull.Value;
                            _LastRow = component;
                            return _LastValue;
                        }
                        object conv = DBNull.Value;
                        try {
                            // Conversion happens only when the result does not fit PropertyType.
                            // For example, a result of 12.5 as double becomes 12.5 as decimal for
                            // a decimal column.
                            if (retValue != null && !PropertyType.IsAssignableFrom(retValue.GetType()) && retValue is IConvertible)
                                conv = Convert.ChangeType(retValue, PropertyType);
                            else
                                conv = retValue;
                        } catch {
                            // On failure the value stays DBNull and the error text is kept for
                            // GetError.
                            SetCurrentError(Resources.ErrorConvertingValue);
                        }
                        _LastValue = conv;
                        _LastRow = component;
                        return conv;
                    }
                }
                return 1;
            }
            /// <summary>
            /// wirft eine Exception wenn GroupByMode nicht Group ist.
            /// </summary>
            protected virtual void ThrowIfInvalidGroupByMode() {
                if (((AggregatedColumn)Column).GroupByMode != GroupByMode.Group) {
                    throw new InvalidOperationException("Column is ReadOnly");
                }
            }
            /// <summary>
            /// schreibt den aggregierten Wert zurück.
            /// </summary>
            /// <param name="component"></param>
            /// <param name="value"></param>
            public override void SetValue(object component, object value) {
                // Only Group mode can be written, because an aggregate has no single source value
                // to write back to.
                ThrowIfInvalidGroupByMode();
                // The current shown value is the group's key. FindAny locates all source rows
                // carrying it in the innermost column, and each of those rows receives the new
                // value.
                object orgValue = GetValue(component);
                Column c = Column.InnerMostColumn;
                if (c == null)
                    throw new InvalidOperationException("Column not found");
                GroupingElement cur = c.DataSource.FindAny(c, orgValue);
                if (cur?.Values?.IsEmpty() ?? true)
                    throw new InvalidOperationException("Values not found");
                // The finally block ends the batch even if a write throws. Rows written before the
                // failure keep their new value.
                c.DataSource.BeginDataBatchUpdate();
                try {
                    // ToArray takes a snapshot, so the loop does not run over the group's list
                    // while the writes may change it.
                    foreach (int i in cur.Values.ToArray()) {
                        c[i] = value;
                    }
                } finally {
                    c.DataSource.EndDataBatchUpdate();
                }
            }
        }
    }
}
