/*
 * Defines the style for arrows pointing to original positions: a basic linear style in metres with
 * a black pen whose width comes from the registry. The static constructor loads that width once,
 * before the first instance builds its pen. EqualsDefault recognises a style still at these
 * defaults by its name in either language and by pen colour and width. Clone carries over the
 * compatible-scaling flag.
 */
using System;
using System.ComponentModel;
using System.Xml;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Registry;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;
using BriveVik.Maps.Providers.MELRANIA.Properties;

namespace BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles
{

	[DefaultResourceClass(typeof(MapsLayoutStyles_Resources))]
	internal class MelraniaOriginalPositionPointerStyle : BasicLinearStyle
	{
		/// <summary>
		/// Both language variants are compared in EqualsDefault, so a default style is recognised
		/// whichever language named it.
		/// </summary>
		private static string s_orgPosNameDE = "Pfeile zur Originalposition", s_orgPosNameEN = "Arrows to original position";

		public MelraniaOriginalPositionPointerStyle()
		{
			ForbiddenModifications = Modifications.None;
			Name = Resources.PfeileZurOriginalposition;
			Unit = Units.m;
			Pen = new Pen(InitialOrgPosColor, InitialOrgPosArrowWidth);
		}

		public static float InitialOrgPosArrowWidth { get; set; }

		private static Color InitialOrgPosColor { get; set; } = Color.Black;

		public override object Clone()
		{
			MelraniaOriginalPositionPointerStyle t = (MelraniaOriginalPositionPointerStyle) base.Clone();
			// The flag is copied after base.Clone.
			t.UseMelraniaCompatibleScaling = UseMelraniaCompatibleScaling;
			return t;
		}

		private bool _showUseMelraniaCompatibleScaling = true;

		[LTPropertyRes("UseMelraniaCompatibleScaling", Order = 411)]
		[CategoryDarstellung]
		[TypeConverter(typeof (LinearStyle.UseMelraniaCompatibleScalingBoolDefaultTypeConverter))]
		public bool UseMelraniaCompatibleScaling
		{
			get { return _showUseMelraniaCompatibleScaling; }
			set
			{
				RaisePropertyChanging("UseMelraniaCompatibleScaling");
				_showUseMelraniaCompatibleScaling = value;
				RaisePropertyChanged("UseMelraniaCompatibleScaling");
			}
		}

		static MelraniaOriginalPositionPointerStyle()
		{
			Initializer.Initialize();

			try
			{
				// The registry holds the width as an XML float string with "0" as default, so a
				// missing entry gives 0; a parse failure is logged and the width keeps its default
				// of 0.
				InitialOrgPosArrowWidth = XmlConvert.ToSingle(
					Registry.Default.ReadValue("Settings", "OrgPosArrowInitialWidth", XmlConvert.ToString(0f))
					);
			}
			catch (Exception exc)
			{
				BriveVik.Common.Logging.TraceHelper.TraceError(exc, true);
			}
		}

		public static bool EqualsDefault(ILinearStyle style)
		{
			BasicLinearStyle s = style as BasicLinearStyle;
			if (s == null)
				return false;

			// Nur Style überprüfen - InternalLivelink muss ja nicht abgefragt werden.
			if (s.Name != s_orgPosNameDE && s.Name != s_orgPosNameEN)
				return false;

			Pen p = s.Pen;
			if (p == null)
				return false;

			// ARGB values are compared so that equal colours match regardless of how they were
			// built; the width must match exactly.
			return (p.Color.ToArgb() == InitialOrgPosColor.ToArgb() && p.Width == InitialOrgPosArrowWidth);
		}
	}
}
