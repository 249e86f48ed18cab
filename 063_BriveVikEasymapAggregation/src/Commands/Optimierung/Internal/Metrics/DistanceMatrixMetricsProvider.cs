/*
 * Offers distance calculations backed by the distance matrix files that the root layer lists. Each
 * provider instance stands for one transport mode and range type. GetDmxFileName picks the first
 * file whose header matches that pair. GetAvailability and CreateDistanceCalculation both rely on
 * that choice, and a successful creation records the file for GetExternalResources.
 * DistanceMatrixProviderHelper builds one provider per readable file and derives the transport
 * mode from the header's profile name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ExternalResources;
using BriveVik.Easymap.Aggregation.Properties;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.GeocoderService.Models.Common.Transportation;
using BriveVik.Maps.Aggregation.Metrics;
using BriveVik.Maps.Aggregation.Metrics.LicenseHints;
using BriveVik.Maps.Analysis.Common.Converters.Transportation;
using BriveVik.Maps.DistanceMatrix;
using BriveVik.Maps.DistanceMatrix.Model;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using Settings = BriveVik.Easymap.Aggregation.Properties.Settings;

namespace BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal.Metrics
{
    class DistanceMatrixMetricsProvider : IDistanceCalculationProvider, IMetricsUILicenseHint, IExternalResourceDependent
    {
        /// <summary>
        /// Recomputed and overwritten on each read of ResultUnit.
        /// </summary>
        DistanceResultUnits? resultUnit;
		/// <summary>
		/// Null until CreateDistanceCalculation succeeds. Each success replaces the list, so it
		/// holds only the latest file.
		/// </summary>
		List<string> _usedDmxFiles;

        public DistanceMatrixMetricsProvider(TransportModes transportService, RangeTypes rangeType)
        {
            this.TransportMode = transportService;
            this.RangeType = rangeType;
        }

        public TransportModes TransportMode { get; private set; }

        public RangeTypes RangeType { get; private set; }


        /// <summary>
        /// Duration maps to Time, and every other content maps to Distance.
        /// </summary>
        public static RangeTypes ToRangeType(Content content)
        {
			return content == Content.Duration ? RangeTypes.Time : RangeTypes.Distance;
        }

        /// <summary>
        /// Files whose header cannot be read (null model) are skipped, and the first match wins.
        /// Returns null when the root layer provides no file list or no file matches.
        /// </summary>
        public string GetDmxFileName(IGeographicStructure rootLayer)
        {
			if (rootLayer is IDistanceMatrixFileProvider dmxp)
			{
				foreach (string fn in dmxp.GetDistanceMatrixFileNames())
				{
					var dmxmd = DistanceMatrixSerializer.GetModelFromFile(fn);
					if (dmxmd != null)
					{
						var range_type = ToRangeType(dmxmd.Content);
						if (range_type == this.RangeType && DistanceMatrixProviderHelper.GetTransportMode(dmxmd) == this.TransportMode)
						{
							return fn;
						}
					}
				}
			}
			return null;
		}

        /// <summary>
        /// Yields an ID such as "Car.Time".
        /// </summary>
        public string GetID()
        {
            return String.Format("{0}.{1}", this.TransportMode, this.RangeType);
        }

        public string GetCaption()
        {
            var result = new StringBuilder();
            var rtc = new RangeTypeConverter();
            result.Append(rtc.ConvertToString(this.RangeType));
            var ttc = new TransportModeConverter();
            result.AppendFormat(" ({0})", ttc.ConvertToString(this.TransportMode));
            return result.ToString();
        }
		private bool IsEmPro
		{
			get
			{
				// Missing license info counts as not Pro.
				var li = EMApplication.Current.GetLicenseInfo(null);
				return li?.IsPro ?? false;
			}
		}


		/// <summary>
		/// Every unavailable case reports NotYetInitialized. Preview contexts are only served with
		/// a Pro license.
		/// </summary>
		public DistanceCalculationProviderAvailabilities GetAvailability(IDistanceCalculationContext context)
        {
            if (context?.RootLayer == null)
            {
                return DistanceCalculationProviderAvailabilities.NotYetInitialized;
            }
            if (context.Hints.HasFlag(DistanceCalculationContextHints.AsPreview) && !IsEmPro)
            {
				return DistanceCalculationProviderAvailabilities.NotYetInitialized;
			}

			var dmxfn = GetDmxFileName(context.RootLayer);
			if (dmxfn == null || !File.Exists(dmxfn))
			{
				return DistanceCalculationProviderAvailabilities.NotYetInitialized;

			}
            return DistanceCalculationProviderAvailabilities.Available;
        }

        public IDistanceCalculation CreateDistanceCalculation(IDistanceCalculationContext context)
        {
            if (context?.RootLayer == null)
            {
                return null;
            }
            // Runs the availability checks again, so a creation is refused whenever
            // GetAvailability would not report Available.
            if (this.GetAvailability(context) != DistanceCalculationProviderAvailabilities.Available)
            {
                return null;
            }
			string dmxfn = GetDmxFileName(context.RootLayer);
            if ((dmxfn != null) && File.Exists(dmxfn))
            {
				_usedDmxFiles = new List<string>();
				_usedDmxFiles.Add(dmxfn);
				// Passes the layer's ProjectionSettings as the spatial reference and keeps the
				// default Preproject mode.
				return new DistanceMatrixMetrics(dmxfn, context.RootLayer.ProjectionSettings);
            }
            return null;
        }

        /// <summary>
        /// Reports the file only when it lies outside the application directory. The separator is
        /// appended so that a sibling directory is not mistaken for a subdirectory. With a startup
        /// path of C:\App, C:\App\Data is skipped while C:\AppData is returned.
        /// </summary>
        public IEnumerable<string> GetDependecies(IDistanceCalculationContext context)
        {
			var dmxfn = GetDmxFileName(context.RootLayer);
			if (dmxfn != null) {
				var dirname = Path.GetFullPath(Path.GetDirectoryName(dmxfn));
				var curpath = Path.GetFullPath(Application.StartupPath);
				if (!dirname.StartsWith(curpath+Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase) && !dirname.Equals(curpath, StringComparison.OrdinalIgnoreCase))
				{
					yield return dmxfn;
				}
			}
		}

        /// <summary>
        /// Cost has no unit and throws. Time maps to seconds and every other range type to meters.
        /// </summary>
        public DistanceResultUnits ResultUnit {
            get {
                if (RangeType == RangeTypes.Cost) {
                    throw new NotImplementedException();
                }
                resultUnit = (this.RangeType == RangeTypes.Time ? DistanceResultUnits.Seconds : DistanceResultUnits.Meters);
                return resultUnit.Value;
            }
        }

        string IMetricsUILicenseHint.GetLicenseHintText()
        {
            return EMMetrics_Resources.ODBL_License_Text;
        }

        string IMetricsUILicenseHint.GetLicensHintUrl()
        {
            return  Settings.Default.ODblLicenseUrl;
        }

		/// <summary>
		/// Returns an empty list before any calculation has been created.
		/// </summary>
		IEnumerable<IExternalResource> IExternalResourceDependent.GetExternalResources()
		{
			var resources = new List<IExternalResource>();

			if (_usedDmxFiles == null)
			{
				return resources;
			}
			
			foreach (var dmxfn in _usedDmxFiles)
			{
				resources.Add(new ExternalFileResource(dmxfn));
			}
			return resources;
		}
	}

	public static class DistanceMatrixProviderHelper
	{
		/// <summary>
		/// Yields one provider per readable file. Two files with the same mode and range type
		/// therefore give two providers with the same ID.
		/// </summary>
		public static IEnumerable<IDistanceCalculationProvider> GetAvailableDistanceCalculationProviders(IGeographicStructure rootLayer)
		{
			var dmxfp = rootLayer as IDistanceMatrixFileProvider;
			if (dmxfp == null)
			{
				yield break;
			}
			foreach (string fn in dmxfp.GetDistanceMatrixFileNames())
			{
				var dmxmd = DistanceMatrixSerializer.GetModelFromFile(fn);
				// Called before the null check, which is harmless here because a null header
				// yields Car.
				var tt     = GetTransportMode(dmxmd);
				if (dmxmd != null)
				{
					var rt = DistanceMatrixMetricsProvider.ToRangeType(dmxmd.Content);
					var provider = new DistanceMatrixMetricsProvider(tt, rt);
					yield return provider;
				}
			}
			yield break;
		}

		/// <summary>
		/// Matches substrings of the profile case-insensitively, in the order car, foot, bicycle.
		/// For example, "bicycle-car" gives Car. A missing or unmatched profile also gives Car.
		/// </summary>
		public static TransportModes GetTransportMode(DistanceMatrixHeader dmxHeader)
		{
			if (dmxHeader?.OsrmProfile == null)
			{
				return TransportModes.Car;
			}
			if ((dmxHeader.OsrmProfile != null) && (dmxHeader.OsrmProfile.ToLower().Contains("car")))
			{
				return TransportModes.Car;
			}
			else if ((dmxHeader.OsrmProfile != null) && (dmxHeader.OsrmProfile.ToLower().Contains("foot")))
			{
				return TransportModes.Pedestrian;
			}
			else if ((dmxHeader.OsrmProfile != null) && (dmxHeader.OsrmProfile.ToLower().Contains("bicycle")))
			{
				return TransportModes.Bicyle;
			}
			return TransportModes.Car;

		}

	}
}
