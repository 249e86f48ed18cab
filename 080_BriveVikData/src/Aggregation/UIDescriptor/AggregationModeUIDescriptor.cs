/*
 * Supplies the caption shown for an AggregationMode value in a popup. The enum value is mapped to
 * its IAggregationMode object, and that object's Description becomes the caption. Any other value,
 * or a mode with no object, is passed on to the general UITypeDescriptor.Default.
 */
using BriveVik.Common.UIElements;

namespace BriveVik.Data.Aggregation.UIDescriptor {
	/// <summary>
	/// Descriptor-Klasse für das Popup bei DataColumnGrid-Summenspalten.
	/// </summary>
	public class AggregationModeUIDescriptor : UITypeDescriptor {
	  public static readonly UITypeDescriptor Default = new AggregationModeUIDescriptor();

		#region UITypeDescriptor Member

		public override bool GetTypeDescription(TypeDescription desc, object obj, object context, System.Drawing.Size imageSize, bool noImage) {
			if(GetAggregationModeDescription(desc, obj, context, imageSize, noImage))
				return true;

			return UITypeDescriptor.Default.GetTypeDescription(desc, obj, context, imageSize, noImage);
		}

		#endregion

		private bool GetAggregationModeDescription(TypeDescription desc, object obj, object context, System.Drawing.Size imageSize,
												   bool noImage) {
			if(!(obj is AggregationMode)) return false;

			AggregationMode aggrMode = (AggregationMode)obj;
			IAggregationMode mode = AggregationModeProvider.GetAggregationModeObject(aggrMode);
			if(mode == null) return false;

			desc.Icon = null;

			desc.Caption = mode.Description;

			// An empty category is put in front, and SkipCategoriesHint marks exactly that one
			// entry as skippable; the entry reuses the icon just cleared to null.
			desc.Categories.Insert(0, new TypeDescription(string.Empty, desc.Icon)); // leere Kategorie einfügen
			desc.SkipCategoriesHint = 1; // eine skipen
			return true;
		}
	}
}
