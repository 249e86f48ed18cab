/*
 * Exposes a classification description's count and sum statistics to scripts under German and
 * English property names.
 */
#nullable enable
using System.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common.Scripting;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Scripting
{
	[DefaultResourceClass(typeof(Scripting_Resources))]
	public class BaseKlassifizierungDescriptionContext : EmptyScriptingContext
	{
		/// <summary>
		/// Runs once before first use, registering the type with the property-spec description
		/// provider.
		/// </summary>
		static BaseKlassifizierungDescriptionContext()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(BaseKlassifizierungDescriptionContext));
		}
		public BaseKlassifizierungDescriptionContext(BaseClassificationDescription description)
		{
			Description = description;
		}
		public BaseClassificationDescription Description { get; private set; }

		[CategoryThis]
		[LTPropertyRes("P_ClassificationCount", "P_ClassificationCount_Description")]
		[Syntax("Anzahl"), SyntaxEn("Count")]
		public uint? Count => Description?.Statistics?.Count is int n? (uint)n : null;
		public uint? Anzahl => Count;

		[CategoryThis]
		[LTPropertyRes("P_ClassificationSum", "P_ClassificationSum_Description")]
		[Syntax("Summe"), SyntaxEn("Sum")]
		public double? Sum => Description?.Statistics?.Sum is double n? n : null;
		public double? Summe => Sum;
	}
}
