using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Drawing.Design;

namespace BriveVik.Common.Controls.PropertyEditors
{
	/// <summary>
	/// One row of a <see cref="SettingsGrid"/>: a named value, edited as text through
	/// <see cref="Converter"/>, picked from standard values, or edited by <see cref="Editor"/> or
	/// the <see cref="EditPropertyValue"/> handler.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class SettingsGridItem : Component, BriveVik.Common.UIElements.IUITypeDescriptorEditService
	{
		private string m_propertyName = string.Empty;
		private object m_propertyValue;
		private System.ComponentModel.TypeConverter m_converter;
		private LTTypeEditor m_editor;
		private bool m_readOnly;
		private bool m_visible = true;
		private string m_error;

		public SettingsGridItem()
		{
		}

		public SettingsGridItem(string propertyName, object propertyValue)
		{
			m_propertyName = propertyName ?? string.Empty;
			m_propertyValue = propertyValue;
		}

		public SettingsGridItem(int indentCount)
		{
			IndentCount = indentCount;
		}

		/// <summary>The grid showing this item (set when it is added to GridItems).</summary>
		[Browsable(false)]
		public SettingsGrid Grid { get; internal set; }

		/// <summary>Raised by the item when the grid must show it again.</summary>
		internal event EventHandler DisplayChanged;

		private void RaiseDisplayChanged()
		{
			if (DisplayChanged != null)
				DisplayChanged(this, EventArgs.Empty);
		}

		/// <summary>Indentation level of the row.</summary>
		[DefaultValue(0)]
		public int IndentCount { get; set; }

		[Localizable(true)]
		[DefaultValue("")]
		public string PropertyName
		{
			get { return m_propertyName; }
			set { m_propertyName = value ?? string.Empty; RaiseDisplayChanged(); }
		}

		/// <summary>
		/// The value; setting a different value raises <see cref="PropertyValueChanged"/>.
		/// </summary>
		[DefaultValue(null)]
		public object PropertyValue
		{
			get { return m_propertyValue; }
			set
			{
				if (Equals(m_propertyValue, value))
					return;
				m_propertyValue = value;
				OnPropertyValueChanged();
				RaiseDisplayChanged();
			}
		}

		public event EventHandler PropertyValueChanged;

		protected virtual void OnPropertyValueChanged()
		{
			if (PropertyValueChanged != null)
				PropertyValueChanged(this, EventArgs.Empty);
		}

		/// <summary>Converts the value to and from its text.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.ComponentModel.TypeConverter Converter
		{
			get { return m_converter; }
			set { m_converter = value; RaiseDisplayChanged(); }
		}

		/// <summary>Type editor opened by the row's button.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public LTTypeEditor Editor
		{
			get { return m_editor; }
			set { m_editor = value; RaiseDisplayChanged(); }
		}

		[DefaultValue(false)]
		public bool ReadOnly
		{
			get { return m_readOnly; }
			set { m_readOnly = value; RaiseDisplayChanged(); }
		}

		[DefaultValue(true)]
		public bool Visible
		{
			get { return m_visible; }
			set { m_visible = value; RaiseDisplayChanged(); }
		}

		/// <summary>When true an empty text sets the value to null.</summary>
		[DefaultValue(false)]
		public bool TreatAsNullable { get; set; }

		/// <summary>Error text shown at the row; null clears it.</summary>
		[Browsable(false)]
		public string Error { get { return m_error; } }

		public void SetError(string error)
		{
			m_error = error;
			RaiseDisplayChanged();
		}

		/// <summary>Raised when the user asks to edit the value in an own dialog; set e.Value.</summary>
		public event ValuesEditEventHandler EditPropertyValue;

		internal bool HasEditHandler { get { return EditPropertyValue != null; } }

		/// <summary>
		/// Lets the EditPropertyValue handler edit the value; true when it set a new value.
		/// </summary>
		internal bool RaiseEditPropertyValue()
		{
			if (EditPropertyValue == null)
				return false;
			ValuesEditEventArgs e = new ValuesEditEventArgs(PropertyValue);
			EditPropertyValue(this, e);
			if (e.Cancel)
				return false;
			PropertyValue = e.Value;
			return true;
		}

		/// <summary>A null value is replaced by the first standard value.</summary>
		public void ForceNullToStandardValue()
		{
			if (PropertyValue != null || !SupportsStandardValues)
				return;
			object first = GetStandardValues().FirstOrDefault();
			if (first != null)
				PropertyValue = first;
		}

		[Browsable(false)]
		public virtual bool SupportsStandardValues
		{
			get { return m_converter != null && m_converter.GetStandardValuesSupported(StandardValuesContext()); }
		}

		public virtual IEnumerable<object> GetStandardValues()
		{
			var context = StandardValuesContext();
			if (m_converter == null || !m_converter.GetStandardValuesSupported(context))
				return Enumerable.Empty<object>();
			var values = m_converter.GetStandardValues(context);
			return values != null ? values.Cast<object>() : Enumerable.Empty<object>();
		}

		[Browsable(false)]
		public virtual bool IsPassword
		{
			get { return false; }
		}

		/// <summary>
		/// The edited object and property, for converters whose values depend on them.
		/// </summary>
		private ITypeDescriptorContext StandardValuesContext()
		{
			return new BriveVik.Common.Controls.TypeEditors.Helper.SimpleTypeDescriptorContext { Instance = GetPropertyInstance(), PropertyDescriptor = GetPropertyDescriptor() };
		}

		protected virtual PropertyDescriptor GetPropertyDescriptor()
		{
			return null;
		}

		// A row without a property offers its standard values to its type editor (the grid hands the row as the edited object);
		// LTComponentTypeEditor lists the row's values itself, a null value ("no column") among them.
		BriveVik.Common.UIElements.UITypeDescriptor BriveVik.Common.UIElements.IUITypeDescriptorEditService.GetUITypeDescriptor(PropertyDescriptor pd)
		{
			return BriveVik.Common.UIElements.UITypeDescriptor.Default;
		}

		IEnumerable<BriveVik.Common.ComponentModel.ILTComponent> BriveVik.Common.UIElements.IUITypeDescriptorEditService.GetStandardValues(PropertyDescriptor pd)
		{
			return GetStandardValues().OfType<BriveVik.Common.ComponentModel.ILTComponent>();
		}

		protected virtual object GetPropertyInstance()
		{
			return null;
		}

		internal PropertyDescriptor IntlGetPropertyDescriptor()
		{
			return GetPropertyDescriptor();
		}

		internal object IntlGetPropertyInstance()
		{
			return GetPropertyInstance();
		}

		/// <summary>The value as shown in the row.</summary>
		public string GetFormattedValue()
		{
			object v = PropertyValue;
			if (v == null)
				return string.Empty;
			try
			{
				System.ComponentModel.TypeConverter tc = m_converter ?? TypeDescriptor.GetConverter(v);
				var context = StandardValuesContext();
				if (tc != null && tc.CanConvertTo(context, typeof(string)))
					return tc.ConvertToString(context, v) ?? string.Empty;
			}
			catch (Exception)
			{
			}
			return v.ToString();
		}

		/// <summary>
		/// Takes the text the user typed; returns false if it cannot be converted.
		/// </summary>
		public bool SetFormattedValue(string text)
		{
			if (string.IsNullOrEmpty(text) && TreatAsNullable)
			{
				PropertyValue = null;
				return true;
			}
			try
			{
				System.ComponentModel.TypeConverter tc = m_converter ?? (m_propertyValue != null ? TypeDescriptor.GetConverter(m_propertyValue) : null);
				var context = StandardValuesContext();
				if (tc != null && tc.CanConvertFrom(context, typeof(string)))
					PropertyValue = tc.ConvertFromString(context, text);
				else
					PropertyValue = text;
				SetError(null);
				return true;
			}
			catch (Exception ex)
			{
				SetError(ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Called after the value was set from outside; the grid shows the new text.
		/// </summary>
		protected void CheckFormattedValueChanged()
		{
			RaiseDisplayChanged();
		}

		protected virtual void OnDispose()
		{
			PropertyValueChanged = null;
			EditPropertyValue = null;
			DisplayChanged = null;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				OnDispose();
			base.Dispose(disposing);
		}
	}
}
