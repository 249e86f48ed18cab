/*
 * Integer sort keys for style properties, banded by hundreds per group (general, image, fill,
 * line, text, text effects, text background, additional, unit), with gaps that leave room to
 * insert new keys between existing ones.
 */
namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
	public static class PropertyOrderDefaults //If these constants are changed, update BriveVik.GratyonEditor.UI.TmpLayerLibrary.ActiveStylingModel.UI.StyleTemplateListControl too!
	{
		/// <summary>
		/// General entries run from 10 to 120; because these are const, every caller compiled
		/// against them embeds the numbers, so a changed value only takes effect there after those
		/// callers are rebuilt.
		/// </summary>
		public const int PropertyBezeichnung = 10;
		public const int PropertyLegendEntry = 20;
		public const int PropertyFilter = 30;
		public const int PropertyVisible = 100;
		public const int PropertyVisibleInLegend = 110;
		public const int PropertyMassstabsbereich = 120;

		public const int PropertyImage = 200;
		public const int PropertyImageSource = 210;
		public const int PropertySymbolSize = 220;

		public const int PropertyFill = 300;
		public const int PropertyFillStyle = 310;

		public const int PropertyLineColor = 400;
		public const int PropertyLineWidth = 410;
		public const int PropertyDashStyle = 420;
		public const int PropertyLineCaps = 430;
		/// <summary>
		/// Start and end caps use 431 and 432 so they sort right after PropertyLineCaps at 430 and
		/// still before PropertyLineJoin at 440.
		/// </summary>
		public const int PropertyLineStartCap = 431;
		public const int PropertyLineEndCap = 432;
		public const int PropertyLineJoin = 440;

		public const int PropertyTextContent = 500;
		public const int PropertyFont = 510;
		public const int PropertyFontStyle = 520;
		public const int PropertyFontSize = 530;
		public const int PropertyTextColor = 540;
		public const int PropertyAnchorStyle = 550;
		public const int PropertyHorizontalAlign = 560;
		public const int PropertyVerticalAlign = 561;

		public const int PropertyTextEffect = 600;
		public const int PropertyShadowColor = 610;
		public const int PropertyShadowWidth = 620;
		public const int PropertyHaloColor = 630;
		public const int PropertyHaloWidth = 640;

		public const int PropertyTextBackground = 680;

		public const int PropertyAdditional = 800;

		public const int PropertyUnit = 900;

		/// <summary>
		/// Keys 2000 and 2001 sit far above every style group, so when sorted together with them
		/// these always come last.
		/// </summary>
		public const int PropertyColor = 2000; //For the color properties, as used in the color table editor and Extrusion. Not used for styles.
		public const int PropertyOpacity = 2001;
	}
}
