/*
 * Keeps the reference system for position values, Layout or Karte, in a static field that is
 * loaded from the registry when the class is first used and written back on every set; the
 * converter shows the two modes with the Blatt and Karte resource texts.
 */
using BriveVik.Common.Registry;
using BriveVik.Common.TypeConverter;
using BriveVik.WindowlessComponents.Special.Predefined;

using System;


namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Helper
{
	public class BezugssystemModesTypeConverter : KlartextTypeConverter
	{
		public BezugssystemModesTypeConverter()
			: base(new object[] { BezugssystemModes.Layout, BezugssystemModes.Karte }, new string[] { WindowlessComponents_PropertyPages_HelperResources.Blatt, WindowlessComponents_PropertyPages_HelperResources.Karte })
		{
		}
	}

	public static class BezugssystemSettings
	{
		static BezugssystemModes m_BezugssystemMode;

		static BezugssystemSettings()
		{
			// Layout's name is the fallback passed to the read; a stored text that names no mode
			// makes Enum.Parse throw, which fails the type initializer.
			m_BezugssystemMode = (BezugssystemModes)Enum.Parse(typeof(BezugssystemModes), Common.Registry.Registry.Default.ReadValue("Positionsangaben", "Bezugssystem", BezugssystemModes.Layout.ToString()));
		}

		public static BezugssystemModes BezugssystemMode
		{
			get { return m_BezugssystemMode; }
			set
			{
				m_BezugssystemMode = value;
				Common.Registry.Registry.Default.WriteValue("Positionsangaben", "Bezugssystem", value.ToString());
			}
		}
	}
}
