/*
 * Draws a table's column-sum cell. It totals one property over the rows of a bound list and paints
 * the formatted total in the sum-row style, or paints a fixed override string instead. The total
 * is computed lazily by the draw and width methods and cached until InvalidateCachedSum resets it,
 * so callers must invalidate after the list or its values change. When the gate check refuses
 * summing, nothing is drawn and the preferred width is zero.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Common;
using BriveVik.Data;
using BriveVik.Common.Conversion;
using BriveVik.Drawing.Design;


namespace BriveVik.WindowlessComponents.Special.Predefined.Table
{
	#region TableCellSumElement
	public class TableCellSumElement : TableCellBasicContentElement
	{

		/// <summary>
		/// Cached total, meaningful only while m_bSumValid is true.
		/// </summary>
		private double m_dSum;
		private bool m_bSumValid;

		public TableCellSumElement()
		{
		}

		/// <summary>
		/// Gets or sets List.
		/// </summary>
		public IBindingList List { get; set; }

		/// <summary>
		/// If this value is given, no calculated sum is drawn into the column, but this string instead.
		/// </summary>
		public string OverriddenZellwert {
			get;
			set;
		}

		/// <summary>
		/// The caption is derived from the property's display name, and assignments are ignored.
		/// </summary>
		public override string Caption {
			get {
				if (Tabelle == null || PropertyDescriptor == null)
					return string.Empty;
				return string.Format("Spaltensumme {0}", PropertyDescriptor.DisplayName);
			}
			set { }
		}

		/// <summary>
		/// Summing is allowed only for an arithmetic property with a bound list, whose type editor,
		/// if any, requires additional text output, and whose converter is the floating-point
		/// format setting.
		/// </summary>
		private bool CanCalcSum()
		{
			if (PropertyDescriptor == null)
				return false;

			if (PropertyDescriptor.PropertyType.IsArithmeticalType(PropertyDescriptor.Converter)==false)
				return false;

			if (List == null)
				return false;

			LTTypeEditor typeEditor = Tabelle.GetTypeEditor(PropertyDescriptor, this);
			if (typeEditor != null && BriveVik.Common.Controls.TypeEditors.Attributes.AdditionalTextOutputRequiredAttribute.IsAdditionalTextOutputRequired(typeEditor)==false)
				return false;

			if (PropertyDescriptor.Converter is BriveVik.Data.FormatSettings.FliesskommazahllFormatSetting)
				return true;

			return false;
		}

		private void CalcSum()
		{
			// Marking a zero sum as valid prevents the calculation from being retried on every
			// paint.
			if (CanCalcSum()==false)
			{
				m_dSum = 0;
				m_bSumValid = true;
				return;
			}

			try {
				double dSum = 0;
				foreach (object o in List)
				{
					// Rows hidden by the table's temporary filter do not count toward the sum.
					if (Tabelle.TemporaryRowFilter != null && Tabelle.TemporaryRowFilter(o)==false)
						continue;

					object v = PropertyDescriptor.GetValue(o);
					double t = 0;
					LTConvert.TryToDouble(v, out t);
					dSum += t;
				}

				m_dSum = dSum;
			}
			catch {
				// Any exception during enumeration or conversion leaves a sum of zero, which is
				// still cached as valid.
				m_dSum = 0;
			}
			m_bSumValid = true;
		}

		/// <summary>
		/// We cannot (although we could) invalidate the cache automatically, as different TableCellSumElement instances exist for different tables.
		/// </summary>
		public void InvalidateCachedSum()
		{
			m_dSum = 0;
			m_bSumValid = false;
		}

		public static void InvalidateCachedSums(WindowlessComponentCollection wcc)
		{
			if (wcc == null)
				return;
			// Only elements of this type are reset, and other components in the collection are
			// skipped.
			foreach (WindowlessComponent wc in wcc)
			{
				TableCellSumElement cs = wc as TableCellSumElement;
				if (cs != null)
					cs.InvalidateCachedSum();
			}
		}

		protected override void internalDrawContent(PaintArgs e)
		{
			var Tab = Tabelle;
			if (Tab == null)
				return;

			// An override string is drawn even when the sum cannot be calculated.
			if (string.IsNullOrEmpty(OverriddenZellwert)==false)
			{
				DrawString(e, OverriddenZellwert, 0);
				return;
			}

			if (PropertyDescriptor == null || List == null)
				return;

			if (IsCellVisible(e)==false)
				return;

			if (CanCalcSum()==false)
				return;

			if (m_bSumValid==false)
				CalcSum();
			object v = m_dSum;
			if (v == null)
				return;

			string strTmp = Tab.FormatValue(PropertyDescriptor, v, this);
			DrawString(e, strTmp, 0);
		}

		protected override void internalDrawFill(PaintArgs e)
		{
			SetBackground(Tabelle?.SumRowBrush);
			base.internalDrawFill(e);
		}

		public override float GetPreferredWidth()
		{
			if (Tabelle == null)
				return 0;

			if (string.IsNullOrEmpty(this.OverriddenZellwert)==false)
				return TableCellElement.GetPreferredWidth(Tabelle, this.OverriddenZellwert);
			
			if (PropertyDescriptor == null)
				return 0;
			if (CanCalcSum()==false)
				return 0;
			if (m_bSumValid==false)
				CalcSum();
			string strTmp = Tabelle.FormatValue(PropertyDescriptor, m_dSum, null);

			return TableCellElement.GetPreferredWidth(Tabelle, strTmp);
		}

		protected override TableElement.FontStyles GetFontStyle()
		{
			return TableElement.FontStyles.Summenzeile;
		}

		protected override object GetInstanceForTypeDescriptorContext()
		{
			// Gives the type-descriptor context the first row, or a boxed zero when the list is
			// empty or missing.
			if (List != null && List.Count>0)
				return List[0];
			return (double)0;
		}

	}
	#endregion
}
