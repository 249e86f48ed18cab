/*
 * Converts PhysicalLayerAspects values to and from display texts, with Unspecified shown as an
 * empty string and the other texts read from resources. Those resources are read when a converter
 * is constructed, so one converter is kept per UI culture.
 */
using System.Globalization;
using System.Collections.Generic;
using System.Threading;

using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Internal
{
	public class PhysicalLayerAspectsConverter : KlartextTypeConverter
	{
		public PhysicalLayerAspectsConverter()
			: base(
				  new object[] { PhysicalLayerAspects.Unspecified, PhysicalLayerAspects.Areas, PhysicalLayerAspects.Borders, PhysicalLayerAspects.Texts, PhysicalLayerAspects.Symbols },
				  new string[] { string.Empty, Properties.Resources.Flaechen, Properties.Resources.Grenzen, Properties.Resources.Beschriftung, Properties.Resources.Gebietssymbole })
		{ }

		#region localized instances

		public static PhysicalLayerAspectsConverter Instance = new PhysicalLayerAspectsConverter();

		static Dictionary<System.Globalization.CultureInfo, PhysicalLayerAspectsConverter> s_localizedConverters = new Dictionary<CultureInfo, PhysicalLayerAspectsConverter>();
		/// <summary>
		/// Null means the current UI culture. For a culture not yet cached, the thread's UI culture
		/// is switched to it while the converter is built, so resource lookups use that culture. It
		/// is restored in finally even if construction throws. Instance carries whatever culture
		/// was active when the type was initialized.
		/// </summary>
		public static PhysicalLayerAspectsConverter GetLocalizedInstance(CultureInfo ci)
		{
			if (ReferenceEquals(ci, null))
				ci = Thread.CurrentThread.CurrentUICulture;

			PhysicalLayerAspectsConverter retVal = null;
			if (!s_localizedConverters.TryGetValue(ci, out retVal))
			{
				var oldCI = Thread.CurrentThread.CurrentUICulture;
				try
				{
					Thread.CurrentThread.CurrentUICulture = ci;
					retVal = new PhysicalLayerAspectsConverter();
					s_localizedConverters[ci] = retVal;
				}
				finally
				{
					Thread.CurrentThread.CurrentUICulture = oldCI;
				}
			}

			return retVal;
		}
		#endregion
	}
}
