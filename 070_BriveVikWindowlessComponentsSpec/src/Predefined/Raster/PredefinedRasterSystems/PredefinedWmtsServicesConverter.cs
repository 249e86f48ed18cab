/*
 * Supplies the base converter with the predefined WMTS services as its values and their captions
 * as display texts. The list ends with one extra entry whose caption is the resource text in
 * parentheses. Captions and values come from the same enumeration, so their positions line up.
 * Values that are not services convert to that extra caption.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Globalization;


using BriveVik.Maps.Providers.OgcApi.Tiles.PredefinedRasterSystems;
using BriveVik.Common;
using BriveVik.Common.TypeConverter;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster.PredefinedRasterSystems
{
	public class PredefinedWmtsServicesConverter : KlartextTypeConverter {
		/// <summary>
		/// Internal-only services are hidden unless GlobalConfig.DebugFeatures is on; null entries
		/// are dropped in both cases.
		/// </summary>
		private static bool FilterService(PredefinedWmtsService service) {
			if(GlobalConfig.DebugFeatures)
				return (service != null);
			else
				return (service != null) && (!service.InternalUseOnly);
		}
		private static string BenutzerdefiniertCaption {
			get {
				return "("+Raster_Resources.Benutzerdefiniert+")";
			}
		}
		static IEnumerable<PredefinedWmtsService> GetServicesAndNullValue() {
			foreach(PredefinedWmtsService _svc in PredefinedWmtsServices.Instance.GetServices().Where(FilterService)) {
				yield return _svc;
			}
			// A new service that has only a caption stands for the user-defined choice at the end
			// of the list.
			PredefinedWmtsService _s = new PredefinedWmtsService();
			_s.Caption = BenutzerdefiniertCaption;
			yield return _s;
		}
		static new string[] IntlGetBezeichnungen() {
			string[] _result = 
				GetServicesAndNullValue()
				.Select((_s) => _s.Caption)
				.ToArray();
			
			return _result;
		}
		new static object[] IntlGetValues() {
			object[] _result = 
				GetServicesAndNullValue()
				.ToArray();
			return _result;
		}
        /// <summary>
        /// ctor
        /// </summary>
        public PredefinedWmtsServicesConverter() : base(IntlGetValues(), IntlGetBezeichnungen()){
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			// This converter only deals with strings.
			// If asked to convert to any other type,
			// throw an exception. 
			if (destinationType != typeof(System.String)) {
				throw new System.NotSupportedException();
			}
			PredefinedWmtsService _service = value as PredefinedWmtsService;
			// A null or non-service value yields the user-defined caption instead of going to the
			// base converter.
			if(_service == null)
				return BenutzerdefiniertCaption;
			else
				return base.ConvertTo(context, culture, value, destinationType);	
		}
	}
}
