/*
 * Builds a default black linear style whose pen width is read once from registry settings, and
 * checks whether a style still matches it by name, colour and width.
 */
using System;
using System.Xml;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles;
using static BriveVik.Maps.Layout.Styles.BasicLinearStyle;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers.MELRANIA.Styles.OrgPos
{
	internal static class OrgPosStyle
	{
		static OrgPosStyle()
		{
			Initializer.Initialize();
			try
			{
				// XmlConvert expects invariant XML float syntax; when the setting is absent, the
				// default string parses back to width 0.
				s_initialOrgPosArrowWidth = XmlConvert.ToSingle(Registry.Default.ReadValue(@"Settings", @"OrgPosArrowInitialWidth", XmlConvert.ToString(0.0f)));
			}
			catch (Exception ex)
			{
				// On a bad value the error is logged and the width stays 0.
				TraceHelper.TraceError(ex, true);
			}
		}

		public static ILinearStyle CreteDefaultStyle()
		{
			BasicLinearStyle result = new BasicLinearStyle();
			result.Pen = new Pen(s_orgPosColor, s_initialOrgPosArrowWidth);
			result.ForbiddenModifications = Modifications.None;
			result.Name = s_orgPosName;
			return result;
		}

		public static bool EqualsDefault(ILinearStyle style)
		{
			var basic = style as BasicLinearStyle;
			if (basic == null)
				return false;
			if (basic.Name != s_orgPosName)
				return false;
			var pen = basic.Pen;
			if (pen == null)
				return false;
			// Colours are compared as ARGB integers and widths exactly, so any changed width
			// fails.
			return pen.Color.ToArgb() == s_orgPosColor.ToArgb() && pen.Width == s_initialOrgPosArrowWidth;
		}

		private static float s_initialOrgPosArrowWidth;
		private static string s_orgPosName = @"Pfeile zur Originalposition";
		private static Color s_orgPosColor = Color.Black;
	}
}
