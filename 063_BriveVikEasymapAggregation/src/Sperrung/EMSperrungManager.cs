using System;
using System.Linq;

using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.AggregationStructureEvents;

namespace BriveVik.Easymap.Aggregation.Sperrung
{
	/// <summary>
	/// Leitet Distriktsperrungen nach oben weiter: Enthält ein Distrikt einen gesperrten Distrikt der Ebene darunter,
	/// ist er selbst indirekt gesperrt (<see cref="EMDistrictLockStates.EMPreventAll"/> ohne
	/// <see cref="EMDistrictLockStates.EMExplicitPreventAll"/>). Entfällt die Sperrung darunter, wird die indirekte
	/// Sperrung wieder aufgehoben; direkte Sperrungen bleiben unberührt.
	/// Die Weiterleitung läuft bei Änderungen der Sperrungen darunter bzw. der Zuordnungen automatisch, außer sie ist
	/// mit <see cref="BeginDisable"/> angehalten (z. B. während eines Undos).
	/// </summary>
	public class EMSperrungManager : IDisposable
	{
		private AggregationStructure m_struktur;
		private IDistrictDataProvider m_baseStore;
		private int m_disableCount;
		private bool m_pending;
		private bool m_inSynchronize;

		public EMDocument Document { get; set; }

		public AggregationStructure Struktur
		{
			get { return m_struktur; }
			set
			{
				if (ReferenceEquals(m_struktur, value))
					return;
				Detach();
				m_struktur = value;
				Attach();
			}
		}

		private void Attach()
		{
			if (m_struktur == null)
				return;
			m_struktur.AfterAggregatesChanged += Struktur_AfterAggregatesChanged;
			var baseAst = m_struktur.BaseLayer as AggregationStructure;
			m_baseStore = baseAst == null ? null : baseAst.DistrictPropertyStore;
			if (m_baseStore != null)
			{
				m_baseStore.MetadataChanged += BaseStore_MetadataChanged;
				m_baseStore.DistrictDeleted += BaseStore_DistrictDeleted;
			}
		}

		private void Detach()
		{
			if (m_struktur != null)
				m_struktur.AfterAggregatesChanged -= Struktur_AfterAggregatesChanged;
			if (m_baseStore != null)
			{
				m_baseStore.MetadataChanged -= BaseStore_MetadataChanged;
				m_baseStore.DistrictDeleted -= BaseStore_DistrictDeleted;
			}
			m_baseStore = null;
		}

		private void Struktur_AfterAggregatesChanged(object sender, AggregatesChangedEventArgs e)
		{
			RequestSynchronize();
		}

		private void BaseStore_MetadataChanged(object sender, MetadataChangedEventArgs e)
		{
			RequestSynchronize();
		}

		private void BaseStore_DistrictDeleted(object sender, DistrictDeletionEventArgs e)
		{
			RequestSynchronize();
		}

		private void RequestSynchronize()
		{
			if (m_disableCount > 0)
			{
				m_pending = true;
				return;
			}
			Synchronize();
		}

		/// <summary>
		/// Hält die automatische Weiterleitung an; Aufrufe können geschachtelt werden.
		/// </summary>
		public void BeginDisable()
		{
			m_disableCount++;
		}

		/// <summary>
		/// Beendet ein <see cref="BeginDisable"/>. Ist dabei eine Änderung liegen geblieben, wird nach dem letzten
		/// Aufruf synchronisiert.
		/// </summary>
		public void EndDisable()
		{
			if (m_disableCount > 0)
				m_disableCount--;
			if (m_disableCount == 0 && m_pending)
			{
				m_pending = false;
				Synchronize();
			}
		}

		/// <summary>
		/// Gleicht die indirekten Sperrungen aller Distrikte der Struktur mit den Sperrungen der Ebene darunter ab.
		/// </summary>
		public void Synchronize()
		{
			if (m_inSynchronize || m_struktur == null || m_struktur.DistrictPropertyStore == null)
				return;
			var baseAst = m_struktur.BaseLayer as AggregationStructure;
			if (baseAst == null || baseAst.DistrictPropertyStore == null)
				return;

			m_inSynchronize = true;
			try
			{
				var store = m_struktur.DistrictPropertyStore;
				var baseStore = baseAst.DistrictPropertyStore;
				foreach (object key in store.StoredKeys.Cast<object>().ToList())
				{
					if (key == null || key is DBNull)
						continue;
					IDistrictData dd = store.GetDistrictData(key);
					if (dd == null)
						continue;
					EMDistrictLockStates em = dd.LockState.ToEMLockStates();
					// Direkte Sperrungen setzt und hebt nur der Anwender auf.
					if (em.EMExplicitPreventAll)
						continue;

					bool lockedBelow = AggregationStructure.GetBaseAreaKeysIn(m_struktur, key).Any(baseKey =>
					{
						if (baseKey == null || baseKey is DBNull)
							return false;
						IDistrictData bdd = baseStore.GetDistrictData(baseKey);
						return bdd != null && bdd.LockState != null && bdd.LockState.PreventDelete;
					});

					if (lockedBelow && !em.PreventDelete)
					{
						em.EMPreventAll = true;
						dd.LockState = em;
					}
					else if (!lockedBelow && em.PreventDelete)
					{
						em.EMPreventAll = false;
						dd.LockState = em;
					}
				}
			}
			finally
			{
				m_inSynchronize = false;
			}
		}

		public void Dispose()
		{
			Detach();
			m_struktur = null;
			Document = null;
		}
	}
}
