/*
 * Hands the values 0, 20 and 80 and three resource texts, in matching order, to the base Klartext
 * converter so the values can be offered by name.
 */
#region Using directives

using System.ComponentModel;

using BriveVik.Common.TypeConverter;

#endregion

namespace BriveVik.Easymap.Aggregation.UI.Optimierungswizard
{
	public class KompaktheitConverter : KlartextTypeConverter
	{
		public KompaktheitConverter()
			: base(new object[] { 0, 20, 80 }, new string[] { Optimierungswizard_Resources.KompaktereDistrikte,
		                                                      Optimierungswizard_Resources.Keine,
		                                                      Optimierungswizard_Resources.AusgeglicheneresOptimierungsergebnis })
		{
		}
		/// <summary>
		/// Returning false marks the three values as suggestions only, so values outside the list
		/// can still be entered.
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return false;
		}
	}
}
