using BriveVik.Data.Common.Scripting;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Scripting
{
#pragma warning disable 1591
	/// <summary>
	/// Instances can deliver different contexts for macro expansion based on the <see cref="IWerteklasseEntry"/>.<see cref="IWerteklasseEntry.Value"/> and/or <see cref="IWerteklasseEntry.Description"/>.
	/// </summary>
	public interface IWerteklasseEntryContextProvider
	{
		/// <summary>
		/// Returns the scripting context used to expand macros for one legend entry.
		/// </summary>
		IScriptingContextProvider GetWerteklasseEntryContextProvider(ILegendDescription description, ILegendListEntry entry);

	}
}
