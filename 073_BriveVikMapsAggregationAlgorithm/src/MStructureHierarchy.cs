/*
 * Holds the inputs for optimisation: structures, location layers, an assignment and barrier
 * layers. It offers entry points for colouring, territory optimisation, DoNichtZugeordneteZuordnen
 * and location optimisation. Each entry point except colouring builds a CDistManDoc from this
 * object, runs one operation on it and disposes the document in a finally block. Colouring passes
 * this object on, and the options build their own document.
 */
using System;
using System.Collections.Generic;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Interfaces;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Algorithms {
		// will die abstrakte Datenstruktur der Arbeit mit den Geostrukturen vereinfachen
	public class MStructureHierarchy : IProgressReporter {

		private WeakEvent<ProgressEventHandler> m_progressChanged;
		private QuestionHandler m_questionCallback;

		public MStructureHierarchy() {
			m_progressChanged = new WeakEvent<ProgressEventHandler>();
			LocationLayers = new Dictionary<IGeographicStructure, AggregationStructure>();
		}

		public IGeographicStructure[] Structures;
		public Dictionary<IGeographicStructure, AggregationStructure> LocationLayers;

		public ISimpleAssignment Assignment;
		public IEnumerable<ILogicalBorderLayer> BarriereLayers;

		/// <summary>
		/// Null options throw, but any exception raised during colouring is caught here and not
		/// passed on; options.Failed reflects only GenerateColors results.
		/// </summary>
		public void DoFarboptimierung( FarboptimierungOptionen options ) {
			if( options == null )
				throw new ArgumentNullException( "options" );
			
			try {
				options.DoFarboptimerung( this );
			}
			catch( Exception ) {
			}
		}

		public void DoOptimierung( Optimierungsoptionen options ) {
			// Abbruchabfrage ist Global
			CDmVgOptimierungControl.ShouldAbortFunc = CProgress.IsCancelRequestedGlobal;

			var pDistManDoc = new CDistManDoc( this );

			var pOpt = new CDmVgOptimierung();
			options.DistManDoc = pDistManDoc;
			// Progress starts before the optimisation and ends in the finally block, so
			// EndProgress still runs if OnOptimieren throws.
			pDistManDoc.GetProgress().BeginProgress( 0, 0 );
			try {
				var pWiz = options.GetCOptWizard();
				pOpt.OnOptimieren( pWiz );
			}
			finally {
				pDistManDoc.GetProgress().EndProgress( 0 );
				pDistManDoc.Dispose();
			}
		}


		public void DoNichtZugeordneteZuordnen() {

			var pDistManDoc = new CDistManDoc( this );
			try {
				pDistManDoc.NichtZugeordneteZuordnen();
			}
			finally {
				pDistManDoc.Dispose();
			}
		}

		public void DoStandortoptimierung( Standortoptimierungsoptionen options ) {
			var pDistManDoc = new CDistManDoc( this );
			options.DistManDoc = pDistManDoc;
			try {
				Standortoptimierungsoptionen.CDMStandortOptimierungWrapper p = options.GetStandortOptimierung();
				if( p != null ) {
					p.DoOptimierung();
				}
				return;
			}
			catch {
				throw;
			}
			finally {
				pDistManDoc.Dispose();
			}
		}

		public WeakEvent<ProgressEventHandler> ProgressChanged { get { return m_progressChanged; } set { m_progressChanged = value; } }
		public QuestionHandler QuestionHandler { get { return m_questionCallback; } set { m_questionCallback = value; } }


	}
}
