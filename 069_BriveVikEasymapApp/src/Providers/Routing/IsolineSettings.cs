/*
 * Holds the isoline settings shown in a property grid: range type, range and transport mode, plus
 * a quota text that has no public setter. The static constructor registers the type with the
 * LtProperty type description provider before any instance is created. Only Quota raises
 * PropertyChanged; the other properties change without notification.
 */
using BriveVik.Common;
using BriveVik.Common.PropertyGrid;
using BriveVik.Easymap.App.Factories.Kopieren;
using System;
using System.ComponentModel;
using BriveVik.GeocoderService.Models.Common.Transportation;

namespace BriveVik.Easymap.App.Providers.Routing
{
	public class IsolineSettings : System.ComponentModel.INotifyPropertyChanged
	{
		#region construction
		static IsolineSettings()
		{

			LtPropertySpecTypeDescriptionProvider.Register(typeof(IsolineSettings));
		}
		#endregion
		#region private members
		string _quota;
		#endregion
		#region public properties
		[LTProperty("Art")]
		[TypeConverter(typeof(BriveVik.Maps.Analysis.Common.Converters.Transportation.RangeTypeConverter))]
		public RangeTypes RangeType { get; set; } = RangeTypes.Time;

		/// <summary>
		/// Defaults to 3600; whether it is read as a travel time or a distance depends on
		/// RangeType, which defaults to Time.
		/// </summary>
		[LTProperty("Fahrzeit oder Distanz")]
		public double Range { get; set; } = 3600;
		[LTProperty("Verkehrsmittel")]
		[TypeConverter(typeof(BriveVik.Maps.Analysis.Common.Converters.Transportation.TransportModeConverter))]
		public string TransportMode { get; set; } = "Car";
		[LTProperty("Kontingent")]
		public string Quota { get { return _quota; } }
		#endregion
		#region public methods
		/// <summary>
		/// The only way to change Quota. It raises PropertyChanged so that bound views refresh the
		/// field.
		/// </summary>
		public void SetQuotaInfo(string s)
		{
			_quota = s;
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs("Quota"));
			}
		}
		#endregion
		#region INotifyPropertyChanged Members
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion
	}
}
