using System;
using System.Linq;
using BriveVik.Common.EventsHandling;
using BriveVik.Common;
using BriveVik.Common.Registry;
using GarlaRio = BriveVik.Common.GarlaRio;

namespace BriveVik.Maps.Providers
{
	#region public static class GlobalGISSettings

	/// <summary>
	/// Process-wide map provider settings shared by all callers.
	/// </summary>
	public static class GlobalGisSettings
	{
		public static bool ConvertAllNumericTypesToDouble
		{
			get { return GarlaRio.MapProviderSettings.ConvertAllNumericTypesToDouble; }
			set { GarlaRio.MapProviderSettings.ConvertAllNumericTypesToDouble = value; }
		}

		private static int s_minimumSensitiveLocationPixelWidth = 16;

		public static int MinimumSensitiveLocationPixelWidth
		{
			get
			{
				return s_minimumSensitiveLocationPixelWidth;
			}
			set
			{
				s_minimumSensitiveLocationPixelWidth = value;
			}
		}

		public static int PixelClickTolerance
		{
			// Half the sensitive width, rounded down by integer division: 16 gives 8, 15 gives 7.
			get { return MinimumSensitiveLocationPixelWidth / 2; }
		}
	}

	#endregion public static class GlobalGISSettings

	#region public 

	public static class AssemblyGlobalProperties
	{

		private static Boolean s_allowReprojectLayers = false;
		private static Boolean s_allowReprojectLayersValid = false;
		public static Boolean AllowReprojectLayers
		{
			get
			{
				// The first read loads the stored value (default true) and returns it; the valid
				// flag is set only by the setter, so each read repeats the registry lookup until a
				// value is assigned.
				if (s_allowReprojectLayersValid) return s_allowReprojectLayers;
				s_allowReprojectLayers = Registry.Default.ReadValue("Settings", "AllowReprojectLayers", true);
				return s_allowReprojectLayers;
			}
			set
			{
				s_allowReprojectLayers = value;
				s_allowReprojectLayersValid = true;
				Registry.Default.WriteValue("Settings", "AllowReprojectLayers", s_allowReprojectLayers);
			}
		}
		private static Boolean s_enb1 = false;
		[System.Reflection.Obfuscation]
		public static Boolean EnableExtendedEditing
		{
			get
			{
				return s_enb1;
			}
			set
			{
				s_enb1 = value;
				s_allowExtendedEditingValid = false;
			}
		}
		private static Boolean s_UseExtendedEditing = false;
		static AssemblyGlobalProperties()
		{
			// Created here so Fire in SetDefaultDrawingQuality always has an event to raise; the
			// public setter could still replace it with null.
			DefaultDrawingQualityChanged = new WeakEvent<EventHandler>();
			s_UseExtendedEditing = Registry.Default.ReadValue("Settings", "UseExtendedEditing", false);
		}

		public static Boolean UseExtendedEditing
		{
			get
			{
				return s_UseExtendedEditing;
			}
			set
			{
				// Skipping an unchanged value avoids a registry write and keeps the cached
				// AllowExtendedEditing result.
				if (s_UseExtendedEditing == value) return;
				s_UseExtendedEditing = value;
				s_allowExtendedEditingValid = false;
				Registry.Default.WriteValue("Settings", "UseExtendedEditing", s_UseExtendedEditing);
			}
		}
		private static Boolean s_allowExtendedEditing = false;
		private static Boolean s_allowExtendedEditingValid = true;

		/// <summary>
		/// Calculated automatically, when extended editing is enabled and active
		/// </summary>
		[System.Reflection.Obfuscation]
		public static Boolean AllowExtendedEditing()
		{
			// The cached result stays valid until EnableExtendedEditing or UseExtendedEditing is
			// set, which clears the flag so the next call recomputes it.
			if (s_allowExtendedEditingValid) return s_allowExtendedEditing;
			s_allowExtendedEditing = CalcAllowExtendedEditing();
			s_allowExtendedEditingValid = true;
			return s_allowExtendedEditing;
		}

		[System.Reflection.Obfuscation]
		private static Boolean CalcAllowExtendedEditing()
		{
			// Extended editing needs both switches on and an entry assembly whose full name
			// contains "Easymap"; any missing condition yields false.
			if (!EnableExtendedEditing) return false;
			if (!UseExtendedEditing) return false;
			System.Reflection.Assembly entryAssembly = System.Reflection.Assembly.GetEntryAssembly();
			String entryAssemblyName = entryAssembly == null ? null : entryAssembly.FullName;
			// When GetEntryAssembly returns null, the name is null and this check yields false.
			if (entryAssemblyName == null) return false;
			if (!entryAssemblyName.Contains("Easymap")) return false;
			return true;
		}
		public enum DrawingQuality
		{
			GDI,
			D2D_Software,
			D2D_Hardware,
			GDIPlus,
			// Names used by the newer callers.
			GdiPlus = GDIPlus,
			LowGdi = GDI,
			HighGdiplus = GDIPlus,
			HighWithFallback
		}

		public static WeakEvent<EventHandler> DefaultDrawingQualityChanged { get; set; }
		private static DrawingQuality s_drawingQuality = DrawingQuality.GDI;

		public static DrawingQuality DefaultDrawingQuality
		{
			get
			{
				return s_drawingQuality;
			}
			set
			{
				SetDefaultDrawingQuality(value, true);
			}
		}
		/// <summary>
		/// Pass fireChange as false to change the quality without notifying listeners; an unchanged
		/// value never fires.
		/// </summary>
		public static void SetDefaultDrawingQuality(DrawingQuality value, Boolean fireChange)
		{
			if (s_drawingQuality == value) return;
			s_drawingQuality = value;
			if (fireChange) DefaultDrawingQualityChanged.Fire(null, EventArgs.Empty);
		}

		/// <summary>
		/// Actions the providers register to release their pools when the program ends.
		/// </summary>
		public static System.Collections.Generic.List<Action> CleanupList { get; } = new System.Collections.Generic.List<Action>();

		/// <summary>
		/// Asked before a physical map of a format is created; setting Cancel refuses the format.
		/// </summary>
		public static event EventHandler<PhysicalMapFactory.CreatingPhysicalMapInstanceArgs> PhysicalMapInstanceCreating;

		public static bool HasPhysicalMapInstanceCreatingHandler
		{
			get { return PhysicalMapInstanceCreating != null; }
		}

		public static void FirePhysicalMapInstanceCreating(object sender, PhysicalMapFactory.CreatingPhysicalMapInstanceArgs args)
		{
			PhysicalMapInstanceCreating?.Invoke(sender, args);
		}

		/// <summary>
		/// Whether numeric columns of the geo data are read as double (see <see cref="GlobalGisSettings"/>).
		/// </summary>
		public static bool ConvertAllNumericTypesToDouble
		{
			get { return GlobalGisSettings.ConvertAllNumericTypesToDouble; }
			set { GlobalGisSettings.ConvertAllNumericTypesToDouble = value; }
		}

		/// <summary>
		/// Delay between two tries of a failed HTTP request of the geo data reader, in milliseconds.
		/// </summary>
		public static int HttpRetryDelayMillis { get; set; } = 1000;

		/// <summary>
		/// How often the geo data reader retries a failed HTTP request.
		/// </summary>
		public static int HttpMaxRetries { get; set; } = 3;

		/// <summary>
		/// Smallest width of the area in which a click hits a small map object, as a pixel size
		/// (<see cref="GlobalGisSettings.MinimumSensitiveLocationPixelWidth"/>).
		/// </summary>
		public static BriveVik.Common.Graphics.Metric.MetricFloat MinimumSensitiveLocationPixelWidth
		{
			get
			{
				return new BriveVik.Common.Graphics.Metric.MetricFloat(GlobalGisSettings.MinimumSensitiveLocationPixelWidth,
					BriveVik.Common.Graphics.Metric.MetricUnit.Pixel);
			}
		}

	}

	#endregion public 
}
