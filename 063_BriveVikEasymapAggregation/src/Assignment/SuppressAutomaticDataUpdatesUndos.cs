/*
 * Turns off a set of automatic checks on every aggregation structure of a document while a batch
 * of changes runs, and records each toggle as an undo entry so the switching itself becomes part
 * of the undo history. The static Begin/End pair keeps one instance per document in a dictionary.
 * Begin pushes a state per structure and adds Undo-mode entries inside one container. End pops
 * those states and adds the matching Redo-mode entries in mirrored order inside a second
 * container. Hierarchical key checks stay suspended between the two calls, and UndoDebugChecker
 * brackets both to detect a container left open.
 */
using BriveVik.Common.Undo.Special;
using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Easymap.Aggregation.UI.Undo;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Undo;
using BriveVik.Undo.Special;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Easymap.Aggregation.Assignment {
    /// <summary>
    /// Dieses Objekt dient zur Unterdrückung der üblichen Sync- und Integritätsprüfungen
    /// </summary>
    /// <remarks>
    /// Beim Laden der Dokumente werden solche Undos entfernt / unterdrückt. 
    /// Beim Synchrolisieren über die Zwangs(um)zuordnung fügt man aber Sync-Undos hinzu
    /// da man die Änderung nachvollziehen kann sollen.
    /// Da diese Undos aber unerwünschte Sync-Probleme bzw. Laufzeitfehler hervorrufen
    /// ( z.B. beim Löschen von DSR-Undos ) können, muß man diese unterdrücken.
    /// Umgekehrt möchte man die durch diese "Unterdrückungs"-Undos entstehende Undos
    /// im Undostack haben. Dieses hier übnernimmt die Verwaltung der genannten Aufgaben.
    /// </remarks>
    internal class SuppressAutomaticDataUpdatesUndos {
        #region Fields / Properties

        /// <summary>
        /// Holds the one active instance per document between Begin and End. A second Begin for the
        /// same document throws, and End without a Begin fails in the indexer.
        /// </summary>
        private static Dictionary<EMDocument, SuppressAutomaticDataUpdatesUndos> s_sList = new();
        
        /// <summary>
        /// Liste der behandelten AST-Strukturen
        /// </summary>
        private Stack<_AggregationStructureState> m_behandleteAsts = new();
        private Stack<bool> m_addedNoCheckEditFromValueUndo = new();
        private EMDocument m_doc;
        /// <summary>
        /// Created once per instance from AutoSyncUndoActionIDHelper and passed to every undo entry
        /// plus the hierarchical key suspend and resume calls, which ties the begin and end entries
        /// together.
        /// </summary>
        private string m_actionID;

        private UndoManager UndoManager {
            get { return m_doc.UndoManager; }
        }
        #endregion

        public SuppressAutomaticDataUpdatesUndos( EMDocument doc ) {
            m_doc = doc;
            m_actionID = AutoSyncUndoActionIDHelper.GetNew( GetType() );
        }

        #region BeginDisableUpdatesUndos

        public void BeginDisableUpdatesUndos() {
            // This ObserveUndo and the one after the container closes are popped in reverse by the
            // two CheckUndo calls in EndDisableUpdatesUndos. The first check expects the container
            // state Begin left behind, and the last expects the state Begin started from.
            UndoDebugChecker.ObserveUndo( UndoManager );
            HierarchicalKeyBinding.SuspendUndoHierarchicalKeyChecks( m_doc, m_actionID );
            UndoManager.BeginContainer( "Bündel diverser strukturbezogener Abklemm-Undos (Beginn)", null );
            try {
                // Deleted structures are skipped, and the order is reverse dependency order.
                // Pushing onto the stack makes End visit the structures in plain dependency order.
                foreach( AggregationStructure ast in
                        StructuralTree.KeineGeloeschten( StructuralTree.GetInDependencyOrder( m_doc.AggregationStructureManager.Strukturen ).Reverse() ) ) {
                    m_behandleteAsts.Push( new _AggregationStructureState( ast ) );
                    BeginDisableUpdatesUndos( m_behandleteAsts.Peek() );
                }

            } finally {
                // Closing in finally means the container is ended even if adding an entry throws.
                UndoManager.EndContainer();
            }
            UndoDebugChecker.ObserveUndo( UndoManager );
        }

        /// <summary>
        /// Adds six Undo-mode entries per structure, or four when the captured reference is null.
        /// </summary>
        private void BeginDisableUpdatesUndos( _AggregationStructureState astSt ) {
            var ast = astSt.Struktur;
            var noIntegrityCheck = new NoIntegrityCheckUndo( ast, AutoSyncUndo.Mode.Undo, m_actionID );
            UndoManager.AddUndoDirect( noIntegrityCheck );

            // Captures InBatchMode as it is at begin time.
            var beginInit = new BeginInitUndo( ast, AutoSyncUndo.Mode.Undo, m_actionID, ast.InBatchMode );
            UndoManager.AddUndoDirect( beginInit );

            var disableUpperUpdates = new AutoSyncReferenceUndo( ast, AutoSyncUndo.Mode.Undo, m_actionID );
            UndoManager.AddUndoDirect( disableUpperUpdates );

            var noSperrungCheck = new NoSperrungCheckUndo( ast, AutoSyncUndo.Mode.Undo, m_actionID );
            UndoManager.AddUndoDirect( noSperrungCheck );

            if( astSt.Referenz != null ) {
                // The captured reference is cast to DataSourceReference, so a reference of any
                // other type throws InvalidCastException here.
                var noEditFromValueCheckUndo = new NoCheckEditFromValueUndo( (DataSourceReference)astSt.Referenz, AutoSyncUndo.Mode.Undo, m_actionID );
                UndoManager.AddUndoDirect( noEditFromValueCheckUndo );

                var no1_1ZuordnungCheck = new NoCheck1_1Zuordnung( (DataSourceReference)astSt.Referenz, AutoSyncUndo.Mode.Undo, m_actionID );
                UndoManager.AddUndoDirect( no1_1ZuordnungCheck );
            }
        }

        #endregion

        #region EndDisableUpdatesUndos

        public void EndDisableUpdatesUndos() {
            UndoDebugChecker.CheckUndo( UndoManager );
            UndoManager.BeginContainer( "Bündel diverser strukturbezogener Abklemm-Undos (Ende)", null );
            //@t Dabei muss man die Reihenfolge bewahren: Erst die UI-Undos rückgängig machen
            // (die verlassen sich auf den resultierenden Konsistenten Zustand) danach erst die
            // referenznahen Undos
            try {
                // Unwinds last-in-first-out, the reverse of the order Begin pushed, so each
                // structure is restored after the ones that were handled after it.
                while( m_behandleteAsts.Count > 0 ) {
                    _AggregationStructureState astSt = m_behandleteAsts.Pop();
                    EndDisableUpdatesUndos( astSt );
                }
            } finally {
                UndoManager.EndContainer();
            }

            HierarchicalKeyBinding.ResumeUndoHierarchicalKeyChecks( m_doc, m_actionID );
            UndoDebugChecker.CheckUndo( UndoManager );
        }

        /// <summary>
        /// Mirrors the Begin overload step for step in reverse and in Redo mode. The last check
        /// switched off is the first switched back.
        /// </summary>
        private void EndDisableUpdatesUndos( _AggregationStructureState astSt ) {
            var ast = astSt.Struktur;

            if( astSt.Referenz != null ) {
                var no1_1ZuordnungCheck = new NoCheck1_1Zuordnung( (DataSourceReference)astSt.Referenz, AutoSyncUndo.Mode.Redo, m_actionID );
                UndoManager.AddUndoDirect( no1_1ZuordnungCheck );

                var noEditFromValueCheckUndo = new NoCheckEditFromValueUndo( (DataSourceReference)astSt.Referenz, AutoSyncUndo.Mode.Redo, m_actionID );
                UndoManager.AddUndoDirect( noEditFromValueCheckUndo );
            }

            var noSperrungCheck = new NoSperrungCheckUndo( ast, AutoSyncUndo.Mode.Redo, m_actionID );
            UndoManager.AddUndoDirect( noSperrungCheck );

            var disableUpperUpdates = new AutoSyncReferenceUndo( ast, AutoSyncUndo.Mode.Redo, m_actionID );
            UndoManager.AddUndoDirect( disableUpperUpdates );

            // InBatchMode is read again at end time rather than taken from the begin entry.
            var beginInit = new BeginInitUndo( ast, AutoSyncUndo.Mode.Redo, m_actionID, ast.InBatchMode );
            UndoManager.AddUndoDirect( beginInit );

            var noIntegrityCheck = new NoIntegrityCheckUndo( ast, AutoSyncUndo.Mode.Redo, m_actionID );
            UndoManager.AddUndoDirect( noIntegrityCheck );
        }


        
        /// <summary>
        /// The instance is registered only after its Begin succeeds, so a failing Begin leaves the
        /// document unregistered.
        /// </summary>
        public static void BeginDisableUpdatesUndos( EMDocument doc ) {
            if( s_sList.ContainsKey( doc ) )
                throw new InvalidOperationException( "103823052011" );

            SuppressAutomaticDataUpdatesUndos s = new SuppressAutomaticDataUpdatesUndos(doc);
            s.BeginDisableUpdatesUndos();
            s_sList[doc]=s;
        }

        /// <summary>
        /// The entry is removed only after End succeeds. If End throws, the document stays
        /// registered and a later Begin for it throws.
        /// </summary>
        public static void EndDisableUpdatesUndos( EMDocument doc ) {
            SuppressAutomaticDataUpdatesUndos s = s_sList[doc];
            s.EndDisableUpdatesUndos();
            s_sList.Remove( doc );
        }
        #endregion
        /// <summary>
        /// Hilfsstrukur zur Buchhaltung
        /// </summary>
        class _AggregationStructureState {
            public AggregationStructure Struktur;
            /// <summary>
            /// Snapshot taken when the state is created, so End works on the same reference object
            /// that Begin used.
            /// </summary>
            public IReference Referenz;

            public _AggregationStructureState( AggregationStructure struktur ) {
                Struktur = struktur;
                Referenz = struktur.Reference;
            }
        }
    }
}
