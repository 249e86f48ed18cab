using System;

using BriveVik.Maps.Aggregation.Common.Internal;
using BriveVik.Maps.Aggregation.References;

namespace BriveVik.Easymap.Aggregation.Sperrung
{
	/// <summary>
	/// Sperrungszustand einer Zuordnung mit der Erweiterung der Anwendung:
	/// EMDisabledLocked - gesperrt, weil die Zuordnungstabelle nicht geändert werden kann (Bestandsschutz);
	/// EMExplicitLocked - jede andere Sperre (vom Anwender gesetzt).
	/// </summary>
	public class EMReferenceLockStates : ReferenceLockStates
	{
		private const UInt16 FLAGPOS_EX_EM_DISABLED_LOCKED = 0x0200;

		public EMReferenceLockStates() : base()
		{
		}

		/// <summary>
		/// Übernimmt alle Flaggen von <paramref name="rls"/>; null gibt "nicht gesperrt".
		/// </summary>
		public EMReferenceLockStates(ReferenceLockStates rls) : base()
		{
			base.FromUshort(rls == null ? (UInt16)0 : ((UshortConvertible)rls).ToUshort());
		}

		/// <summary>
		/// Vom Anwender gesperrt (gesperrt, aber nicht wegen des Bestandsschutzes).
		/// </summary>
		public bool EMExplicitLocked
		{
			get
			{
				return Locked && !EMDisabledLocked;
			}
			set
			{
				Locked = value || EMDisabledLocked;
			}
		}

		/// <summary>
		/// Gesperrt, weil die Zuordnung nicht geändert werden kann (Bestandsschutz); setzt auch die Sperre.
		/// </summary>
		public bool EMDisabledLocked
		{
			get
			{
				return GetFlag(FLAGPOS_EX_EM_DISABLED_LOCKED);
			}
			set
			{
				SetFlag(FLAGPOS_EX_EM_DISABLED_LOCKED, value);
				if (value)
					Locked = true;
			}
		}

		public override string ToString()
		{
			if (EMDisabledLocked)
			{
				return Sperrung_Resources.Bestandsschutz;
			}
			return base.ToString();
		}
	}

	/// <summary>
	/// Erweitert <see cref="ReferenceLockStates"/> um die Sicht der Anwendung.
	/// </summary>
	public static class EMReferenceLockStatesExtensionMethods
	{
		public static EMReferenceLockStates ToEMLockStates(this ReferenceLockStates rls)
		{
			return new EMReferenceLockStates(rls);
		}
	}
}
