using System;

using BriveVik.Maps.Aggregation.Common.Internal;
using BriveVik.Maps.Aggregation.References;

namespace BriveVik.Easymap.Aggregation.Sperrung
{
	/// <summary>
	/// Sperrungszustand einer Zuordnung mit den Erweiterungen der Anwendung:
	/// EMExplicitLocked - vom Anwender auf dieser Ebene gesperrt;
	/// EMDisabledLocked - gesperrt, weil die Zuordnungstabelle nicht geändert werden kann (Bestandsschutz).
	/// Jede der beiden Erweiterungen setzt auch die Sperre <see cref="ReferenceLockStates.Locked"/>.
	/// </summary>
	public class EMReferenceLockStates : ReferenceLockStates
	{
		private const UInt16 FLAGPOS_EX_EM_EXPLICIT_LOCKED = 0x0100;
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
		/// Vom Anwender direkt gesperrt.
		/// </summary>
		public bool EMExplicitLocked
		{
			get
			{
				return GetFlag(FLAGPOS_EX_EM_EXPLICIT_LOCKED);
			}
			set
			{
				SetFlag(FLAGPOS_EX_EM_EXPLICIT_LOCKED, value);
				UpdateLocked();
			}
		}

		/// <summary>
		/// Gesperrt, weil die Zuordnung nicht geändert werden kann.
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
				UpdateLocked();
			}
		}

		private void UpdateLocked()
		{
			if (EMExplicitLocked || EMDisabledLocked)
				Locked = true;
			else
				Locked = false;
		}

		public override string ToString()
		{
			if (Locked && !EMExplicitLocked && !EMDisabledLocked)
			{
				return Sperrung_Resources.IndirektGesperrt;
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
