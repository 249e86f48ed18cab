/*
 * Runs the reference integrity check of an aggregation structure within an EMDocument. A deferred
 * run goes onto the document's deferrer. When no document is set yet, the run is buffered and
 * later appended to the document's initial actions. OnBeforeRun and OnAfterRun bracket each run in
 * mirrored order: status and progress forwarding, an auto-integrity wrapper, the pausing of
 * last-modified-key collection, and the aggregation state's reference integrity phase.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BriveVik.Common.Collections.Special;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Easymap.Aggregation.Assignment.ComplexActions;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Data;
using BriveVik.Easymap.Aggregation.Sperrung;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Providers;


namespace BriveVik.Easymap.Aggregation.References.Integrity
{
	public class EMDataSourceReferenceIntegrity : DataSourceReferenceIntegrity, IEMDocumentProperty
	{
		private EMDocument m_doc;

		/// <summary>
		/// A stack, so each run's AfterAutoUpdate pops the wrapper that its own BeforeAutoUpdate
		/// pushed.
		/// </summary>
		private Stack<AutoIntegrityActionWrapper> m_integrityWrappers = new Stack<AutoIntegrityActionWrapper>();
		/// <summary>
		/// Stays null until a deferred run is requested while no document is set.
		/// </summary>
		private ActionCollection _deferredActionsBeforeReady;

		public EMDataSourceReferenceIntegrity() : base(null as AggregationStructure)
		{ }
		public EMDataSourceReferenceIntegrity(AggregationStructure ast)
			: base(ast)
		{ }

		public EMDocument Document
		{
			get
			{
				return m_doc;
			}
			set
			{
				// Assigning the same document again returns early, so buffered actions cannot be
				// appended twice.
				if (m_doc == value)
					return;

				m_doc = value;

				if (m_doc != null && _deferredActionsBeforeReady != null)
				{
					TraceHelper.Assert(m_doc.InitialActions != null);
					if (m_doc.InitialActions != null)
						m_doc.InitialActions.Append(_deferredActionsBeforeReady);
					// Cleared even when the document had no initial actions, so later document
					// changes do not re-append the buffer.
					_deferredActionsBeforeReady = null;
				}
			}
		}


		/// <summary>
		/// Returns null when there is no structure or when its reference is not a
		/// DataSourceReference.
		/// </summary>
		private DataSource GetDataSource()
		{
			if (Struktur == null) return null;
			DataSourceReference dsr = Struktur.Reference as DataSourceReference;
			return dsr?.DataSource;
		}

		protected override bool RunAtReferenceReset()
		{
			DataSource ds = GetDataSource();
			// A LinkedReferenceIntegrityCheckedDataSource always forces the check at reset. Any
			// other source leaves the decision to the base class. RunAtInitialization below
			// follows the same rule.
			if (ds is LinkedReferenceIntegrityCheckedDataSource)
				return true;

			return base.RunAtReferenceReset();
		}
		protected override bool RunAtInitialization()
		{
			DataSource ds = GetDataSource();
			if (ds is LinkedReferenceIntegrityCheckedDataSource)
				return true;

			return base.RunAtInitialization();
		}
		protected override void InternalRunDeferred()
		{
			if (Document != null)
				EMAggregationDeferrer.EnqueueDeferredAction(Document, Run);
			else
			{
				if (_deferredActionsBeforeReady == null)
					_deferredActionsBeforeReady = new ActionCollection();
				// The buffered run gets the Priority enum's default value, cast to int.
				_deferredActionsBeforeReady.EnqueueAction(Run, (Int32)default(BriveVik.Common.Deferrer.Priority));
			}
		}



		protected override void OnBeforeRun()
		{

			if (Document != null)
			{
				if (Struktur?.BaseLayer != null)
				{
					Document.SetStatus(string.Format(References_Resources.StartIntegrityCheck, Struktur.BaseLayer.GetEntityName(EntityNameArgs.PluralProper), Struktur.GetEntityName(EntityNameArgs.PluralProper)));
					ProgressChanged += OnProgressChanged;
				}
			}

			if (Document != null)
			{
				m_integrityWrappers.Push(new AutoIntegrityActionWrapper(Document, m_ast));
				m_integrityWrappers.Peek().BeforeAutoUpdate();
			}

			// Collection of last-modified keys is paused for the run and restarted in OnAfterRun
			// after base.OnAfterRun.
			EMAggregationStructureComponent.StopCollectLastModifiedKeys();


			base.OnBeforeRun();
			var astate = Document.GetAggregationState();
			astate?.BeginReferenceIntegrityCheck();
		}


		protected override void OnAfterRun()
		{
			var astate = Document.GetAggregationState();
			astate?.EndReferenceIntegrityCheck();

			// The lock is marked after the aggregation state leaves the integrity phase, but
			// before the base class finishes the run.
			MarkDbNullToDbNullAsDisabledLocked();

			base.OnAfterRun();

			EMAggregationStructureComponent.StartCollectLastModifiedKeys();

			if (Document != null)
				m_integrityWrappers.Pop().AfterAutoUpdate();

			if (Document != null)
				ProgressChanged -= OnProgressChanged;
		}

		void OnProgressChanged(Object sender, ProgressEventArgs e)
		{
			if (Document == null) return;
			Document.SomeProgressChanged(sender, e);
		}


		/// <summary>
		/// Marks the DBNull-to-DBNull mapping as disabled-locked. This happens only when Locations
		/// is false, the reference is writable and its source keys contain DBNull. If the flag is
		/// already set, the method skips the write. Errors are traced instead of thrown.
		/// </summary>
		private void MarkDbNullToDbNullAsDisabledLocked()
		{
			if (Locations) return;
			var dsr = DataSourceReferenz;
			if (dsr == null) return;
			if (!((IWritableReference)dsr).CanModifyReference) return;

			if (!DataSourceReferenz.SourceKeys.Cast<Object>().Contains(DBNull.Value)) return;
			try
			{
				var lockstates = ((IWritableReference)dsr).GetSpecificReferenceLock(DBNull.Value, DBNull.Value).ToEMLockStates();

				if (lockstates.EMDisabledLocked)
					return;
				lockstates.EMDisabledLocked = true;
				((IWritableReference)dsr).SetSpecificReferenceLock(DBNull.Value, DBNull.Value, lockstates);
			}
			catch (Exception ex)
			{
				TraceHelper.TraceError(ex, true);
			}
		}

		/// <summary>
		/// When the structure's key is hierarchical, AllowSchreibweiseAngleichen is always refused.
		/// Otherwise the base class decides.
		/// </summary>
		protected override bool AllowSchreibweiseAngleichen()
		{
			var key = Struktur as EMAggregationStructureComponent;
			if (key.IsKeyHierarchisch) return false;
			return base.AllowSchreibweiseAngleichen();
		}
	}
}
