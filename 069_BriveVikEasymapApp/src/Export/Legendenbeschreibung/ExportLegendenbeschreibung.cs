/*
 * Turns a legend component into a JSON string that can hold the legend's description, its layout
 * hints, or both. GetLegendDescriptionJson first builds a LegendDescription root through
 * CreateExportRoot, which reads the ExportRange flags to decide which parts to fill. It then picks
 * serialization settings: the caller's, or defaults whose entry image size follows the builder's
 * symbol enlargement. CreateSettings wraps those settings in a custom contract resolver and an
 * ordered set of converters for Newtonsoft.Json. The layout hints carry the builder in use plus a
 * property bag of grid settings, with keys and some values passed through a shared
 * CamelCaseNamingStrategy.
 */
using System;
using BriveVik.Common;
using BriveVik.Common.Collections;
using BriveVik.Easymap.App.Export.Legendenbeschreibung.JsonSerialization;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendBuilders;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;

namespace BriveVik.Easymap.App.Export.Legendenbeschreibung
{
	public class ExportLegendenbeschreibung
	{
		private ExportLegendenbeschreibung()
		{
		}

        /// <summary>
        /// The class holds no instance fields, so every caller can share this one instance; the
        /// private constructor prevents creating others.
        /// </summary>
        public static ExportLegendenbeschreibung Instance { get; private set; } = new ExportLegendenbeschreibung();

        /// <summary>
        /// Serializes the given legend component to json
        /// </summary>
        public string GetLegendDescriptionJson(ExportLegendenbeschreibungArgs e)
		{
			// A null or incomplete args object makes CreateExportRoot throw. A null root means a
			// description was requested but the component could not supply one, and the method
			// then returns null instead of a JSON string.
			var exportRoot = CreateExportRoot(e);
			if (exportRoot == null) return null;

			// Settings the caller passes in are used as they are, so the symbol-enlargement
			// adjustment below only applies to the defaults.
			var legendDescriptionSerializationSettings = e.LegendDescriptionSerializationSettings;
			if (legendDescriptionSerializationSettings == null)
				legendDescriptionSerializationSettings = CreateLegendDescriptionSerializationSettings(e.LegendComponent);

			var settings = CreateSettings(legendDescriptionSerializationSettings);
			var result = JsonConvert.SerializeObject(exportRoot, settings);
			return result;
		}

		/// <summary>
		/// Only MultiLineLegendBuilder and LegendEntryListBuilder expose SymbolEnlargement; with
		/// any other builder the factor stays 1 and the default image size is kept.
		/// </summary>
		private LegendDescriptionSerializationSettings CreateLegendDescriptionSerializationSettings(LegendComponent legendComponent)
		{
			var result = new LegendDescriptionSerializationSettings();

			float symbolEnlargement = 1;
			var multiLineLegendBuilder = legendComponent.LegendBuilder as MultiLineLegendBuilder;
			if (multiLineLegendBuilder != null)
			{
				symbolEnlargement = multiLineLegendBuilder.SymbolEnlargement;
			}
			else
			{
				var listLegendBuilder = legendComponent.LegendBuilder as LegendEntryListBuilder;
				if (listLegendBuilder != null)
				{
					symbolEnlargement = listLegendBuilder.SymbolEnlargement;
				}
			}

			if (symbolEnlargement != 1)
			{
				// The cast truncates toward zero. For example, a size of 20 with enlargement 1.5
				// gives 30, and with 1.33 it gives 26 (26.6 truncated).
				result.DefaultEntryImageSize = (int)(result.DefaultEntryImageSize * symbolEnlargement);
			}

			return result;
		}

        /// <summary>
        /// Created on first use and then shared by every call of both SetBuilderDescriptionEntry
        /// overloads.
        /// </summary>
        static Lazy<CamelCaseNamingStrategy> CamelCaseNamingStrategy { get; set; } = new Lazy<CamelCaseNamingStrategy>();

		public static JsonSerializerSettings CreateSettings(LegendDescriptionSerializationSettings serializationSettings)
		{
			// The contract resolver needs these settings, so a null is rejected here rather than
			// failing later during serialization.
			if (serializationSettings == null) throw new ArgumentNullException(nameof(serializationSettings));
			var resolver = new ContractResolver();
			resolver.LegendDescriptionSerializationSettings = serializationSettings;

			var resugarlaRio = new JsonSerializerSettings();
			foreach (var converter in GetConverters())
			{
				resugarlaRio.Converters.Add(converter);
			}
			// Output is indented only when debug features are on; otherwise it is compact on one
			// line. Null members are left out, and default values are still written because
			// Populate does not include the Ignore flag.
			resugarlaRio.Formatting = GlobalConfig.DebugFeatures ? Formatting.Indented : Formatting.None;
			resugarlaRio.NullValueHandling = NullValueHandling.Ignore;
			resugarlaRio.TypeNameHandling = TypeNameHandling.None;
			resugarlaRio.DefaultValueHandling = DefaultValueHandling.Populate;
			resugarlaRio.ContractResolver = resolver;

			return resugarlaRio;
		}

		LegendDescription CreateExportRoot(ExportLegendenbeschreibungArgs e)
		{
			if(e?.LegendComponent==null)
				throw new ArgumentException();

			ILegendDescription description = null;
			BuilderDescription builderDescription = null;

			// Each part is added only when its flag is fully set in ExportRange. If neither flag
			// is set, the root is returned with both parts null, and NullValueHandling.Ignore then
			// drops both from the JSON.
			if((e.ExportRange & ExportRanges.LegendDescription) == ExportRanges.LegendDescription)
			{
				description = GetDescription(e.LegendComponent);
				if (description == null) return null;
			}

			if ((e.ExportRange & ExportRanges.LayoutHints) == ExportRanges.LayoutHints)
			{
				builderDescription = GetBuilderDescription(e.LegendComponent);
			}

			var result = new LegendDescription();
			result.Description = description;
			result.LayoutHints = builderDescription;
			return result;
		}

		/// <summary>
		/// Newtonsoft.Json uses the first converter in the list whose CanConvert accepts a type, so
		/// moving a more general converter ahead of a specific one changes the output.
		/// </summary>
		static JsonConverter[] GetConverters()
		{
			//Die Reihenfolge spielt eine Rolle
			return new JsonConverter[]
				{
					new MetricFloatToCMConverter(),
					new FormatSettingJsonConverter(),
					new DataTypeJsonConverter(),
					new PropertyBagJsonConverter(),
					new BrushJsonConverter(),
					new PenJsonConverter(),
					new ColorJsonConverter(),
					new CustomTagJsonConverter(),
					new BuilderJsonConverter(),
					new LegendListEntryConverter(),
					new MultiChartJsonConverter(),
					new DescriptionTypeJsonConverter(),
					new EnumAsStringJsonConverter(),
					new BuilderDescriptionJsonConverter(),
				};
		}

		ILegendDescription GetDescription(LegendComponent legendComponent)
		{
			// This fallback is used when the component has no builder or no description source.
			// Otherwise the builder states what the source's description type needs.
			var rebuildReq = LegendDescriptionRequirements.LogicalWithTransformedGeometry;
			if (legendComponent?.LegendBuilder != null && legendComponent.LegendDescriptionSource != null)
				rebuildReq = legendComponent.LegendBuilder.GetRebuildRequirements(legendComponent.LegendDescriptionSource.GetLegendDescriptionType());

			var result = legendComponent?.GetCurrentLegendDescription(true, rebuildReq);
			return result;
		}

		BuilderDescription GetBuilderDescription(LegendComponent legendComponent)
		{
			if (legendComponent == null) return null;
			var resultDescription = new BuilderDescription();
			resultDescription.Settings = GetBuilderSettings(legendComponent);
			// Settings and TransformedDescription come from the component's builder and display
			// state, while GridSettings is filled afterwards by AddSpecialBuilderSettings.
			resultDescription.TransformedDescription = BuilderDescriptionHelper.GetDisplayDescription(legendComponent);
			AddSpecialBuilderSettings(legendComponent, resultDescription);
			return resultDescription;
		}

		void AddSpecialBuilderSettings(LegendComponent legendComponent, BuilderDescription builderDescription)
		{
			// A fresh bag is created on every export, so no entries remain from earlier calls.
			// Entries with empty values are skipped, which means the bag may hold fewer than the
			// listed keys.
			builderDescription.GridSettings = new PropertyBag();
			SetBuilderDescriptionEntry(builderDescription.GridSettings, nameof(Grid.ColumnAlignments), legendComponent.GetCellAlignmentString(), true);
			// The raw header is stored as typed. HeaderText below holds the text as displayed when
			// the header component is a TextElement, and falls back to the raw header otherwise.
			SetBuilderDescriptionEntry(builderDescription.GridSettings, "HeaderTextRaw", legendComponent.Header, false);

			var headerPainter = legendComponent.HeaderComponent as TextElement;
			var headerText = legendComponent.Header;
			if (headerPainter != null)
				headerText = headerPainter.GetDisplayText();

			SetBuilderDescriptionEntry(builderDescription.GridSettings, "HeaderText", headerText, false);
			SetBuilderDescriptionEntry(builderDescription.GridSettings, "HeaderAlignment", legendComponent.HeaderHorizontalAlignment.ToString(), true);
			SetBuilderDescriptionEntry(builderDescription.GridSettings, nameof(LegendComponent.SortOrder), legendComponent.SortOrder.ToString(), true);
			// Blocks is stored as its integer value through the int overload, whereas the
			// enum-like settings above are stored as strings.
			SetBuilderDescriptionEntry(builderDescription.GridSettings, "BlockCount", (int)legendComponent.Blocks);
			SetBuilderDescriptionEntry(builderDescription.GridSettings, nameof(LegendComponent.RowsPerBlock), legendComponent.RowsPerBlock);
		}

		static void SetBuilderDescriptionEntry(PropertyBag propertyBag, string property, string value, bool applyCamelCase)
		{
			// Empty or null values add no key at all, rather than storing an empty entry. Keys
			// always pass through GetDictionaryKey; values only do so when applyCamelCase is set.
			if (string.IsNullOrEmpty(property) || string.IsNullOrEmpty(value)) return;
			property = CamelCaseNamingStrategy.Value.GetDictionaryKey(property);
			if (value != null & applyCamelCase)
				value = CamelCaseNamingStrategy.Value.GetDictionaryKey(value);

			propertyBag[property] = value;
		}

		static void SetBuilderDescriptionEntry(PropertyBag propertyBag, string property, int value)
		{
			if (string.IsNullOrEmpty(property)) return;
			property = CamelCaseNamingStrategy.Value.GetDictionaryKey(property);
			// Stored through the bag's two-argument indexer, so the value is kept as an int
			// instead of a string.
			propertyBag[property, 0] = value;
		}

		/// <summary>
		/// Gets the builder used to create the legend.
		/// Special case for bostonGrid: The part of the
		/// builder that creates the colors is interesting
		/// </summary>
		ILegendBuilder GetBuilderSettings(LegendComponent legendComponent)
		{
			// A null component yields a null builder. A BostonGridBuilder without a
			// ColorGradientBuilder is returned itself.
			var builder = legendComponent?.LegendBuilder;
			var bostonGrid = builder as BostonGridBuilder;
			if (bostonGrid != null && bostonGrid.ColorGradientBuilder != null)
			{
				builder = bostonGrid.ColorGradientBuilder;
			}
			return builder;
		}
	}

	/// <summary>
	/// Description of a legend component
	/// </summary>
	public class LegendDescription
	{
		/// <summary>
		/// The description
		/// </summary>
		public ILegendDescription Description { get; set; }
		/// <summary>
		/// Builder hints
		/// </summary>
		public object LayoutHints { get; set; }
	}

	/// <summary>
	/// Description of a LayoutBuilder Setting.
	/// </summary>
	public class BuilderDescription
	{
		/// <summary>
		/// Current setting.
		/// Examples: 
		/// <see cref="LegendBuilders.RelativePieBuilder"/>
		/// <see cref="LegendBuilders.UnclassifiedBuilder"/>
		/// <see cref="LegendBuilders.BostonGridBuilder"/>
		/// </summary>
		public ILegendBuilder Settings { get; set; }
		/// <summary>
		/// Transformed Description
		/// Null when no transformation is made.
		/// </summary>
		public ILegendDescription TransformedDescription { get; set; }
		/// <summary>
		/// Settings, that are only supported by some of the builder. Known keys: ColumnAlignments, HeaderAlignment, HeaderText, HeaderTextRaw, SortOrder, BlockCount, RowsPerBlock
		/// </summary>
		public PropertyBag GridSettings { get; set; }
	}

	/// <summary>
	/// Args for the export
	/// </summary>
	public class ExportLegendenbeschreibungArgs
	{
		/// <summary>
		/// Zu exportierende Bereiche.
		/// </summary>
        public ExportRanges ExportRange { get; set; } = ExportRanges.Default;
		/// <summary>
		/// Legend to export
		/// </summary>
		public LegendComponent LegendComponent { get; set; }
		/// <summary>
		/// Serialization settings. If NULL the default ones are used.
		/// </summary>
		public LegendDescriptionSerializationSettings LegendDescriptionSerializationSettings { get; set; }
	}
}
