using BriveVik.Easymap.Aggregation.Sperrung;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Aggregation.UI.TypeEditors;

namespace BriveVik.Easymap.Aggregation.UI.TypeEditors
{
	/// <summary>
	/// Editor für Zuordnungssperrungen in der Anwendung: eine hier gesetzte Sperre ist eine Anwendersperre
	/// (<see cref="EMReferenceLockStates.EMExplicitLocked"/>); der Bestandsschutz bleibt unverändert.
	/// </summary>
	public class EMReferenceLockStatesEditor : ReferenceLockStatesEditor
	{
		protected override ReferenceLockStates GetInitialEditValue(ReferenceLockStates value)
		{
			return value == null ? null : value.ToEMLockStates();
		}

		protected override ReferenceLockStates GetOutputEditValue(ReferenceLockStates value)
		{
			if (value == null)
				return null;
			var em = value.ToEMLockStates();
			// Der Bestandsschutz bleibt gesperrt, was immer gewählt wurde.
			em.EMExplicitLocked = value.Locked;
			return em;
		}
	}
}
