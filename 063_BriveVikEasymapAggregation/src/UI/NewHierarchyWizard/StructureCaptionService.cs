/*
 * Reads and writes the default layer name for each hierarchy level in the registry section
 * "DistrictManager", under a key built from "Ebene", "Plural" or "Singular" and the level number.
 * When nothing is stored yet, the fallback comes from the point-structure resources, from a
 * DistrictNaming suggestion, or from a generic element name.
 */
using System;
using System.Diagnostics;

using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Naming;
using BriveVik.Maps.Providers;
using BriveVik.Common.Registry;

namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard
{
	/// <summary>
	/// Service class for default-layer names
	/// </summary>
	public static class StructureCaptionService
	{
		/// <summary>
		/// This is a reserved level index. GetDefEntityName maps it to the point-structure names
		/// instead of district suggestions.
		/// </summary>
		public const int Punktstruktur = 100000;

		private static string[] defSingularNames = StructureCaptionService_Resources.DefaultNamesSingular.Split(';');
		private static string[] defPluralNames = StructureCaptionService_Resources.DefaultNamesPlural.Split(';');

		static string GetDefEntityName(EntityNameArgs args, int n)
		{
			if (n == Punktstruktur)
				return (args == EntityNameArgs.Plural ? Factories.PointStructures.Factories_PointStructures_Resources.DefPointPlural : Factories.PointStructures.Factories_PointStructures_Resources.DefPointSingular);

			DistrictNaming dn = new DistrictNaming();

			// For a level within the suggestion range, the naming suggestion is returned whichever
			// form args asks for.
			if (n <= dn.MaxPluralSuggestionIndex)
				return dn.GetPluralSuggestion(n);

			return (args == EntityNameArgs.Plural ? StructureCaptionService_Resources.Elemente : StructureCaptionService_Resources.Element);
		}

		private static string GetArgsStub(EntityNameArgs args)
		{
			return (args == EntityNameArgs.Plural ? "Plural" : "Singular");
		}
		
		public static string GetEntityName(EntityNameArgs args, int n)
		{
			Debug.Assert(n >= 0);

			// Example: Plural with level 2 reads the key "EbenePlural2". The default is computed
			// on every call, even when a stored value exists.
			return Registry.Default.ReadValue("DistrictManager", "Ebene" + GetArgsStub(args) + Convert.ToString(n),
					GetDefEntityName(args, n));
		}
	
		public static void SetEntityName(EntityNameArgs args, int n, string s)
		{
			Debug.Assert(n >= 0);

			Registry.Default.WriteValue("DistrictManager", "Ebene" + GetArgsStub(args) + Convert.ToString(n), s);
		}

	}
}
