/*
 * Keeps the aggregation commands of each geographic layer in a document up to date. Assigning
 * `Document` unhooks the old document's events, builds commands for all existing layers, and
 * subscribes to the new document. After that, new layers, added or removed structures, and
 * command-relevant structure changes trigger a rebuild. Each rebuild first removes every
 * `GeographicLayerCommand` from the layer (and from its compound parent) and then adds a fresh
 * set.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Common;
using BriveVik.Maps.Aggregation.Components;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Aggregation.Commands.GeographicLayerCommands
{
	/// <summary>
	/// Registriert Befehle, die mit einer Aggregationsstruktur in Verbindung stehen,
	/// und sorgt dafür, dass sie an bestimmten Stellen (untere Hälfte des Kontextmenus der Karte)
	/// entsprechend angeboten werden.
	/// </summary>
    public class GeographicLayerCommandsRegistry
    {
        private EMDocument m_doc;

		public GeographicLayerCommandsRegistry()
		{
			
		}


		public EMDocument Document
		{
			get
			{
				return m_doc;
			}
			// Handlers are detached from the previous document first; otherwise a replaced
			// document would keep calling into this registry.
			set
			{
				if (m_doc != null)
				{
					m_doc.NodeManager.Items.ItemAdded -= Items_ItemAdded;
					m_doc.AggregationStructureManager.SomeItemChanged -= AggregationStructureManager_SomeItemChanged;
					m_doc.AggregationStructureManager.Items.ItemAdded -= Items_ItemAdded2;
					m_doc.AggregationStructureManager.Items.ItemRemoved -= Items_ItemRemoved;
				}
				
				m_doc = value;

				if (m_doc != null)
				{
					// Existing layers get their commands before the handlers are attached, because
					// layers added later are handled by `Items_ItemAdded`.
					AddForExisting();

					m_doc.NodeManager.Items.ItemAdded += Items_ItemAdded;
					m_doc.AggregationStructureManager.SomeItemChanged += AggregationStructureManager_SomeItemChanged;
					m_doc.AggregationStructureManager.Items.ItemAdded += Items_ItemAdded2;
					m_doc.AggregationStructureManager.Items.ItemRemoved += Items_ItemRemoved;
				}
			}
		}


		void Items_ItemAdded(object sender, ItemAddedEventArgs e)
		{
			// The sender can be a single geographic layer or a compound layer; for a compound
			// layer, each geographic sublayer returned by `FindByType` gets its commands.
			var newLayerGr = sender as GeographicLayer;
			if (newLayerGr != null)
				AddCommands(newLayerGr);

            var newComp = sender as CompoundLayer;
            if (newComp != null)
            {
                foreach(var sublayer in newComp.FindByType<GeographicLayer>(false))
                {
                    AddCommands(sublayer);
                }
            }
        }


		/// <summary>
		/// Adding or removing a structure can change the possible assignments for any layer, so all
		/// layers are rebuilt rather than only one.
		/// </summary>
		void Items_ItemAdded2(object sender, ItemAddedEventArgs e)
		{
			AddForExisting();
		}


		void Items_ItemRemoved(object sender, ItemRemovedEventArgs e)
		{
			AddForExisting();
		}


		void AddForExisting()
		{
			foreach(var gl in m_doc.NodeManager.FindByType<GeographicLayer>(false))
			{
				AddCommands(gl);
			}
		}


		void AggregationStructureManager_SomeItemChanged(object sender, LTComponentChangedEventArgs e)
		{
			// Rebuilds only when the `CommandRelevant` flag is set in the change category or when
			// the changed property is "BaseLayer"; all other structure edits leave the commands as
			// they are.
			var hasChanged = ((e.Category & ChangeCategory.CommandRelevant) == ChangeCategory.CommandRelevant);
			var hasChangedBaseLayer = e.GetChangedProperty() == "BaseLayer";

			if (hasChanged || hasChangedBaseLayer)
			{
				AddForExisting();
			}
		}

        /// <summary>
        /// Area and point layers qualify, and border layers qualify unless they are topological
        /// border layers; every other logical layer type returns false.
        /// </summary>
        internal static bool ShouldAddCommands(ILogicalLayer ll)
        {
            if (ll is ILogicalAreaLayer)
                return true;
            if (ll is ILogicalPointLayer)
                return true;
            if (ll is ILogicalBorderLayer)
                return !(ll is ILogicalTopoBorderLayer);
            return false;
        }

        /// <summary>
        /// Aggregationskommandos in die Befehlssammlung einfügen.
        /// </summary>
        public void AddCommands(GeographicLayer gl)
		{
			if (gl == null)
				throw new ArgumentNullException();

            // Analysis layers never get aggregation commands, and in that case their existing
            // commands are not removed either.
            if (gl is IAnalysisLayer)
                return;
            if (!ShouldAddCommands(gl.LogicalLayer))
                return;

            // Removing before adding keeps repeated rebuilds from piling up duplicate commands in
            // the collection.
            RemoveCurrentLayerCommands(gl);
            
			AddElementCommandWrappers(gl, gl.Commands, m_doc, gl.Control, null);


            // The parent compound layer gets the same set in its own collection, built from this
            // sublayer. Its old `GeographicLayerCommand` entries are removed first, so with
            // several geographic sublayers only the last one rebuilt keeps its commands there.
            var cmp = gl.Parent as CompoundLayer;
            if (cmp != null)
			{
				RemoveCurrentLayerCommands(cmp);
                AddElementCommandWrappers( gl, cmp.Commands, m_doc, gl.Control, null);

			}
		}


		void RemoveCurrentLayerCommands(ICommandSupport cs)
		{
			// Iterates backwards so that `RemoveAt` never shifts an entry that has not been
			// checked yet.
			for(int i = cs.Commands.Count - 1; i >= 0; i--)
			{
				if(cs.Commands[i] is GeographicLayerCommand)
				{
					cs.Commands.RemoveAt(i);
				}
			}
		}


		private static bool AlwaysTrue(Command c)
		{
			return true;
		}

        /// <summary>
        /// Ermittelt alle Strukturen, die das Layer <paramref name="ll"/> erwerben könnte.
        /// </summary>
        static IEnumerable<AggregationStructure> MoeglicheZuordnungen(ILogicalLayer ll, EMDocument doc)
        {
            // For a writable aggregation layer, its own structure comes first, followed by the
            // directly dependent structures that survive the `KeineStandorte`, `KeineGeloeschten`
            // and `KeineReadOnly` filters. For any other layer, the non-deleted, writable
            // structures from `MitNichtAggregatBasis` are used instead.
            var abl = ll as AggregationBaseLayer;
            if (abl != null && abl.Structure != null && !abl.Structure.ReadOnly)
            {
                yield return abl.Structure;

                foreach (var structure in StructuralTree.KeineReadOnly(StructuralTree.KeineGeloeschten(StructuralTree.KeineStandorte(
                    StructuralTree.GetDirectDependentLayers(abl.Structure, doc.AggregationStructureManager.Strukturen)))))
                {
                    yield return structure;
                }
            }
           else
            {
                foreach (var structure in StructuralTree.KeineReadOnly(StructuralTree.KeineGeloeschten(
                    StructuralTree.MitNichtAggregatBasis(doc.AggregationStructureManager.Strukturen))))
                {
                    yield return structure;
                }
            }

        }


		/// <summary>
		/// Erzeugt die aggregationsrelevanten Befehle.
		/// </summary>
		public static void AddElementCommandWrappers(
				GeographicLayer gl, 
				CommandCollection cc, 
				EMDocument doc, 
				IWindowlessHost whc,
				 Predicate<Command> shouldInsert)
		{


            // A layer with no logical layer or no elements gets no commands at all, not even the
            // structure-switch command.
            if (gl == null)
                return;
			if (gl.LogicalLayer == null)
				return;
			if (gl.LogicalLayer.Elements.Count == 0)
				return;

			// A null predicate means every command is accepted.
			if (shouldInsert == null)
                shouldInsert = AlwaysTrue;

			var ial = gl.LogicalLayer as AggregationBaseLayer;
			// A read-only structure is treated as no aggregation layer, so the blocks below that
			// depend on `ial` are skipped for it.
			if (ial != null && ial.Structure != null && ial.Structure.ReadOnly)
                ial = null;

            if (ial != null)
            {
                var cmd = new CommandZuStrukturWechseln(gl);
                cmd.Document = doc;
                // These two commands go into the layer's own collection, not into `cc`, and they
                // bypass `shouldInsert`; the check by name keeps them from being added twice when
                // the method runs for both the layer and its compound parent.
                if (!gl.Commands.Contains(cmd.Name))
                    gl.Commands.Add(cmd);
            }



            if (CommandBegrenzungDerRootPunkteFestlegen.InsertCommandFor(gl))
            {
                var cmd = new CommandBegrenzungDerRootPunkteFestlegen(gl);
                cmd.Document = doc;
                if (!gl.Commands.Contains(cmd.Name))
                    gl.Commands.Add(cmd);
            }

            // Dead border layers stop here, after the two layer-level commands, and get none of
            // the locking, info or assignment commands.
            if (gl.LogicalLayer is ILogicalDeadBorderLayer)
                return;


			foreach (AggregationStructureComponent buStruktur in StructuralTree.KeineReadOnly(StructuralTree.KeineGeloeschten(doc.AggregationStructureManager.Strukturen)))
			{
				if (buStruktur != null)
				{
					// A structure qualifies if it is built on this logical layer, or on this
					// layer's own aggregation structure.
					if (BaseLayerComparer.Instance.Equals(buStruktur.BaseLayer, gl.LogicalLayer) ||
                        (ial != null && buStruktur.BaseLayer == ial.Structure))
					{
						var zuordnenCmd = new CommandEbeneZuordnungNachObenSperren(gl, buStruktur, doc);
						// The structure name suffix gives each structure's pair of commands a
						// distinct name within the collection.
						zuordnenCmd.Name += "-" + buStruktur.Name;
						if(shouldInsert(zuordnenCmd))
							cc.Add(zuordnenCmd);


						var freigebenCmd = new CommandEbeneZuordnungNachObenFreigeben(gl, buStruktur, doc);
						freigebenCmd.Name += "-" + buStruktur.Name;
						if (shouldInsert(freigebenCmd))
							cc.Add(freigebenCmd);
					}
				}
			}
				
            if (ial != null)
			{
                var zuordnenCmd = new CommandEbeneZuordnungVonUntenSperren(gl, doc);
				if (shouldInsert(zuordnenCmd))
					cc.Add(zuordnenCmd);

                var freigebenCmd = new CommandEbeneZuordnungVonUntenFreigeben(gl, doc);
				if (shouldInsert(freigebenCmd))
					cc.Add(freigebenCmd);
			}

            if (ial != null)
            {
                var sperrenCmd = new CommandEbeneDistriktSperren(gl, doc);
                if (shouldInsert(sperrenCmd))
                    cc.Add(sperrenCmd);

                var freigebenCmd = new CommandEbeneDistriktFreigeben(gl, doc);
                if (shouldInsert(freigebenCmd))
                    cc.Add(freigebenCmd);

                var flächenschutzCmd = new CommandEbeneDistriktFlachenschutzSetzen(gl, doc);
                if (shouldInsert(flächenschutzCmd))
                    cc.Add(flächenschutzCmd);

                var flächenschutzClrCmd = new CommandEbeneDistriktFlachenschutzEntfernen(gl, doc);
                if (shouldInsert(flächenschutzClrCmd))
                    cc.Add(flächenschutzClrCmd);
            }

            // The info command is offered for every layer that reaches this point, whether or not
            // it is an aggregation layer.
            var cmdInfo = new CommandZeigeSperringInfo(doc, gl);
            if (shouldInsert(cmdInfo))
                cc.Add(cmdInfo);


            // Assignment commands need a windowless host to read the selection from, so none are
            // created without one.
            if (whc != null)
			{
	            foreach(var buStruktur in MoeglicheZuordnungen(gl.LogicalLayer, doc))
	            {
		            var es = buStruktur as Easymap.Aggregation.Components.EMAggregationStructureComponent;

		            // Structures that are not `EMAggregationStructureComponent`, that are deleted,
		            // or that are read-only produce no assignment command.
		            if (!es.IsNullOrDeleted() && !es.ReadOnly)
		            {
			            var cmd = new Easymap.Aggregation.Commands.GeneralCommands.CommandAssignSelectedAreas();
							// The predicate sees the command before `Document`, `Destination`,
							// host, text and name are set, so it can only judge the command's type
							// and default values.
							if(shouldInsert(cmd))
							{
					            cmd.Document = doc;
					            cmd.Destination = es;
					            cmd.WindowlessHostControl = whc;
					            cmd.Text = String.Format(Command_Resources.cmdMarktierungZuordnen, es.Caption);
					            cmd.Name += "_" + es.Name;
								cc.Add(cmd);
							}
		            }
	            }
			}
		}
    }
}
