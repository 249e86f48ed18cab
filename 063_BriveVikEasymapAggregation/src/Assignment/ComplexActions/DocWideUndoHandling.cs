/*
 * While the static switch is on, the Document setter subscribes to the undo manager's BeginUndo
 * and EndUndo events. On BeginUndo, each non-deleted aggregation structure gets a state snapshot,
 * and its integrity checks, auto reference synchronisation and lock checks are suspended. It is
 * put into BeginInit, and a data source reference is forced to AllowEditFromValues true and
 * UseOneToOneAssignment false, with the old values saved in m_oldStates. EndUndo restores
 * everything in reverse order and resumes hierarchical key checks. Both handlers do their work
 * inside an undo container that they cancel, so these changes leave no undo entries.
 */
namespace BriveVik.Easymap.Aggregation.Assignment.ComplexActions
{
	using System.Linq;
	using UndoManager = BriveVik.Undo.UndoManager;
	using EMAggregationStructureComponent = BriveVik.Easymap.Aggregation.Components.EMAggregationStructureComponent;
	using EMDocument = BriveVik.Easymap.App.Doc.EMDocument;
	using Physical = BriveVik.Maps.Aggregation.Physical;
	using Collections = System.Collections.Generic;
	using DsRef = BriveVik.Maps.Aggregation.References.DataSourceReference;
	using IRef = BriveVik.Maps.Aggregation.References.IReference;
	using Integrity = BriveVik.Maps.Aggregation.AggregateData.Integrity.DataSourceBasedDistrictDataProviderIntegrity;

	public class DocWideUndoHandling : System.IDisposable
	{
		/// <summary>
		/// Static, so it applies to all instances. It is read at each attach and detach, so
		/// subscription happens only while it is true.
		/// </summary>
		public static bool UseDocWideUndoHandling = false;

		private EMDocument m_doc;
		private UndoManager m_undoMgr;
		/// <summary>
		/// Non-null only between BeginUndo and EndUndo. It serves as the marker that makes unpaired
		/// events throw.
		/// </summary>
		private System.Collections.Generic.IEnumerable<_AggregationStructureState> m_behandleteAsts;
		/// <summary>
		/// Each key is a snapshot Guid string plus a property suffix, and each value is the boxed
		/// bool that was present before the override.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, object> m_oldStates = new System.Collections.Generic.Dictionary<string, object>();

		/// <summary>
		/// The structure's reference and integrity objects are captured once at BeginUndo. EndUndo
		/// resumes exactly these captured objects and does not read them from the structure again.
		/// </summary>
		private class _AggregationStructureState
		{
			public Physical.AggregationStructure Struktur;
			public IRef Referenz;
			public Integrity DistrictDataIntegrity;
			public BriveVik.Maps.Aggregation.References.DataSourceReferenceIntegrity ReferenceIntegrity;
			public System.Guid Guid;

			public _AggregationStructureState(EMAggregationStructureComponent struktur)
			{
				this.Struktur = struktur;
				this.Referenz = ((Physical.AggregationStructure)struktur).Reference;
				this.DistrictDataIntegrity = struktur.PropertyStoreIntegrity;
				this.ReferenceIntegrity = struktur.ReferenceIntegrity;

				// A fresh Guid for each snapshot gives each structure its own key prefix in
				// m_oldStates.
				this.Guid = System.Guid.NewGuid();
			}
		}

		public DocWideUndoHandling()
		{

		}

		public EMDocument Document
		{
			get { return m_doc; }
			// The setter detaches from the previous manager before attaching, so assigning the
			// same document again does not subscribe twice. Assigning null only detaches.
			set
			{
				DetachDoc();
				m_doc = value;
				AttachDoc();
			}
		}

		private void AttachDoc()
		{
			if (!UseDocWideUndoHandling) return;

			if (Document == null || Document.UndoManager == null)
				return;

			m_undoMgr = Document.UndoManager;
			m_undoMgr.BeginUndo += new System.EventHandler<BriveVik.Undo.BeginUndoEventArgs>(m_undoMgr_BeginUndo);
			m_undoMgr.EndUndo += new System.EventHandler(m_undoMgr_EndUndo);
		}

		private void DetachDoc()
		{
			if (!UseDocWideUndoHandling) return;

			if (m_undoMgr != null)
			{
				// Removing with a newly created delegate works because delegates compare equal
				// when they have the same target and method.
				m_undoMgr.BeginUndo -= new System.EventHandler<BriveVik.Undo.BeginUndoEventArgs>(m_undoMgr_BeginUndo);
				m_undoMgr.EndUndo -= new System.EventHandler(m_undoMgr_EndUndo);
			}

			m_undoMgr = null;
		}

		public void Dispose()
		{
			this.Document = null;
		}

		void m_undoMgr_BeginUndo(object sender, BriveVik.Undo.BeginUndoEventArgs e)
		{
			if (m_behandleteAsts != null)
			{
				throw new System.InvalidOperationException("m_undoMgr_BeginUndo ohne m_undoMgr_EndUndo");
			}

			// Anything the suspension steps record in the undo manager goes into this temporary
			// container and is discarded by the CancelContainer below.
			m_undoMgr.BeginContainer("$Ignorieren zwischenzeitlich erzeugter Undos", null);

			BriveVik.Easymap.Aggregation.Bindings.HierarchicalKeyBinding.SuspendHierarchicalKeyChecks(Document);

			Collections.List<_AggregationStructureState> l = new System.Collections.Generic.List<_AggregationStructureState>();
			// The structures come from GetInDependencyOrder in reverse and are filtered through
			// KeineGeloeschten. EndUndo later walks this list backwards, so resumption mirrors
			// suspension.
			var e1 = Physical.StructuralTree.KeineGeloeschten(
					Physical.StructuralTree.GetInDependencyOrder(Document.AggregationStructureManager.Strukturen).Reverse());
			foreach (EMAggregationStructureComponent cmpAst in e1)
			{
				_AggregationStructureState astSt = new _AggregationStructureState(cmpAst);
				l.Add(astSt);
				BeginDisableUpdates(astSt);
			}

			m_undoMgr.CancelContainer();
			// The snapshot list is stored only after every structure has been suspended.
			m_behandleteAsts = l;
		}

		void m_undoMgr_EndUndo(object sender, System.EventArgs e)
		{
			if (m_behandleteAsts == null)
			{
				throw new System.InvalidOperationException("m_undoMgr_EndUndo ohne m_undoMgr_BeginUndo");
			}

			m_undoMgr.BeginContainer("$Ignorieren zwischenzeitlich erzeugter Undos", null);

			try
			{
				foreach (_AggregationStructureState a in m_behandleteAsts.Reverse())
				{
					EndDisableUpdates(a);
				}

				// ThrowException means an unresolvable key conflict surfaces as an exception. The
				// finally block still cancels the container and clears the marker, so the next
				// BeginUndo will not throw.
				BriveVik.Easymap.Aggregation.Bindings.HierarchicalKeyBinding.ResumeHierarchicalKeyChecks(Document, false, BriveVik.Easymap.Aggregation.Bindings.HierarchicalKeyBinding.ErrorResolutionModes.ThrowException);
			}
			finally
			{
				m_undoMgr.CancelContainer();
				m_behandleteAsts = null;
			}
		}

		private void BeginDisableUpdates(_AggregationStructureState astSt)
		{
			Physical.AggregationStructure ast = astSt.Struktur;

			if (astSt.ReferenceIntegrity != null)
			{
				astSt.ReferenceIntegrity.SuspendIntegrityChecks();
			}

			if (astSt.DistrictDataIntegrity != null)
			{
				astSt.DistrictDataIntegrity.SuspendIntegrityChecks();
			}

			// The suspend order here is the exact reverse of the resume order in
			// EndDisableUpdates.
			astSt.Struktur.BeginInit(false);
			astSt.Struktur.SuspendAutoReferenceSynchronisation();
			astSt.Struktur.SuspendCheckLocks();

			DsRef dsr = astSt.Referenz as DsRef;
			if (dsr != null)
			{
				// The current value is saved before it is overridden, so EndUndo can restore it.
				m_oldStates[astSt.Guid.ToString() + "_AllowEditFromValues"] = dsr.AllowEditFromValues;
				dsr.AllowEditFromValues = true;

				m_oldStates[astSt.Guid.ToString() + "_UseOneToOneAssignment"] = dsr.UseOneToOneAssignment;
				dsr.UseOneToOneAssignment = false;
			}
		}

		private void EndDisableUpdates(_AggregationStructureState astSt)
		{
			Physical.AggregationStructure ast = astSt.Struktur;

			DsRef dsr = astSt.Referenz as DsRef;
			if (dsr != null)
			{
				// The unboxing casts rely on BeginDisableUpdates having written both keys for the
				// same snapshot Guid whenever the reference is a DataSourceReference.
				dsr.AllowEditFromValues = (bool)m_oldStates[astSt.Guid.ToString() + "_AllowEditFromValues"];
				dsr.UseOneToOneAssignment = (bool)m_oldStates[astSt.Guid.ToString() + "_UseOneToOneAssignment"];
			}

			astSt.Struktur.ResumeCheckLocks();
			astSt.Struktur.ResumeAutoReferenceSynchronisation(false);
			astSt.Struktur.EndInit(false);

			if (astSt.DistrictDataIntegrity != null)
			{
				astSt.DistrictDataIntegrity.ResumeIntegrityChecks();
			}

			if (astSt.ReferenceIntegrity != null)
			{
				astSt.ReferenceIntegrity.ResumeIntegrityChecks();
			}
		}
	}
}
