/*
 * Holds one process-wide drawing factory, created and cached on first read from the configured
 * type name unless one was assigned; stays null if none is configured.
 */
using BriveVik.Drawing.Properties;
using System;

namespace BriveVik.Drawing
{
	public static class Factories
	{
		private static IDrawingFactory _sInstance;

		public static IDrawingFactory Instance
		{
			get
			{
				if ((_sInstance == null)
					&& (!string.IsNullOrEmpty(Settings.Default.DrawingFactory)))
				{
					_sInstance = (IDrawingFactory)Activator.CreateInstance(SettingsTypeLookup.GetType(Settings.Default.DrawingFactory),
						true);
				}

				return _sInstance;
			}
			set
			{
				_sInstance = value;
			}
		}
	}
}
