/*
 * Keeps a data-source reference table consistent with the base layer and the aggregation structure
 * it maps onto. Assigning Struktur subscribes to its PropertyChanged, and that handler re-points
 * DataSourceReferenz and BaseStructure, each of which re-subscribes to its own change events.
 * Every handler ORs a flag into m_occurredEvents and, when its virtual RunAt hook agrees, queues
 * Run on the Deferrer. Run brackets its work with OnBeforeRun/OnAfterRun and the m_nRunning
 * counter. It then either hands the job to a self-controlling data source or removes invalid and
 * duplicate rows, aligns key spelling and adds empty rows for uncovered base elements.
 * SuspendIntegrityChecks shares that counter, so while it is above zero Run does nothing.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using BriveVik.Common;
using BriveVik.Common.Comparison;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References.Integrity;
using BriveVik.Data.Common;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Aggregation.Physical.AggregationStructureEvents;

namespace BriveVik.Maps.Aggregation.References
{
	///<summary>
	///Setzt aus einer Referenz auf einem Datasource, die sich auf eine Struktur
	///einer Karte bezieht, diese Beziehung um. Der Schlüssel der Abhängigkeit ist
	///hier die Karte, diese Klasse setzt einen Schlüssel der Karte in eine Referenz,
	///die auf die Datentabelle zeigt.
	///</summary>
	public class DataSourceReferenceIntegrity : IDisposable, IProgressReporter
	{
		/// <summary>
		/// Flags recorded by the event handlers; Run resets them to None once it starts, so they
		/// describe only what happened since the last run.
		/// </summary>
		[Flags]
		protected enum OccurredEventsEnum
		{
			None = 0x0,
			Initialized = 0x1,
			ReferenceReset = 0x2,
			ReferenceChanged = 0x4,
			BaseLayerReplaced = 0x100,
			BaseLayerChange = 0x200,
			ReadyStateChanged = 0x1000,
		}

		protected OccurredEventsEnum m_occurredEvents = OccurredEventsEnum.None;

		/// <summary>
		/// Static, so it applies to every instance: when true, change events arriving while
		/// m_nRunning &gt; 0 are dropped rather than queuing another run, which also swallows
		/// events raised by a run's own edits.
		/// </summary>
		public static bool NoEnqueueIfSuspended = true;

		protected AggregationStructure m_ast = null;

		private DataSourceReference m_dsr = null;
		private IGeographicStructure m_baseStructure = null;


		public DataSourceReferenceIntegrity()
		{
			this.Init();
		}

		/// <summary>
		/// Init runs before Struktur is assigned, because the Struktur setter immediately wires the
		/// reference and the base layer.
		/// </summary>
		public DataSourceReferenceIntegrity(AggregationStructure struktur)
		{
			this.Init();
			Struktur = struktur;
		}

		private void Init()
		{
			ProgressChanged = new BriveVik.Common.EventsHandling.WeakEvent<ProgressEventHandler>();
		}

		/// <summary>
		/// When true, only PartiallyVisible base elements count: references from invisible ones are
		/// removed, and invisible elements get no empty row when gaps are filled.
		/// </summary>
		public bool BausteinSichtbarkeitBeachten { get; set; }

		public AggregationStructure Struktur
		{
			get { return m_ast; }
			// The old structure is unhooked, and both dependent properties are set to null so
			// their setters unsubscribe, before the new structure's reference and base layer are
			// wired; reassigning the same structure re-wires everything.
			set
			{
				if (m_ast != null)
				{
					m_ast.PropertyChanged -= new PropertyChangedEventHandler(m_ast_PropertyChanged);
					DataSourceReferenz = null;
					BaseStructure = null;
				}
				m_ast = value;
				if (m_ast != null)
				{
					m_ast.PropertyChanged += new PropertyChangedEventHandler(m_ast_PropertyChanged);
					DataSourceReferenz = m_ast.Reference as DataSourceReference;
					BaseStructure = m_ast.BaseLayer;
				}
			}
		}

		/// <summary>
		/// Used by VollstaendigkeitHerstellen to skip DBNull base keys when the structure is of the
		/// Locations type.
		/// </summary>
		public bool Locations
		{
			get
			{
				return Struktur != null && Struktur.StructureType == AggregationStructure.AggregationStructureTypes.Locations;
			}
		}

		/// <summary>
		/// Keeps the subscriptions following the structure's current Reference and BaseLayer; any
		/// other property name is ignored.
		/// </summary>
		private void m_ast_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Reference")
			{
				DataSourceReferenz = m_ast.Reference as DataSourceReference;
			}
			else
			{
				if (e.PropertyName == "BaseLayer")
				{
					BaseStructure = m_ast.BaseLayer;
				}
			}
		}


		protected DataSourceReference DataSourceReferenz
		{
			get
			{
				return m_dsr;
			}
			// Any assignment, including null, marks Initialized; a run is queued only if the new
			// reference is already Ready and RunAtInitialization allows it.
			set
			{
				if (m_dsr != null)
				{
					m_dsr.ReferenceAdded -= new EventHandler<ChangeReferenceEventArgs>(m_dsr_Changed);
					m_dsr.ReferenceDeleted -= new EventHandler<ChangeReferenceEventArgs>(m_dsr_Changed);
					m_dsr.AfterSetReference -= new EventHandler<ChangeReferenceEventArgs>(m_dsr_Changed);
					m_dsr.ReferenceReset -= new EventHandler(m_dsr_Reset);
					m_dsr.ReadyStateChanged -= new EventHandler(m_dsr_ReadyStateChanged);
				}

				m_dsr = value;

				if (m_dsr != null)
				{
					m_dsr.ReferenceAdded += new EventHandler<ChangeReferenceEventArgs>(m_dsr_Changed);
					m_dsr.ReferenceDeleted += new EventHandler<ChangeReferenceEventArgs>(m_dsr_Changed);
					m_dsr.AfterSetReference += new EventHandler<ChangeReferenceEventArgs>(m_dsr_Changed);
					m_dsr.ReferenceReset += new EventHandler(m_dsr_Reset);
					m_dsr.ReadyStateChanged += new EventHandler(m_dsr_ReadyStateChanged);
				}

				m_occurredEvents |= OccurredEventsEnum.Initialized;

				// Run immediately if the structure already is ready.
				if (m_dsr != null && m_dsr.Ready && RunAtInitialization())
				{
					RunDeferred();
				}
			}
		}

		/// <summary>
		/// Covers a reference that was not yet Ready when it was assigned, so the initial run can
		/// still happen once it becomes ready.
		/// </summary>
		void m_dsr_ReadyStateChanged(object sender, EventArgs e)
		{
			m_occurredEvents |= OccurredEventsEnum.ReadyStateChanged;

			if (m_dsr != null && m_dsr.Ready && RunAtInitialization())
			{
				RunDeferred();
			}
		}

		/// <summary>
		/// Defaults to false, so in the base class neither a new reference, a readiness change nor
		/// a new base layer queues a run.
		/// </summary>
		protected virtual bool RunAtInitialization()
		{
			return false;
		}

		protected IGeographicStructure BaseStructure
		{
			get { return m_baseStructure; }
			// Unlike the reference setter, this queues a run without checking Ready; during
			// Dispose, RunDeferred returns early because _Disposing is already set.
			set
			{
				IPhysicalMapBound pmb = m_baseStructure as IPhysicalMapBound;
				if (pmb != null)
				{
					pmb.PhysicalMapChanged -= new EventHandler(pmb_PhysicalMapChanged);
				}

				m_baseStructure = value;

				pmb = m_baseStructure as IPhysicalMapBound;
				if (pmb != null)
				{
					pmb.PhysicalMapChanged += new EventHandler(pmb_PhysicalMapChanged);
				}

				m_occurredEvents |= OccurredEventsEnum.BaseLayerReplaced;

				if (RunAtInitialization())
				{
					RunDeferred();
				}
			}
		}

		/// <summary>
		/// Defaults to true, so a physical map change of the base layer is the one trigger that
		/// queues a run in the base class.
		/// </summary>
		protected virtual bool RunAtBaseLayerChange()
		{
			return true;
		}
		/// <summary>
		/// Notifications sent while the sender is in batch mode are skipped entirely, without
		/// setting a flag.
		/// </summary>
		private void pmb_PhysicalMapChanged(object sender, EventArgs e)
		{
			AggregatesChangedEventArgs acea = e as AggregatesChangedEventArgs;
			if (acea != null && acea.SenderState == AggregatesChangedEventArgs.SenderStates.InBatchMode)
			{
				return;
			}

			if (NoEnqueueIfSuspended)
			{
				if (m_nRunning > 0)
				{
					return;
				}
			}

			m_occurredEvents |= OccurredEventsEnum.BaseLayerChange;
			
			if (RunAtBaseLayerChange())
			{
				RunDeferred();
			}
		}

		protected virtual bool RunAtReferenceReset()
		{
			return false;
		}
		/// <summary>
		/// The flag is set only after the suspension check, the hook and the sender's Ready state
		/// all pass; otherwise the reset leaves no trace.
		/// </summary>
		private void m_dsr_Reset(object sender, EventArgs e)
		{
			if (NoEnqueueIfSuspended)
			{
				if (m_nRunning > 0)
				{
					return;
				}
			}

			if (!RunAtReferenceReset())
			{
				return;
			}

			DataSourceReference dsr = sender as DataSourceReference;
			if (dsr == null || !dsr.Ready)
			{
				return;
			}

			m_occurredEvents |= OccurredEventsEnum.ReferenceReset;
			RunDeferred();
		}

		protected virtual bool RunAtReferenceChange()
		{
			return false;
		}
		/// <summary>
		/// Pretest notifications are ignored before any flag is recorded.
		/// </summary>
		private void m_dsr_Changed(object sender, ChangeReferenceEventArgs e)
		{
			if (e.IsForPretestOnly)
			{
				return;
			}

			if (NoEnqueueIfSuspended)
			{
				if (m_nRunning > 0)
				{
					return;
				}
			}

			m_occurredEvents |= OccurredEventsEnum.ReferenceChanged;
			
			if (RunAtReferenceChange())
			{
				RunDeferred();
			}
		}

		/// <summary>
		/// Opens an init bracket and suspends auto synchronisation; OnAfterRun undoes both in
		/// reverse order from Run's finally block, so it executes even when a step throws.
		/// </summary>
		protected virtual void OnBeforeRun()
		{
			Struktur.BeginInit();
			Struktur.SuspendAutoReferenceSynchronisation();
		}

		protected virtual void OnAfterRun()
		{
			Struktur.ResumeAutoReferenceSynchronisation(true);
			Struktur.EndInit();
		}


		/// <summary>
		/// Calls nest: two suspends need two resumes before Run works again.
		/// </summary>
		public void SuspendIntegrityChecks()
		{
			m_nRunning++;
		}

		public void ResumeIntegrityChecks()
		{
			m_nRunning--;
		}

		protected virtual void OnRun() { }

		/// <summary>
		/// A data source that controls its own integrity is always allowed to run; otherwise the
		/// structure decides.
		/// </summary>
		protected virtual bool CanModifyReference
		{
			get
			{
				
				IReferenceIntegrityControllingDataSource ric = DataSourceReferenz == null ? null: DataSourceReferenz.DataSource as IReferenceIntegrityControllingDataSource;
				if (ric != null)
				{
					return true;
				}

				return Struktur.CanModifyReference;			
			}
		}

		/// <summary>
		/// After Dispose nothing more is queued.
		/// </summary>
		public void RunDeferred()
		{
			if (_Disposing)
			{
				return;
			}
			InternalRunDeferred();
		}
		protected virtual void InternalRunDeferred()
		{
			Deferrer.EnqueueDeferredAction(Run, Deferrer.Priority.Normal);
		}

		/// <summary>
		/// Shared by Run and the suspend/resume calls; any value above zero blocks Run and, with
		/// NoEnqueueIfSuspended, the event handlers.
		/// </summary>
		int m_nRunning = 0;
		private bool _Disposing;
		/// <summary>
		/// Created by each Run; before the first run RaiseProgressAction does nothing.
		/// </summary>
		private ProgressEventArgs _pea;

		/// <summary>
		/// Guards apply in order: suspended or already running, reference not modifiable, structure
		/// in batch mode; any of them returns before OnBeforeRun.
		/// </summary>
		public void Run()
		{
			if (m_nRunning > 0)
			{
				return;
			}

			if (!CanModifyReference)
			{
				return;
			}

			if (Struktur.InBatchMode)
			{
				return;
			}

			OnBeforeRun();

			m_occurredEvents = OccurredEventsEnum.None;

			// Raised only after the guards, so events fired by the steps below see the run in
			// progress.
			m_nRunning++;

			_pea = new ProgressEventArgs(this, string.Format("{0} {1}->{2}", 
				References_Integrity_Resources.PruefungDerZuordnung,
				Struktur, BaseStructure));
			_pea.CancelSupported = false;

			try
			{
				RaiseProgressAction(_pea.Text);
				IReferenceIntegrityControllingDataSource ric = DataSourceReferenz == null ? null: DataSourceReferenz.DataSource as IReferenceIntegrityControllingDataSource;
				if (ric != null)
				{
					ric.RunIntegrity(this);
				}
				else
				{
					// Pending deletions are committed first; completeness comes last, so base keys
					// left without rows by the removals get an empty row.
					if (DataSourceReferenz != null)
					{
						DataSourceReferenz.PerformDeletion();
					}

					UngueltigeEntfernen();
					DuplikateEntfernen();
					SchreibweiseAngleichen();
					VollstaendigkeitHerstellen();
				}

				OnRun();
				// A null action marks the progress as finished.
				RaiseProgressAction(null);
			}
			finally
			{
				m_nRunning--;
				OnAfterRun();
			}
		}

		/// <summary>
		/// Casts the data source to DataSourceBase, so a reference over any other data source type
		/// throws here; it brackets every step.
		/// </summary>
		private void AssertDataSourceOk()
		{
			if (DataSourceReferenz == null)
			{
				return;
			}
			((DataSourceBase)DataSourceReferenz.DataSource).AssertAddNewIndexIsNeg();
		}

		/// <summary>
		/// A row is invalid when its from key is in InvalidFromKeys or its to key is in
		/// InvalidToKeys; both sets use LTGeneralKeyComparer for matching.
		/// </summary>
		class _UngueltigeEntfernenFilter
		{
			// from/To = BaseLayerKeys/DataSourceKeys
			public bool IsInvalidReference(object from, object to)
			{
				if (InvalidFromKeys.Contains(from))
				{
					return true;
				}

				if (InvalidToKeys.Contains(to))
				{
					return true;
				}
				return false;
			}
			public HashSet<object> InvalidFromKeys = new HashSet<object>(LTGeneralKeyComparer.Instance);
			public HashSet<object> InvalidToKeys = new HashSet<object>(LTGeneralKeyComparer.Instance);
		}

		/// <summary>
		/// Adds a DBNull target for each considered base element that has no reference rows or only
		/// a single DBNull one. Example: key A with no rows is added; key B whose only target is
		/// DBNull is added again; a DBNull key with no rows is added unless Locations; a DBNull key
		/// whose only target is DBNull is skipped.
		/// </summary>
		private void VollstaendigkeitHerstellen()
		{
			if (DataSourceReferenz == null || BaseStructure == null)
			{
				return;
			}

			IWritableReference iref = DataSourceReferenz as IWritableReference;
			if (iref == null)
			{
				return;
			}

			RaiseProgressAction(References_Integrity_Resources.ProgressDataSourceReferenceIntegrityVollstaendigkeitHerstellen);
			AssertDataSourceOk();

			this.Struktur.BeginInit();
			try
			{
				List<object> contributingBaseKeys = new List<object>();
				
				Boolean _b = DataSourceReferenz.TreatMissingReferenceAsDBNull;
				// Switched off for the scan and restored in the finally block even when the scan
				// throws.
				DataSourceReferenz.TreatMissingReferenceAsDBNull = false;
				try
				{
					foreach (ILayerElement baseElement in BaseStructure.Elements)
					{
						if (!BausteinSichtbarkeitBeachten || baseElement.PartiallyVisible)
						{
							System.Collections.IEnumerable refs = DataSourceReferenz.BelongsTo(baseElement.Key);

							bool _noRef = refs != null && refs.Cast<object>().Count() == 1 && refs.Cast<object>().First() is DBNull;
							if (refs == null || (refs.Cast<object>().Count() <= 0) || _noRef)
							{
								if (!(baseElement.Key is DBNull) || refs == null || (refs.Cast<object>().Count() <= 0))
								{
									if (!(baseElement.Key is DBNull) || !Locations)
									{
										contributingBaseKeys.Add(baseElement.Key);
									}
								}
							}						
						}
					}
				}
				finally
				{
					DataSourceReferenz.TreatMissingReferenceAsDBNull = _b;
				}

				// Only lists of more than 20 keys are sorted; shorter lists keep the base layer's
				// element order.
				if (contributingBaseKeys.Count > 20)
				{
					contributingBaseKeys.Sort(new WirbelComparer<object>());
				}

				if (contributingBaseKeys.Count > 0)
				{
					AggregationTrace.TraceInformation(
						References_Integrity_Resources
						.DataSourceReferenceIntegrityVollstaendigkeitHerstellen,
							contributingBaseKeys.Count,
							BaseStructure.GetEntityName(EntityNameArgs.Name),
							this.Struktur.GetEntityName(EntityNameArgs.Name));
				}

				// One SetReference per key with a DBNull target, followed by one log message per
				// key.
				foreach (object k in contributingBaseKeys)
				{
					// Hier wird unter Umständen auch der an Stelle der eventuell vorhandenen Zuordnung [null|k] hinzugefügt.
					iref.SetReference(k, new object[] { DBNull.Value }, ReferenceUpdateMode.AlwaysAddReference);
										
					RaiseLogMessage(References_Integrity_Resources.VervollstaendigenDerZuordnungen, 
						string.Format(References_Integrity_Resources.LeereZuordnungZu01Eingefuegt, 
						BaseStructure.GetEntityName(EntityNameArgs.Synonym),
						k.ToString()));
				}
			}
			finally
			{
				this.Struktur.EndInit();
			}
			AssertDataSourceOk();
		}

		/// <summary>
		/// For a logical layer that is not an AggregationStructure, it returns the element's key as
		/// a string, or the given key if the element or its key is missing. For an
		/// AggregationStructure it returns DBStoredKey from data-source-based district data,
		/// otherwise the given key unchanged.
		/// </summary>
		private static object GetDBStoredKey(IGeographicStructure gs, object key)
		{
			AggregationStructure ass = gs as AggregationStructure;
			if (ass == null && gs is ILogicalLayer)
			{
				var layerElement = gs.Elements[key];
				return layerElement?.Key?.ToString() ?? key;
			}
			if (ass == null || ass.DistrictPropertyStore == null)
			{
				return key;
			}

			AggregateData.DataSourceBasedDistrictData dsbdd = ass
				.DistrictPropertyStore
				.GetDistrictData(key) as AggregateData.DataSourceBasedDistrictData;
			if (dsbdd != null)
			{
				return dsbdd.DBStoredKey;
			}
			return key;
		}

		protected virtual bool AllowSchreibweiseAngleichen()
		{
			return true;
		}
		/// <summary>
		/// Rewrites both key columns of every row to the stored form, but only when the value
		/// differs and its runtime type equals the column type, so a string replacement for an int
		/// column is skipped.
		/// </summary>
		private void SchreibweiseAngleichen()
		{
			if (!AllowSchreibweiseAngleichen())
			{
				return;
			}

			// Wird beim Aggregateditor verwendet.
			// Wenn der Anwender de=DE eingibt, aber in der karte de steht (GEM_CODE=de)
			// so wird de=DE in de=de geändert
			if (DataSourceReferenz == null || BaseStructure == null)
			{
				return;
			}

			IWritableReference iref = DataSourceReferenz as IWritableReference;
			if (iref == null || !iref.CanModifyReference)
			{
				return;
			}

			RaiseProgressAction(References_Integrity_Resources.SchreibweiseAngleichen);
			AssertDataSourceOk();

			try
			{
				foreach (object row in ((DataSourceBase)m_dsr.DataSource).Rows)
				{
					object toVal = m_dsr.ToColumnDescriptor.GetValue(row);
					object dbStoredToKey = GetDBStoredKey(this.Struktur, toVal);
					if (!Object.Equals(dbStoredToKey, toVal)
						&& dbStoredToKey.GetType() == DataSourceReferenz.ToColumnDescriptor.PropertyType)
					{
						DataSourceReferenz.ToColumnDescriptor.SetValue(row, dbStoredToKey);
					}

					object fromVal = m_dsr.FromColumnDescriptor.GetValue(row);
					// Struktur.BaseLayer equals BaseStructure here, because the PropertyChanged
					// handler keeps the two in step.
					object dbStoredFromKey = GetDBStoredKey(this.Struktur.BaseLayer, fromVal);
					// Type-Check
					if (!Object.Equals(dbStoredFromKey, fromVal)
						&& dbStoredFromKey.GetType() == DataSourceReferenz.FromColumnDescriptor.PropertyType)
					{
						DataSourceReferenz.FromColumnDescriptor.SetValue(row, dbStoredFromKey);
					}
				}
			}
			catch (Exception err)
			{
				TraceHelper.TraceAndReportError(err, true, true);
			}
			AssertDataSourceOk();
		}

		private void DuplikateEntfernen()
		{
			// Entfernung doppelter Zuordnungen 
			if (DataSourceReferenz == null)
			{
				return;
			}

			RaiseProgressAction(References_Integrity_Resources.EntfernungDoppelterZuordnungen);
			AssertDataSourceOk();
			// Assertions run after each of the two operations.
			DataSourceReferenz.RemoveDuplicates();
			AssertDataSourceOk();

			DataSourceReferenz.PerformDeletion();
			AssertDataSourceOk();
		}
		/// <summary>
		/// A from key is invalid if the base layer has no element for it, or, with
		/// BausteinSichtbarkeitBeachten set, if its element is not PartiallyVisible. The keys are a
		/// distinct snapshot taken before any removal.
		/// </summary>
		private void UngueltigeEntfernen()
		{
			if (DataSourceReferenz == null || BaseStructure == null)
			{
				return;
			}

			IWritableReference iref = DataSourceReferenz as IWritableReference;
			if (iref == null)
			{
				return;
			}
			RaiseProgressAction(References_Integrity_Resources.EntfernungUngueltigerZuordnungen);

			AssertDataSourceOk();

			List<object> _sourceKeys = new List<object>(DataSourceReferenz.SourceKeys.Cast<object>().Distinct());
			this.Struktur.BeginInit();
			
			try
			{
				// Entfernung ungültiger bzw. nicht verwendeter Zuordnungen
				var filter = new _UngueltigeEntfernenFilter();

				foreach (object key in _sourceKeys)
				{
					ILayerElement ile = BaseStructure.Elements[key];
					if (BausteinSichtbarkeitBeachten || ile == null)
					{
						if (!BausteinSichtbarkeitBeachten || ile == null || !ile.PartiallyVisible)
						{
							filter.InvalidFromKeys.Add(key);
						}
					}
				}
				
				List<object> _toKeys = new List<object>();
				// To keys are checked only without auto synchronisation; otherwise _toKeys stays
				// empty and no row is removed for its target.
				if (!Struktur.AutoSynchronizeReference)
				{
					_toKeys = new List<object>(((DataSourceBase)DataSourceReferenz.DataSource).Columns[DataSourceReferenz.ToColumnName].Cast<object>().Distinct());
				}
				foreach (object key in _toKeys)
				{
					ILayerElement ile = this.Struktur.Elements[key];
					if (ile == null)
					{
						filter.InvalidToKeys.Add(key);
					}
				}
				
				if (filter.InvalidFromKeys.Count > 0 || filter.InvalidToKeys.Count > 0)
				{
					// The trace reports only the number of invalid from keys.
					AggregationTrace.TraceInformation(
							References_Integrity_Resources
							.DataSourceReferenceIntegrityUngueltigeEntfernenEntfernung,
							filter.InvalidFromKeys.Count,
							BaseStructure.GetEntityName(EntityNameArgs.Name),
							Struktur.GetEntityName(EntityNameArgs.Name));
					iref.RemoveReferences(filter.IsInvalidReference);
				}
				// Runs whether or not anything was removed.
				DataSourceReferenz.PerformDeletion();
			}
			finally
			{
				this.Struktur.EndInit();
			}
			AssertDataSourceOk();
		}

		public event EventHandler<LogEventArgs> LogMessage;
		/// <summary>
		/// Does nothing when there are no subscribers.
		/// </summary>
		private void RaiseLogMessage(String messageCategory, String message)
		{
			if (LogMessage == null)
			{
				return;
			}
			LogEventArgs lea = new LogEventArgs();
			lea.Message = message;
			lea.MessageCategory = messageCategory;
			LogMessage(this, lea);
		}

		#region IDisposable Member

		/// <summary>
		/// _Disposing is set first so the property setters below cannot queue a run; m_ast stays
		/// assigned, only its handler is removed.
		/// </summary>
		public void Dispose()
		{
			_Disposing = true;
			if (m_ast != null)
			{
				m_ast.PropertyChanged -= new PropertyChangedEventHandler(m_ast_PropertyChanged);
			}
			DataSourceReferenz = null;
			BaseStructure = null;
		}

		#endregion

		public class LogEventArgs : EventArgs
		{
			public String MessageCategory;
			public String Message;
		}

		public BriveVik.Common.EventsHandling.WeakEvent<BriveVik.Common.Interfaces.ProgressEventHandler> ProgressChanged { get; set; }

		/// <summary>
		/// Reuses the single args object of the current run; Finished becomes true only for a null
		/// action.
		/// </summary>
		private void RaiseProgressAction(string action)
		{
			if (_pea == null || ProgressChanged == null)
			{
				return;
			}
			_pea.Text = action;
			_pea.Finished = (action == null);
			ProgressChanged.Fire(this, _pea);
			
		}
	}
}
