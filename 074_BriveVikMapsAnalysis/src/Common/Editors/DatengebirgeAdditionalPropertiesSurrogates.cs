/*
 * Exposes the radius, reference unit and weighting mode of a heatmap implementation as extra rows
 * on a classification page, and forwards every get and set to the wrapped implementation.
 * AppendAdditionalProperties must run once after construction: it adds a calculation category and
 * one row for each reflected property of this object. Each real change shows a wait dialog when
 * ParentWindow is set, writes through, raises PropertyChanged and closes the dialog. A unit change
 * first rescales the radius and swaps the radius converter, so the shown value keeps matching the
 * unit. Two small helper types supply the unit's display texts and its icon.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using BriveVik.Classify;
using BriveVik.Common.Controls;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Analysis.Mapbased.DatengebirgeImpl;

namespace BriveVik.Maps.Analysis.Common.Editors
{
	/// <summary>
	/// Anpassung der Parameter PageKlassifizierung für Datengebirge
	/// </summary>
	[DefaultResourceClass(typeof(HeatmapAnalyseImplementation_Resources))]
	internal class DatengebirgeAdditionalPropertiesSurrogates : INotifyPropertyChanged
	{
		static DatengebirgeAdditionalPropertiesSurrogates()
		{
			// richtetet den TypeConverter so ein, daß zeitversetzt beim ersten Ausführen on Creation die Properties zu den Klassifizieungsproperties verlinkt werden.
			LtPropertySpecTypeDescriptionProvider.Register(typeof(DatengebirgeAdditionalPropertiesSurrogates));
		}

		public DatengebirgeAdditionalPropertiesSurrogates(IHeatmapProperties impl, PageKlassifizierung pkl)
		{
			_impl = impl;
			_pkl = pkl;
		}

		/// <summary>
		/// The unit row is left out unless the implementation allows changing it. The radius
		/// descriptor is kept for later converter swaps, and its converter is replaced at once when
		/// the current unit needs a different one from the one the attribute declares.
		/// </summary>
		public void AppendAdditionalProperties()
		{
			_pkl.AddPropertyCategory(HeatmapAnalyseImplementation_Resources.Berechnung, -1);
			PropertyDescriptorCollection pds = TypeDescriptor.GetProperties(this);
			foreach (PropertyDescriptor pd in pds)
			{
				if (_impl.AllowChangeKlassifizierungGroesseUnit || pd.Name != "KlassifizierungGroesseUnit")
				{
					_pkl.AddProperty(this, pd, -1);

					if (pd.Name == "Radius")
					{
						_propRadius = pd;
						if (_propRadius != null)
						{
							// Only MeasurementTarget maps to the centimetre converter; any other
							// unit matches the declared converter type, so no swap happens.
							TypeConverter tc = GetRadiusPropertyConverter(KlassifizierungGroesseUnit);
							if (tc?.GetType() != _propRadius.Converter?.GetType())
							{
								_pkl.ChangeProperty(this, _propRadius, tc);
							}
						}
					}
				}
			}

		}

		public IWin32Window ParentWindow { get; set; }
		/// <summary>
		/// Without a parent window no dialog is shown; EndWaitDlg copes with that because it
		/// accepts a null dialog.
		/// </summary>
		private void BeginWaitDlg()
		{
			if (ParentWindow == null)
				return;
			_PleaseWait = new PleaseWait(ParentWindow);
		}
		private void EndWaitDlg()
		{
			_PleaseWait?.Dispose();
			_PleaseWait = null;
		}

		[CategoryRes("Berechnung", 2), LTPropertyRes("Umkreis", Order = 1), TypeConverter(typeof(SizeFloatConverterMButShowKm))]
		public float Radius
		{
			get
			{
				return _impl.Radius;
			}
			set
			{
				// Equal values are ignored, so writing the current radius again neither shows the
				// wait dialog nor raises PropertyChanged.
				if (Radius != value)
				{
					BeginWaitDlg();
					_impl.Radius = value;
					RaisePropertyChanged("Radius");
					EndWaitDlg();
				}
			}
		}

		[CategoryRes("Berechnung", 2), LTPropertyRes("Bezug", Order = 2), TypeConverter(typeof(KlassifizierungMeasuremtUnitsSpecialConverter))]
		[Editor(typeof(KlassifizierungMeasuremtUnitsSpecialEditor), typeof(LTTypeEditor))]
		public KlassifizierungMeasuremtUnits KlassifizierungGroesseUnit
		{
			get
			{
				return _impl.KlassifizierungGroesseUnit;
			}
			set
			{
				if (value != KlassifizierungGroesseUnit)
				{
					// Runs before the wait dialog opens and before the new unit is stored; the
					// nested Radius write shows and closes its own dialog and raises its own
					// PropertyChanged.
					KlassifizierungGroesseUnitChanging(value);
					BeginWaitDlg();
					_impl.KlassifizierungGroesseUnit = value;
					RaisePropertyChanged("KlassifizierungGroesseUnit");
					EndWaitDlg();
				}
			}
		}

		[CategoryRes("Berechnung", 2), LTPropertyRes("Modus", Order = 3), TypeConverter(typeof(WeightingModeConverter))]
		[Editor(typeof(WeightingModeEditor), typeof(LTTypeEditor))]
		public WeightingMode WeightingMode
		{
			get
			{
				return _impl.WeightingMode;
			}
			set
			{
				if (WeightingMode != value)
				{
					BeginWaitDlg();
					_impl.WeightingMode = value;
					RaisePropertyChanged("WeightingMode");
					EndWaitDlg();
				}
			}
		}

		private TypeConverter GetRadiusPropertyConverter(KlassifizierungMeasuremtUnits unit)
		{
			switch (unit)
			{
			case KlassifizierungMeasuremtUnits.MeasurementTarget:
				return new SizeFloatConverterCm();
			}
			return new SizeFloatConverterMButShowKm();
		}

		/// <summary>
		/// Rescales the radius between the two known units, then swaps the radius converter.
		/// Example: a radius of 0.5 becomes 50000 when going from MeasurementTarget to LayerMetric,
		/// and 50000 becomes 0.5 the other way. Any other pair leaves the radius unchanged, but the
		/// converter is still swapped.
		/// </summary>
		private void KlassifizierungGroesseUnitChanging(KlassifizierungMeasuremtUnits newUnit)
		{
			// Waehrend das aktuelle KlassifizierungGroesseUnit noch aktuell ist
			float radius = Radius;
			KlassifizierungMeasuremtUnits oldUnit = KlassifizierungGroesseUnit;
			if (newUnit == KlassifizierungMeasuremtUnits.LayerMetric && oldUnit == KlassifizierungMeasuremtUnits.MeasurementTarget)
				Radius = radius * 100000f;
			else if (newUnit == KlassifizierungMeasuremtUnits.MeasurementTarget && oldUnit == KlassifizierungMeasuremtUnits.LayerMetric)
				Radius = radius / 100000f;
			// _propRadius is only set once AppendAdditionalProperties has found the Radius row;
			// before that only the value is rescaled.
			if (_propRadius != null)
				_pkl.ChangeProperty(this, _propRadius, GetRadiusPropertyConverter(newUnit));
		}

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		void RaisePropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
				PropertyChanged(this, e);
			}
		}

		PageKlassifizierung _pkl;
		PropertyDescriptor _propRadius;
		IHeatmapProperties _impl;
		PleaseWait _PleaseWait;
	}

	/// <summary>
	/// Offers exactly the two units LayerMetric and MeasurementTarget, each paired by position with
	/// its resource text.
	/// </summary>
	internal class KlassifizierungMeasuremtUnitsSpecialConverter : KlartextTypeConverter
	{
		public KlassifizierungMeasuremtUnitsSpecialConverter()
			: base(new object[] { KlassifizierungMeasuremtUnits.LayerMetric, KlassifizierungMeasuremtUnits.MeasurementTarget },
				new string[] {
				DatengebirgeImpl_Resources.KlassifizierungMeasuremtUnits_LayerMetric,
				DatengebirgeImpl_Resources.KlassifizierungMeasuremtUnits_MeasurementTarget
				})
		{}
	}

	public class KlassifizierungMeasuremtUnitsSpecialEditor : LTTypeEditor
	{
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return true;
		}
		/// <summary>
		/// Draws the paper icon for MeasurementTarget and the geographic-area icon for any other
		/// unit; values that are not units, or a missing icon name, draw nothing.
		/// </summary>
		public override void PaintValue(PaintValueEventArgs e)
		{
			if (!(e.Value is KlassifizierungMeasuremtUnits))
				return;
			KlassifizierungMeasuremtUnits val = (KlassifizierungMeasuremtUnits)e.Value;

			string resName = null;
			switch (val)
			{
			case KlassifizierungMeasuremtUnits.MeasurementTarget:
				resName = Paper.GetStaticXamlIconDef();
				break;
			default:
				resName = GeographicArea.GetStaticXamlIconDef();
				break;
			}
			if (resName == null)
				return;

			IBitmap map = BriveVik.Common.Graphics.XamlImageCache.Instance.GetBitmap(resName, e.Bounds.Size);
			e.Graphics.DrawImage(map, e.Bounds);
		}
	}


}
