/*
 * Restricts SimpleBar to horizontal bars. The constructor locks the orientation, and the
 * Orientation setter ignores Vertical and GrowDown. EditNullValue and EditBarCutMode pass straight
 * through to NullValue and BarCutMode, so the property grid shows them with horizontal captions
 * and converter texts. For GrowLeft, DrawLeftToRight returns false, so chart parts are drawn from
 * the last to the first.
 */
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;

namespace BriveVik.Charts
{
	[DefaultResourceClass(typeof (Charts))]
	public class SimpleBarHorizontalOnly : SimpleBar
	{
		/// <summary>
		/// Provides the xaml-definition to create the icon for this type.
		/// </summary>
		/// <returns></returns>
		public static string GetTypeIconXamlDef()
		{
			return Charts.BalkendiagrammeXaml;
		}

		/// <summary>
		/// Provides the icon for this type.
		/// </summary>
		/// <param name="args"></param>
		/// <returns></returns>
		public static IImage GetTypeIcon(IconProviderArgs args)
		{
			return XamlImageCache.Instance.GetBitmap(typeof (SimpleBarHorizontalOnly).FullName, GetTypeIconXamlDef(),
				args.Size, args.BackColor);
		}

		static SimpleBarHorizontalOnly()
		{
			TypeIconProviders.Register(typeof (SimpleBarHorizontalOnly), args => GetTypeIcon(args));
		}

		/// <summary>
		/// Returns the Property for the Caption to be displayed in the GUI
		/// </summary>
		public static string Caption
		{
			get { return Charts.BalkendiagrammeEinfach; }
		}

		public SimpleBarHorizontalOnly()
		{
			// The assignment goes through base.Orientation and so skips the filtering override;
			// Horizontal would pass that filter anyway.
			this.AllowUserChangeOrientation = false;
			base.Orientation = Orientation.Horizontal;
		}

        [CategoryRes("Skalierung", 3)]
        [LTPropertyRes("BasiswertHoriz", Order = 1)]
		public double EditNullValue
		{
			get { return this.NullValue; }
			set { this.NullValue = value; }
		}

        [CategoryRes("Skalierung", 3)]
        [LTPropertyRes("Anzeige", Order = 2)]
		[System.ComponentModel.TypeConverter(typeof (BarCutModesConverterHorizontal))]
		public BarCutModes EditBarCutMode
		{
			get { return this.BarCutMode; }
			set { this.BarCutMode = value; }
		}

        [CategoryRes("Darstellung", 4)]
        [LTPropertyRes("WachstumNach_H")]
		[System.ComponentModel.TypeConverter(typeof (OrientationHorizontalOnlyConverter))]
		public override Orientation Orientation
		{
			get { return base.Orientation; }
			set
			{
				// Any other value, including GrowLeft, goes to the base.
				if (value == Orientation.Vertical || value == Orientation.GrowDown) return;
				base.Orientation = value;
			}
		}

		protected override bool DrawLeftToRight
		{
			// Only GrowLeft reverses the order in which EnumChartPartIndices yields chart parts.
			get { return (this.Orientation != Orientation.GrowLeft); }
		}

		/// <summary>
		/// Same values as BarCutModesConverter, with horizontal texts for the two cut modes.
		/// </summary>
		public class BarCutModesConverterHorizontal : KlartextTypeConverter
		{
			public BarCutModesConverterHorizontal()
				: base(new object[]
					{
						
						BarCutModes.NoCut, BarCutModes.CutBelowBaseLine,
						BarCutModes.CutAboveBaseLine
					},
				       new string[]
					       {
						       Charts.BarCutModes_NoCut, Charts.BarCutModes_H_CutBelowBaseLine,
						       Charts.BarCutModes_H_CutAboveBaseLine
					       })
			{
			}
		}
	}
}
