/*
 * Typed access to the localized strings of the heatmap analysis, such as captions for calculation,
 * reference, display, mode, clip modes, edge modes and radius. A single ResourceManager is created
 * on first use and shared by every property; each property asks it for one key, using the Culture
 * override when set. The keys are fixed string literals, so renaming a property does not change
 * the key it reads.
 */
using System.Text;
using System.Windows.Forms;
using BriveVik.Classify;
using BriveVik.Common.Collections;
using BriveVik.Data.Aggregation;
using BriveVik.Projection;

namespace BriveVik.Maps.Analysis.Common
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class HeatmapAnalyseImplementation_Resources
	{
		#region Static

		/// <summary>
		/// Shared manager, created lazily by the ResourceManager getter and kept for the life of
		/// the process.
		/// </summary>
		private static System.Resources.ResourceManager resourceMan;

		/// <summary>
		/// Optional culture override; while it stays null, lookups fall back to the thread's
		/// CurrentUICulture.
		/// </summary>
		private static System.Globalization.CultureInfo resourceCulture;

		internal HeatmapAnalyseImplementation_Resources()
		{
		}

		/// <summary>
		///   Returns the cached ResourceManager instance used by this class.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				// Built only on the first access; each later access returns the stored instance.
				if(resourceMan == null)
				{
					// The base name has to match the embedded resource's full name in this
					// assembly, including the extra HeatmapAnalyseImplementation segment after the
					// namespace; if they differ, every lookup fails with
					// MissingManifestResourceException.
					var temp = new global::System.Resources.ResourceManager("BriveVik.Maps.Analysis.Common.HeatmapAnalyseImplementation.HeatmapAnalyseImplementation_Resources", typeof(HeatmapAnalyseImplementation_Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		/// <summary>
		///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen
		///   Threads für alle Ressourcenzuordnungen, die diese stark typisierte
		///   Ressourcenklasse verwenden.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get { return resourceCulture; }
			// Setting this changes the language of every string returned afterwards by this class,
			// not of strings already fetched.
			set { resourceCulture = value; }
		}

		internal static string Berechnung
		{
			get
			{
				// Each read performs a fresh lookup, so a culture change is visible on the next
				// access; GetString returns null when the key is not found for any culture in the
				// fallback chain.
				return HeatmapAnalyseImplementation_Resources.ResourceManager.GetString("Berechnung", HeatmapAnalyseImplementation_Resources.resourceCulture);
			}
		}

		internal static string Bezug
		{
			get
			{
				return HeatmapAnalyseImplementation_Resources.ResourceManager.GetString("Bezug", HeatmapAnalyseImplementation_Resources.resourceCulture);
			}
		}

		internal static string ClipMode
		{
			get
			{
				return HeatmapAnalyseImplementation_Resources.ResourceManager.GetString("ClipMode", HeatmapAnalyseImplementation_Resources.resourceCulture);
			}
		}

		internal static string ClipModes_ClipAtAreaLayers
		{
			get
			{
				// Caption for the clip mode that limits the heatmap to area layers;
				// ClipModes_Default below captions the other mode.
				return HeatmapAnalyseImplementation_Resources.ResourceManager.GetString("ClipModes_ClipAtAreaLayers", HeatmapAnalyseImplementation_Resources.resourceCulture);
			}
		}

		internal static string ClipModes_Default
		{
			get
			{
				return HeatmapAnalyseImplementation_Resources.ResourceManager.GetString("ClipModes_Default", HeatmapAnalyseImplementation_Resources.resourceCulture);
			}
		}

		internal static string Darstellung
		{
			get
			{
				return HeatmapAnalyseImplementation_Resources.ResourceManager.GetString("Darstellung", HeatmapAnalyseImplementation_Resources.resourceCulture);
			}
		}

		internal static string FarbumsetzungDurchführen
		{
			get
			{
				return HeatmapAnalyseImplementation_Resources.ResourceManager.GetString("FarbumsetzungDurchführen", HeatmapAnalyseImplementation_Resources.resourceCulture);
			}
		}

		internal static string KlassifizierungMeasuremtUnits_LayerMetric
		{
			get
			{
				// The key spelling with "Measuremt" must stay as is, since it has to equal the
				// name in the resource file.
				return HeatmapAnalyseImplementation_Resources.ResourceManager.GetString("KlassifizierungMeasuremtUnits_LayerMetric", HeatmapAnalyseImplementation_Resources.resourceCulture);
			}
		}

		internal static string KlassifizierungMeasuremtUnits_MeasurementTarget
		{
			get
			{
				return HeatmapAnalyseImplementation_Resources.ResourceManager.GetString("KlassifizierungMeasuremtUnits_MeasurementTarget", HeatmapAnalyseImplementation_Resources.resourceCulture);
			}
		}

		internal static string Modus
		{
			get
			{
				return HeatmapAnalyseImplementation_Resources.ResourceManager.GetString("Modus", HeatmapAnalyseImplementation_Resources.resourceCulture);
			}
		}

		internal static string Randdarstellung
		{
			get
			{
				return HeatmapAnalyseImplementation_Resources.ResourceManager.GetString("Randdarstellung", HeatmapAnalyseImplementation_Resources.resourceCulture);
			}
		}

		internal static string RandModes_Default
		{
			get
			{
				// One of three edge-mode captions, together with fade-out and full background.
				return HeatmapAnalyseImplementation_Resources.ResourceManager.GetString("RandModes_Default", HeatmapAnalyseImplementation_Resources.resourceCulture);
			}
		}

		internal static string RandModes_FadeOut
		{
			get
			{
				return HeatmapAnalyseImplementation_Resources.ResourceManager.GetString("RandModes_FadeOut", HeatmapAnalyseImplementation_Resources.resourceCulture);
			}
		}

		internal static string RandModes_FullBackground
		{
			get
			{
				return HeatmapAnalyseImplementation_Resources.ResourceManager.GetString("RandModes_FullBackground", HeatmapAnalyseImplementation_Resources.resourceCulture);
			}
		}

		internal static string Umkreis
		{
			get
			{
				return HeatmapAnalyseImplementation_Resources.ResourceManager.GetString("Umkreis", HeatmapAnalyseImplementation_Resources.resourceCulture);
			}
		}

		internal static string UpdateKlassifizierungAfterZoom
		{
			get
			{
				// Caption for the option that refreshes the classification after zooming.
				return HeatmapAnalyseImplementation_Resources.ResourceManager.GetString("UpdateKlassifizierungAfterZoom", HeatmapAnalyseImplementation_Resources.resourceCulture);
			} 
		}

		#endregion
	}
}
