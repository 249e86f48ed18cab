/*
 * Wraps one automatic integrity update between BeforeAutoUpdate and AfterAutoUpdate, which must be
 * called in matching pairs and may nest. BeforeAutoUpdate first opens an undo container, but only
 * when no open container exists, and records on a stack whether it opened one. It then starts a
 * ComplexActionWrapper multi-assign and pushes it. AfterAutoUpdate pops the wrapper and ends it,
 * then pops the flag. Only the call that opened the container closes or discards it.
 */
namespace BriveVik.Easymap.Aggregation.Assignment.ComplexActions
{
	using EMDocument = BriveVik.Easymap.App.Doc.EMDocument;
	using UndoManager = BriveVik.Undo.UndoManager;
	using Physical = BriveVik.Maps.Aggregation.Physical;
	using Collections = System.Collections.Generic;

	internal class AutoIntegrityActionWrapper
	{
		private EMDocument m_doc;
		private UndoManager m_um;
		private Physical.AggregationStructure m_ast;

		private Collections.Stack<bool> m_stckIsHauptundo = new Collections.Stack<bool>();
		private Collections.Stack<ComplexActionWrapper> m_stckComplexActions = new Collections.Stack<ComplexActionWrapper>();

		public AutoIntegrityActionWrapper(EMDocument doc, Physical.AggregationStructure ast)
		{
			m_doc = doc;
			m_um = doc.UndoManager;
			m_ast = ast;
		}

		public void BeforeAutoUpdate()
		{
			OpenWrappingUndo();

			ComplexActionWrapper caw = new ComplexActionWrapper(
				m_doc,
				Assignment_Resources.AutomatischeAenderungenZurHerstellungDerIntegritaet);

			caw.DisableHierarchicalKeySynchronization = false;
			caw.SuspendIntegrityChecks = false;
			caw.BeforeMultiAssign();

			m_stckComplexActions.Push(caw);
		}

		private void OpenWrappingUndo()
		{
			if (m_um == null)
			{
				System.Diagnostics.Trace.TraceWarning("IntegrityUpdateUndoWrapper: UndoManager nicht gesetzt.");
				return;
			}

			if (!m_um.Enabled)
				return;

			// An open current container means this update runs inside another action, so its undos
			// join that container. Only the outermost call, where the container is null or closed,
			// starts its own.
			bool isHauptUndo = (m_um.CurrentUndoContainer == null || m_um.CurrentUndoContainer.Closed);
			m_stckIsHauptundo.Push(isHauptUndo);

			if (isHauptUndo)
			{
				m_um.BeginContainer(AggregationPluginResources.UndoAutoIntegrity, null);
			}
		}

		public void AfterAutoUpdate()
		{
			ComplexActionWrapper caw = m_stckComplexActions.Pop();
			caw.AfterMultiAssign();

			CloseWrappingUndo();
		}

		private void CloseWrappingUndo()
		{
			if (m_um == null)
			{
				System.Diagnostics.Trace.TraceWarning("IntegrityUpdateUndoWrapper: UndoManager nicht gesetzt.");
				return;
			}

			if (!m_um.Enabled)
				return;

			bool isHauptUndo = m_stckIsHauptundo.Pop();

			// mindestens ein Zuordnungsundo ist im Container?
			if (m_um.CurrentUndoContainer.Count <= 1)
			{
				if (isHauptUndo)
				{
					// A container holding one entry or fewer is discarded rather than committed,
					// so no empty auto-integrity step appears in the undo history. Nested calls
					// leave the outer container untouched either way.
					m_um.CancelContainer();
				}
			}
			else
			{
				if (isHauptUndo)
				{
					m_um.EndContainer();
				}
			}
		}
	}
}
