/*
 * Evaluates unresolvedText as a scripting expression against the given context and stores the
 * result in the entry's ExtendedProperties under propertyName; the ScriptingManager is disposed
 * after each call.
 */
using BriveVik.Data.Common.Scripting;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations.Internal
{
	public static class TransformedDescriptionHelper
	{
		public static void AppendExpandedMacrosAsExtendedProperty(ILegendListEntry entry, IScriptingContextProvider sc, string unresolvedText, string propertyName)
		{
			// Macros aus der SDSC müssen aufgelöst werden
			using (var sm = new ScriptingManager())
			{
				sm.Expression = unresolvedText;
				var resolvedDescription = sm.Eval(sc);

				entry.ExtendedProperties[propertyName] = resolvedDescription;
			}
		}
	}
}
