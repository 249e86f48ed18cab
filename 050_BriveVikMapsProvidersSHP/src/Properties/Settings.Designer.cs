using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;

namespace BriveVik.Maps.Providers.SHP.Properties
{
	[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "18.6.0.0")]
	public sealed class Settings : ApplicationSettingsBase
	{
		private static Settings defaultInstance = (Settings)Synchronized(new Settings());

		public static Settings Default
		{
			get { return defaultInstance; }
		}

		[ApplicationScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("BriveVik.Maps.Providers.Shp.Winforms.Initializer, BriveVik.Maps.Providers.Shp.Winforms")]
		public string Initializer
		{
			get { return (string)this["Initializer"]; }
		}

		[ApplicationScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("False")]
		public bool ThrowExceptionForInvalidQix
		{
			get { return (bool)this["ThrowExceptionForInvalidQix"]; }
		}

		[ApplicationScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("True")]
		public bool UseGraphicsOptimization
		{
			get { return (bool)this["UseGraphicsOptimization"]; }
		}

		[ApplicationScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("True")]
		public bool AllowDelayedInitialization
		{
			get { return (bool)this["AllowDelayedInitialization"]; }
		}

		[ApplicationScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("Segoe UI")]
		public string DefaultFontFamily
		{
			get { return (string)this["DefaultFontFamily"]; }
		}

		[ApplicationScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("50000")]
		public int HideTextLayerAtFeatureCount
		{
			get { return (int)this["HideTextLayerAtFeatureCount"]; }
		}

		[ApplicationScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("False")]
		public bool AllowPartialLayerElementsRange
		{
			get { return (bool)this["AllowPartialLayerElementsRange"]; }
		}
	}
}
