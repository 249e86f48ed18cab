using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using BriveVik.Maps.Providers.SHP;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Common;
using BriveVik.Maps.Providers.SHP.Layer.Data;
using System.Linq;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Maps.Providers.SHP.Converter
{
	/// <summary>
	/// für die Anzeige des Zeichencodes der Anzeigeebene im PropGrid
	/// </summary>
	abstract public class ShpLayerConverter : StringConverter
	{
		#region aus dem EM-Converterland

		//alle Mehrfachselectabilities für eine (0, Styledefinition ansehen)
		protected bool m_bMultiselect = false;
		//können nur die StandardvaluesGeliefert werden, oder auch andere Werte zugelassen
		protected bool m_bUseStandardValues = false;


		/// <summary>
		/// liefert die jeweilige Shp-Logische Layer aus dem Context
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		protected ShpLogicalLayer GetLogLayerFromContext(ITypeDescriptorContext context)
		{
			// Returns null when there is no context or no single shp layer behind the property.
			// For a multi-selection, the first owner is used and m_bMultiselect is set.
			if (context == null)
			{
				return null;
			}
			if (context.Instance == null || context.PropertyDescriptor == null)
			{
				return null;
			}

			object po = TypeDescriptor.GetProvider(context.Instance)?.GetTypeDescriptor(context.Instance)?.GetPropertyOwner(context.PropertyDescriptor);
			if (po is object[])
			{
				object[] pos = po as object[];
				if (pos.Length == 0)
				{
					return null;
				}

				po = pos[0];

				// Es ist mehr als ein Layer ausgewählt, deswegen muss der StandardValuesSupported auf false gesetzt werden
				// insbesondere weil ich das mit den Settings nur auf eine Ebene anwenden kann
				m_bMultiselect = true;
			}

			ShpLogicalLayer shpLogLayer = po as ShpLogicalLayer;
			if (shpLogLayer != null)
			{
				return shpLogLayer;
			}

			return null;
		}

		#endregion

		/// <summary>
		/// füllt die Listen mit den verschiedenen Zeichencodes
		/// </summary>
		protected List<string> sBezeichnungen = new List<string>();

		protected List<int> sNumbers = new List<int>();

		private ShpLogicalLayer m_currShpLogLayer = null;

		/// <summary>
		/// Fellt sBezeichnungen und sNumbers auf und setzt ggf m_bUseStandardValues
		/// </summary>
		/// <param name="shpLogLayer"></param>
		public abstract void FillValues(ShpLogicalLayer shpLogLayer);

		/// <summary>
		/// Clears the lists before refilling; with a null layer they stay empty and
		/// m_bUseStandardValues is set to false.
		/// </summary>
		protected internal void Fill(ShpLogicalLayer shpLogLayer)
		{
			sBezeichnungen.Clear();
			sNumbers.Clear();

			if (shpLogLayer == null)
			{
				m_bUseStandardValues = false;
				return;
			}

			// für den Fall, dass alten Kram vorhanden
			m_bUseStandardValues = true;

			//jetzt aber die ausgewählte Layer hernehmen
			FillValues(shpLogLayer);
		}
		/// <summary>
		/// Refills only when the layer differs from the last one seen, so the lists are cached per
		/// converter instance.
		/// </summary>
		protected void CheckFill(ITypeDescriptorContext context)
		{
			ShpLogicalLayer shploglayer = GetLogLayerFromContext(context);
			if (object.Equals(shploglayer, m_currShpLogLayer))
			{
				return;
			}
			Fill(shploglayer);
			m_currShpLogLayer = shploglayer;
		}
		#region overrides

		public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			CheckFill(context);

			return new StandardValuesCollection(sNumbers);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			CheckFill(context);

			return true;
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			CheckFill(context);

			if (!m_bUseStandardValues)
			{
				return base.CanConvertFrom(context, sourceType);
			}

			if (sourceType == typeof(string))
			{
				return true;
			}

			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			CheckFill(context);

			if (!m_bUseStandardValues)
			{
				return base.ConvertFrom(context, culture, value);
			}

			if (value is string)
			{
				for (int i = 0; i < sBezeichnungen.Count; i++)
				{
					if (value.Equals(sBezeichnungen[i]))
					{
						return sNumbers[i];
					}
				}
				// Text that matches no caption yields column index 0.
				return 0;
			}

			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			CheckFill(context);
			if (!m_bUseStandardValues)
			{
				return base.ConvertTo(context, culture, value, destinationType);
			}

			// Values that fail conversion to ushort, including negative numbers or numbers above
			// 65535, are shown as "<Index>".
			ushort u = 0;
			try
			{
				u = Convert.ToUInt16(value);
			}
			catch (Exception)
			{
				return "<Index>";
			}

			if (destinationType == typeof(string))
			{
				for (int i = 0; i < sNumbers.Count; i++)
				{
					if (u == sNumbers[i])
					{
						return sBezeichnungen[i];
					}
				}

				return "<Unknown>";
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		#endregion
	}

	/// <summary>
	/// Offers the layer's columns by index, with their captions shown as text.
	/// </summary>
	public class ShpLayerSpalteConverter : ShpLayerConverter
	{
		protected virtual List<string> GetValidColumNames(ShpLogicalLayer shpLogLayer)
		{
			return null;
		}

		
		public override void FillValues(ShpLogicalLayer shpLogLayer)
		{
			FeatureDataTable t = shpLogLayer.FeatureDataTable;
			if (t == null)
			{
				return;
			}

			var validColumNames = GetValidColumNames(shpLogLayer);
			for (int i = 0; i < t.Columns.Count; i++)
			{
				// A null list from GetValidColumNames means every column is offered.
				if (validColumNames == null || validColumNames.Contains(t.Columns[i].ColumnName))
				{
					sBezeichnungen.Add(t.Columns[i].Caption);
					sNumbers.Add(i);
				}
			}
		}
	}

	public class ShpLayerSchluesselspalteConverter : ShpLayerSpalteConverter
	{
		/// <summary>
		/// Restricts the choice to the columns the layer allows as key column.
		/// </summary>
		protected override List<string> GetValidColumNames(ShpLogicalLayer shpLogLayer)
		{
			IHasSelectableKeyColumn hasSelectableKeyColumn = shpLogLayer;
			return hasSelectableKeyColumn.AvalailableKeyColumnNames.ToList();
		}
	}
}
