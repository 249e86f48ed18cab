/*
 * Exposes one Column as a PropertyDescriptor, so binding and property-grid code can read, write,
 * convert and check cell values of row objects. Most members forward to the Column. An outer row
 * is mapped to an inner row through InternalRowFromRow, and the value is read or written through
 * the column's InnerPropertyDescriptor, which is cached until Reset. When that inner descriptor is
 * itself a ColumnPropertyDescriptor, GetValue, SetValue and GetError recurse down the chain.
 * SetValue brackets each write with Column.BeginSetValue and EndSetValue, and after Dispose the
 * Column property throws ObjectDisposedException.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

using BriveVik.Common.Logging;
using BriveVik.Data.Common.Exceptions;

namespace BriveVik.Data.Common
{
    // https://stackoverflow.com/questions/5188177/centralized-code-for-forwarding-implementation-to-another-class
    // https://stackoverflow.com/questions/2392934/oo-code-design-for-inheriting-classes?rq=1
	// https://stackoverflow.com/questions/2671464/use-instead-of-inheritence
    [DebuggerDisplay("DisplayName={DisplayName}, Hidden={Hidden}, ComponentType={ComponentType}, Type={GetType()}")]
    public class ColumnPropertyDescriptor : PropertyDescriptor, IDisposable, System.Collections.Generic.IEnumerable<object>, IEnumerable, BriveVik.Data.Interfaces.IHidable, BriveVik.Common.Graphics.IIconProvider
    {
        /// <summary>
        /// Null only after Dispose, since the Column setter rejects null.
        /// </summary>
        private Column m_Column;

        /// <summary>
        /// Lazily filled from Column.InnerPropertyDescriptor by GetBasePropertyDescriptor; Reset
        /// and Dispose clear it.
        /// </summary>
        protected PropertyDescriptor m_BasePropertyDescriptor = null;
        /// <summary>
        /// Fallback converter used only when the column has no TypeConverter; Reset does not clear
        /// it.
        /// </summary>
        private TypeConverter _Converter;
        protected Type m_ComponentType = null;

        /// <summary>
        /// Name comes from column.Name, while DisplayName is read from Column.Caption on every
        /// call.
        /// </summary>
        public ColumnPropertyDescriptor(Column column, Type componentType)
          : base(column.Name, null)
        {
            if (column == null)
                throw new ArgumentNullException(nameof(column));

            m_Column = column;
			m_ComponentType = componentType;
        }


		// Shortcuts
		protected internal int InternalCount
		{
			get
			{
				// Returns 0 after Dispose instead of throwing, unlike the other shortcuts, which
				// go through the Column property.
				if (m_Column == null) return 0;
				return Column.InternalCount;
			}
		}
		protected internal object InternalRow(int index)
		{
			return Column.InternalRow(index);
		}
		protected internal PropertyDescriptorCollection InternalPropertyDescriptors
		{
			get
			{
				return Column.InternalPropertyDescriptors;
			}
		}

		// Konvertierung
		protected internal int RowIndexFormRow(object outerRow)
		{
			// Gives the row index that SetValue puts into its change event args.
			return Column.RowIndexFromRow(outerRow);
		}
		protected internal object InternalRowFromRow(object outerRow)
		{
			return Column.InternalRowFromRow(outerRow);
		}
		protected internal int InternalRowIndexFromRow(object outerRow)
		{
			return Column.InternalRowIndexFromRow(outerRow);
		}

        public Column Column
        {
            get
            {
                // The assertion checks that a null field is due to Dispose.
                if (m_Column == null)
                {
                    TraceHelper.Assert(_disposed, false);
                    throw new ObjectDisposedException(nameof(ColumnPropertyDescriptor));
                }
                return m_Column;
            }
            protected set
            {
                if (value == null)
                    throw new ArgumentNullException();

                m_Column = value;
            }
        }

        /// <summary>
        /// The next GetBasePropertyDescriptor call re-reads Column.InnerPropertyDescriptor;
        /// GetValue calls this before rethrowing an ArgumentException.
        /// </summary>
        public virtual void Reset()
        {
            m_BasePropertyDescriptor = null;
        }


        /// <summary>
        /// The component argument is not used: one inner descriptor serves every row.
        /// </summary>
        public virtual PropertyDescriptor GetBasePropertyDescriptor(object component)
        {
            if (m_BasePropertyDescriptor == null)
                m_BasePropertyDescriptor = Column.InnerPropertyDescriptor;

            return m_BasePropertyDescriptor;
        }

        /// <summary>
        /// Null when the inner descriptor is missing or is a plain PropertyDescriptor rather than
        /// another column descriptor.
        /// </summary>
        public Column GetBaseColumn(object component)
        {
            var pd = GetBasePropertyDescriptor(component);
            if (pd is ColumnPropertyDescriptor)
                return ((ColumnPropertyDescriptor)pd).Column;

            return null;
        }

        #region PropertyDescriptor
        public override TypeConverter Converter
        {
            get
            {
                if (Column == null)
                    return null;

                // Lookup order: the column's own TypeConverter; else a cached converter from
                // FormatSettingsProvider for PropertyType; else TypeDescriptor.GetConverter, which
                // is asserted as unexpected.
                var r = Column.TypeConverter;
                var t = PropertyType;
                if (r == null && t != null)
                {
                    if (_Converter == null)
                        _Converter = FormatSettingsProvider.Current.GetDefaultFormatSetting(t) as TypeConverter;

                    if (_Converter == null)
                    {
                        TraceHelper.Assert(false, false);
                        _Converter = TypeDescriptor.GetConverter(t);
                    }
                    // Asserts that the cached converter is not one that
                    // Column.IsSystemTypeConverter classifies as a system converter.
                    TraceHelper.Assert(_Converter == null || !BriveVik.Data.Common.Column.IsSystemTypeConverter(_Converter), false);

                    return _Converter;
                }

                return r;
            }
        }

        public override object GetEditor(Type editorBaseType)
        {
            if (Column.TypeEditor != null)
            {
                // Walks the editor's base-type chain, so if TypeEditor derives from X and X from
                // editorBaseType, a new TypeEditor instance is created on each call; otherwise the
                // base attribute lookup applies.
                for (var type = Column.TypeEditor; type != null; type = type.BaseType)
                {
                    if (type == editorBaseType)
                        return Activator.CreateInstance(Column.TypeEditor);
                }
            }

            return base.GetEditor(editorBaseType);
        }


        public override AttributeCollection Attributes
        {
            get
            {
                var attrs = base.Attributes;
                // A new collection is built on each read, with the base attributes plus one
                // EditorAttribute for the column's editor.
                if (Column.TypeEditor != null)
                {
                    var l = new System.Collections.Generic.List<Attribute>(attrs.Cast<Attribute>());
                    l.Add(CreateUIEditorAttribute(Column.TypeEditor));
                    attrs = new AttributeCollection(l.ToArray());
                }
                return attrs;
            }
        }

        public override Type ComponentType
        {
            get { return m_ComponentType; }
        }


		public override bool CanResetValue(object component)
		{
			// Reset is allowed exactly when the descriptor is writable; ResetValue then writes
			// Column.DefaultValue through SetValue.
			return !IsReadOnly;
		}

        public override string DisplayName
        {
            get
            {
				return Column.Caption;
            }
        }

        public sealed override bool IsReadOnly
        {
            // A null DataSource counts as editable here; only the column flag or AllowEdit makes
            // it read-only.
            get { return Column.ReadOnly || (Column.DataSource != null && !Column.DataSource.AllowEdit); }
        }

        public bool Visible { get { return Column.Visible; } }
        #endregion

        #region BriveVik.IHidable
        public bool Hidden { get { return Column.Hidden; } }
        public bool IsInfrastructureColumn { get { return Column.IsInfrastructureColumn; } }
        #endregion

        public override Type PropertyType
        {
            get { return Column.DataType; }
        }

        public override void ResetValue(object component)
        {
            SetValue(component, Column.DefaultValue);
        }

        public override bool ShouldSerializeValue(object component)
        {
            // Always false, so designers never serialize these values.
            return false;
        }

        protected virtual object GetBaseComponent(object component)
        {
			// Subclasses can override this mapping; by default the Column maps the outer row to
			// its inner row.
			return InternalRowFromRow(component);
        }

        public virtual string GetError(object component)
        {
            // Returns no error for a deleted column or data source; a missing inner descriptor
            // yields the column-not-found text.
            if (Column.IsNullOrDeleted() || Column.DataSource.IsNullOrDeleted())
                return null;

            var pd = GetBasePropertyDescriptor(component);
            if (pd == null)
                return BriveVik.Data.Common.Exceptions.ColumnNotFoundException.DefaultErrorText(DisplayName);

            var value = GetBaseComponent(component);
            if (value == null)
                // Für nichtvorhandene, aber zu hinzufügende Row gibt es keinen Fehler
                return null;

            // Dispatch on the inner row: recurse into a nested column descriptor, or read the
            // DataRow column error under the inner descriptor's name (for a DataRowView, through
            // its Row); other row types report no error.
            if (pd is ColumnPropertyDescriptor)
                return ((ColumnPropertyDescriptor)pd).GetError(value);
            if (value is System.Data.DataRow)
                return ((System.Data.DataRow)value).GetColumnError(pd.Name);
            if (value is System.Data.DataRowView)
                return ((System.Data.DataRowView)value).Row.GetColumnError(pd.Name);

            return null;
        }

        public override object GetValue(object component)
        {
            // Deleted column or data source gives DBNull; a missing descriptor or inner row gives
            // Column.GetMismatchValue.
            if (Column.IsNullOrDeleted() || Column.DataSource.IsNullOrDeleted())
                return DBNull.Value;

            var pd = GetBasePropertyDescriptor(component);
            if (pd == null)
                return Column.GetMismatchValue();

            var basecomponent = GetBaseComponent(component);
            if (basecomponent == null)
                // Für nichtvorhandene, aber zu hinzufügende Row gibt es keinen Fehler
                return Column.GetMismatchValue();

            try
            {
                var val = pd.GetValue(basecomponent);

                // With ConvertToDataType set, an IConvertible of another type is changed to
                // PropertyType, e.g. an Int64 of 5 for an Int32 column becomes Int32 5; if that
                // fails, the unconverted value is returned.
                if (Column.ConvertToDataType && val != null && val != DBNull.Value && (val is IConvertible) && val.GetType() != PropertyType)
                {
                    try
                    {
                        val = Convert.ChangeType(val, PropertyType);
                    }
                    catch { }
                }
                return val;
            }
            catch (ArgumentException)
            {
                // Muß weitergegeben werden, aber vorher die ColumnPropertyDescriptors an eventuelle ColumnItems anpassen
                Reset();
                throw;
            }
        }


        protected void ThrowIfCannotSetValue()
        {
            // The message is a resource format string filled with the display name.
            if (Column.ReadOnly || !Column.DataSource.AllowEdit)
                throw new ArgumentException(string.Format(BriveVik.Data.Common.Properties.Resources.Spalte0IstSchreibgeschuetzt, DisplayName));
        }
        public override void SetValue(object component, object value)
        {
			ThrowIfCannotSetValue();

            ExtendedListChangedEventArgs e = null;
            // For identity data sources, BeforeItemChanged args carry the row index, the new value
            // and the old value (DBNull if reading fails), so BeginSetValue handlers can cancel or
            // replace NewValue.
            if (Column.DataSource.HasIdentity)
            {
                // ItmePropertyChanged-Event auslösen, damit andere Spalten aktualisiert werden können.
                e = new ExtendedListChangedEventArgs(ExtendedListChangedType.BeforeItemChanged, this, RowIndexFormRow(component));
                e.NewValue = value;
                try
                {
                    e.OldValue = GetValue(component);
                }
                catch
                {
                    e.OldValue = DBNull.Value;
                }
            }
            // Stays true unless the inner write completes, so on any exception the finally marks
            // the event as cancelled before EndSetValue.
            var cancel = true;

            // Called even when e is null; the finally always pairs it with EndSetValue.
            Column.BeginSetValue(e);
            try
            {
                if (e != null && e.Cancel)
                    // value ist nicht unbedingt null, wenn wir von BeginSetValue abgebrochen werden, z.B. bei unzulässigem Wert
                    throw new ValueRejectedException(this, component, value);

                var value2 = GetBaseComponent(component);
                if (value2 == null)
                    throw new Exception("Row not found");

                // Wert konvertieren
                if (e == null)
                {
                    // Without event args, the converter is used only if it accepts the value's
                    // type; otherwise Convert.ChangeType turns e.g. the string "12" into 12 for an
                    // Int32 column. Null and DBNull pass unchanged, and a failed conversion
                    // propagates.
                    if (value != DBNull.Value && value != null)
                    {
                        if (Converter?.CanConvertFrom(value.GetType()) ?? false)
                            value = Converter.ConvertFrom(value);
                        else
                            value = Convert.ChangeType(value, PropertyType);
                    }
                }
                else
                {
                    if (e.NewValue != DBNull.Value && e.NewValue != null)
                    {
                        // With event args, the converter is used only when it is an
                        // IFormatSettingConvertFrom with MustConvertFrom set; otherwise the value
                        // goes through Convert.ChangeType.
                        if (Converter is IFormatSettingConvertFrom && ((IFormatSettingConvertFrom)Converter).MustConvertFrom)
                            e.NewValue = Converter.ConvertFrom(e.NewValue);
                        else
                            e.NewValue = Convert.ChangeType(e.NewValue, PropertyType);
                    }
                }

                var v = (e == null ? value : e.NewValue);
                // A nested column descriptor here again checks writability and maps the row.
                GetBasePropertyDescriptor(value2).SetValue(value2, v);
                cancel = false;
            }
            finally
            {
                if (cancel && e != null)
                    e.Cancel = cancel;
                Column.EndSetValue(e);
            }
        }

        #region IEnumerable<object>
        public System.Collections.Generic.IEnumerator<object> GetEnumerator()
        {
            // One value per item of Column.DataSource, each read through GetValue.
            foreach (var i in Column.DataSource)
                yield return GetValue(i);
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        #region IDisposable
        bool _disposed = false;
        public virtual void Dispose()
        {
            // The cached _Converter is kept; any later Column access throws.
            _disposed = true;

            m_Column = null;
            m_BasePropertyDescriptor = null;
        }
        #endregion

        #region EditorAttribute
        public static EditorAttribute CreateUIEditorAttribute(Type editorType)
        {
            // Climbs to the last base type below object, e.g. MyEditor : DropDownEditor :
            // UITypeEditor gives UITypeEditor as the attribute's base editor type.
            var protoEditorType = editorType.BaseType;
            while (protoEditorType.BaseType != null && protoEditorType.BaseType != typeof(object))
                protoEditorType = protoEditorType.BaseType;

            return new EditorAttribute(editorType.AssemblyQualifiedName, protoEditorType);
        }


        // https://stackoverflow.com/questions/4649437/why-does-the-propertygrid-control-editor-address-port-number-in-advanced-settin
        // https://stackoverflow.com/questions/2784550/replace-property-textbox-in-the-propertygrid
        public static EditorAttribute GetEditorAttribute(PropertyDescriptor pd)
        {
            // A column's TypeEditor takes precedence; otherwise the first EditorAttribute on the
            // descriptor, or null.
            if (pd is ColumnPropertyDescriptor)
            {
                var cpd = (ColumnPropertyDescriptor)pd;
                if (cpd.Column != null && cpd.Column.TypeEditor != null)
                    return CreateUIEditorAttribute(cpd.Column.TypeEditor);
            }
            return (EditorAttribute) pd.Attributes.Cast<Attribute>().Where(a => a is EditorAttribute).FirstOrDefault();
        }

        public static Type GetEditorType(PropertyDescriptor pd)
        {
            if (pd is ColumnPropertyDescriptor)
            {
                var cpd = (ColumnPropertyDescriptor)pd;
                // For a column descriptor, TypeEditor is returned even when null, with no
                // attribute fallback; other descriptors resolve EditorTypeName through
                // Type.GetType.
                if (cpd.Column != null)
                    return cpd.Column.TypeEditor;
            }
            var att = GetEditorAttribute(pd);
            if (att != null)
                return Type.GetType(att.EditorTypeName);
            return null;
		}
		#endregion

		#region IColumnIconProvider
		/// <summary>
		/// Delegates to the Column, which must implement IIconProvider for the cast to succeed.
		/// </summary>
		BriveVik.Drawing.IImage BriveVik.Common.Graphics.IIconProvider.GetIcon(BriveVik.Common.Graphics.IconProviderArgs args){ return ((BriveVik.Common.Graphics.IIconProvider)Column).GetIcon(args); }
		#endregion
	}
}
