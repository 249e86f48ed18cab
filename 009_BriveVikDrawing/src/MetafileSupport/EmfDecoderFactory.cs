/*
 * Holds one shared IEmfDecoderFactory, created on first read from the type named in the
 * EmfDecoderFactory setting, with non-public constructors allowed. An assigned value is used
 * instead, and with neither a value nor a setting, Instance returns null.
 */
using System;
using BriveVik.Drawing.Properties;

namespace BriveVik.Drawing.MetafileSupport
{
	public class EmfDecoderFactory
	{
		private static IEmfDecoderFactory _sInstance;

		public static IEmfDecoderFactory Instance
		{
			get
			{
				if (_sInstance == null && !String.IsNullOrEmpty(Settings.Default.EmfDecoderFactory))
				{
					_sInstance =
						(IEmfDecoderFactory) Activator.CreateInstance(SettingsTypeLookup.GetType(Settings.Default.EmfDecoderFactory),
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
