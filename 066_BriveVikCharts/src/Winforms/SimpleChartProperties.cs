using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Data.Common;

namespace BriveVik.Charts.Winforms
{
	/// <summary>
	/// Property page for the look of a chart: a property grid on the chart. Properties of a further
	/// object (for example the diagram component that shows the chart) can be merged in with
	/// <see cref="MergeWithOtherProperties"/>; the grid then shows the properties of both.
	/// </summary>
	[ToolboxItem(false)]
	public class SimpleChartProperties : UserControl, IMultiChartEditor
	{
		private readonly PropertyGrid m_grid;
		private readonly IMultiChart m_chart;
		private object m_otherProperties;

		public SimpleChartProperties(IMultiChart chart)
		{
			m_chart = chart;
			m_grid = new PropertyGrid();
			m_grid.Dock = DockStyle.Fill;
			m_grid.ToolbarVisible = false;
			m_grid.PropertySort = PropertySort.Categorized;
			Controls.Add(m_grid);
			Name = Text = "Darstellung";
			UpdateSelectedObject();
		}

		public IMultiChart Chart
		{
			get { return m_chart; }
		}

		/// <summary>
		/// Shows the properties of <paramref name="otherProperties"/> beside those of the chart, if
		/// <paramref name="mce"/> is a chart property page; other editors are left as they are.
		/// </summary>
		public static void MergeWithOtherProperties(IMultiChartEditor mce, object otherProperties)
		{
			SimpleChartProperties scp = mce as SimpleChartProperties;
			if (scp == null)
				return;
			scp.m_otherProperties = otherProperties;
			scp.UpdateSelectedObject();
		}

		private void UpdateSelectedObject()
		{
			m_grid.SelectedObject = m_otherProperties == null ? (object)m_chart : new MergedProperties(m_chart, m_otherProperties);
		}

		#region IMultiChartEditor

		public IDataSource Table { get; set; }

		private string[] m_dataColumnNames = new string[0];
		public string[] DataColumnNames
		{
			get { return m_dataColumnNames; }
			set
			{
				m_dataColumnNames = value ?? new string[0];
				DataColumnNamesChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public void EnsureValidSettings()
		{
			m_grid.Refresh();
		}

		public float PointToCoordScale { get; set; }

		public event EventHandler DataColumnNamesChanged;

		#endregion

		/// <summary>
		/// Type description that lists the properties of two objects together; each property reads
		/// and writes the object it belongs to. A property of the second object whose name the first
		/// already has is left out.
		/// </summary>
		private class MergedProperties : ICustomTypeDescriptor
		{
			private readonly object m_first;
			private readonly object m_second;

			public MergedProperties(object first, object second)
			{
				m_first = first;
				m_second = second;
			}

			public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				var list = new List<PropertyDescriptor>();
				foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(m_first, attributes))
					list.Add(new OwnerPropertyDescriptor(pd, m_first));
				foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(m_second, attributes))
				{
					if (!list.Any(_pd => _pd.Name == pd.Name))
						list.Add(new OwnerPropertyDescriptor(pd, m_second));
				}
				return new PropertyDescriptorCollection(list.ToArray());
			}

			public PropertyDescriptorCollection GetProperties()
			{
				return GetProperties(null);
			}

			public object GetPropertyOwner(PropertyDescriptor pd)
			{
				return (pd as OwnerPropertyDescriptor)?.Owner ?? m_first;
			}

			public AttributeCollection GetAttributes() { return TypeDescriptor.GetAttributes(m_first); }
			public string GetClassName() { return TypeDescriptor.GetClassName(m_first); }
			public string GetComponentName() { return TypeDescriptor.GetComponentName(m_first); }
			public TypeConverter GetConverter() { return TypeDescriptor.GetConverter(m_first); }
			public EventDescriptor GetDefaultEvent() { return null; }
			public PropertyDescriptor GetDefaultProperty() { return null; }
			public object GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(m_first, editorBaseType); }
			public EventDescriptorCollection GetEvents(Attribute[] attributes) { return EventDescriptorCollection.Empty; }
			public EventDescriptorCollection GetEvents() { return EventDescriptorCollection.Empty; }
		}

		/// <summary>
		/// A property of one of the merged objects; the component passed in is replaced by that
		/// object.
		/// </summary>
		private class OwnerPropertyDescriptor : PropertyDescriptor
		{
			private readonly PropertyDescriptor m_inner;

			public OwnerPropertyDescriptor(PropertyDescriptor inner, object owner)
				: base(inner)
			{
				m_inner = inner;
				Owner = owner;
			}

			public object Owner { get; private set; }

			public override Type ComponentType { get { return m_inner.ComponentType; } }
			public override bool IsReadOnly { get { return m_inner.IsReadOnly; } }
			public override Type PropertyType { get { return m_inner.PropertyType; } }
			public override TypeConverter Converter { get { return m_inner.Converter; } }
			public override bool CanResetValue(object component) { return m_inner.CanResetValue(Owner); }
			public override object GetValue(object component) { return m_inner.GetValue(Owner); }
			public override void ResetValue(object component) { m_inner.ResetValue(Owner); }
			public override void SetValue(object component, object value) { m_inner.SetValue(Owner, value); }
			public override bool ShouldSerializeValue(object component) { return m_inner.ShouldSerializeValue(Owner); }
		}
	}
}
