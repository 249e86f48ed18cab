// Stand-in for Crownwood DotNetMagic (Crownwood.DotNetMagic.Common.LtOffice2007ColorTableMods): the
// changes to the Office 2007 colour table that the program makes from its colour scheme. The
// colours set here are kept per visual style (title and border) or for all styles (checked); the
// stand-in's tab control and caption bars read them back. Only the members the program calls,
// plus the readers the stand-in itself uses.
using System.Collections.Generic;
using System.Drawing;

namespace Crownwood.DotNetMagic.Common
{
	public static class LtOffice2007ColorTableMods
	{
		private static readonly Dictionary<VisualStyle, Color> s_titleActiveDark = new Dictionary<VisualStyle, Color>();
		private static readonly Dictionary<VisualStyle, Color> s_titleActiveLight = new Dictionary<VisualStyle, Color>();
		private static readonly Dictionary<VisualStyle, Color> s_borderColor = new Dictionary<VisualStyle, Color>();
		private static Color s_checkedActiveDark = Color.Empty;
		private static Color s_checkedActiveLight = Color.Empty;

		/// <summary>Dark end of the title (caption) gradient of the style.</summary>
		public static void SetTitleActiveDark(VisualStyle style, Color color)
		{
			s_titleActiveDark[style] = color;
		}

		/// <summary>Light end of the title (caption) gradient of the style.</summary>
		public static void SetTitleActiveLight(VisualStyle style, Color color)
		{
			s_titleActiveLight[style] = color;
		}

		/// <summary>Dark end of the checked (active) gradient, for every style.</summary>
		public static void SetCheckedActiveDark(Color color)
		{
			s_checkedActiveDark = color;
		}

		/// <summary>Light end of the checked (active) gradient, for every style.</summary>
		public static void SetCheckedActiveLight(Color color)
		{
			s_checkedActiveLight = color;
		}

		/// <summary>Border colour of the style.</summary>
		public static void SetBorderColor(VisualStyle style, Color color)
		{
			s_borderColor[style] = color;
		}

		/// <summary>The colour set for the style, or Color.Empty when none was set.</summary>
		internal static Color GetTitleActiveDark(VisualStyle style)
		{
			Color c;
			return s_titleActiveDark.TryGetValue(style, out c) ? c : Color.Empty;
		}

		internal static Color GetTitleActiveLight(VisualStyle style)
		{
			Color c;
			return s_titleActiveLight.TryGetValue(style, out c) ? c : Color.Empty;
		}

		internal static Color GetBorderColor(VisualStyle style)
		{
			Color c;
			return s_borderColor.TryGetValue(style, out c) ? c : Color.Empty;
		}

		internal static Color CheckedActiveDark
		{
			get { return s_checkedActiveDark; }
		}

		internal static Color CheckedActiveLight
		{
			get { return s_checkedActiveLight; }
		}
	}
}
