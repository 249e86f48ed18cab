/*
 * Edits the outer boundary mask of the point structure behind a geographic layer, with undo
 * support, and can replace that structure's list of matching distance matrix files. OnUpdate shows
 * the command only for point-geometry structures and enables it once a mask layer can be resolved.
 * OnExecute fills RootLayer through DetectPointStructure when it is unset, then OnDoCommand takes
 * a preset boundary or asks the user through Helper, projects the result, records an undo entry
 * and assigns it. TryUpdateDmxFile matches the current mask against Helper's boundaries and
 * refreshes the dmx list on a match. ChangeDmxFilesUndo swaps list snapshots, so undo and redo are
 * the same operation.
 */
using BriveVik.Drawing;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.PropertyGrid;
using BriveVik.Easymap.Aggregation.Commands.GeographicLayerCommands.BegrenzungFestlegen;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Layer.PointStructures;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers;
using BriveVik.Projection;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Easymap.App.Doc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BriveVik.Easymap.Aggregation.Commands.GeographicLayerCommands
{
	[UseAsVerb]
	[CommandOrdinal(880)]
	class CommandBegrenzungDerRootPunkteFestlegen : GeographicLayerCommand
	{
		/// <summary>
		/// Source layer for Struktur and DetectPointStructure; Struktur dereferences it without a
		/// null check.
		/// </summary>
		GeographicLayer m_gl;


		/// <summary>
		/// When false, UpdateDmxFiles returns at once, so the dmx list and its undo entry are both
		/// left untouched.
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		public bool ApplyDistanceMatrixFiles { get; set; } = true;

		public CommandBegrenzungDerRootPunkteFestlegen(GeographicLayer gl) : base(nameof(CommandBegrenzungDerRootPunkteFestlegen), Command_Resources.BegrenzungAmKartenrandEinstellen + "...")
		{
			m_gl = gl;
		}

		/// <summary>
		/// Ermittelt, ob in den Kontextmenüs ein Menüpunkt hinzugefügt werden soll.
		/// </summary>
		public static bool InsertCommandFor(GeographicLayer gl)
		{
			// A null gl makes the conditional access yield null, which fails the type test and
			// returns false.
			if (!(gl?.LogicalLayer is AggregationBaseLayer))
			{
				return false;
			}

			// Among aggregation layers, only area, border or multipoint layers get the menu entry.
			return gl.LogicalLayer is ILogicalAreaLayer || gl.LogicalLayer is ILogicalBorderLayer || gl.LogicalLayer is AggregationMultipointLayer;
		}

		
		public EMDocument Document { get; set; }


		/// <summary>
		/// Layer whose MaskOutbound is edited; when it is null at execution time, OnExecute
		/// resolves and stores it.
		/// </summary>
		public IInfiniteMaskOutbound RootLayer { get; set; }

		/// <summary>
		/// When set, OnDoCommand uses this boundary and shows no dialog.
		/// </summary>
		BegrenzungDefinition PresetBegrenzung { get; set; }

		public void SetBegrenzung( BegrenzungDefinition begrenzungDefinition )
		{
			this.PresetBegrenzung = begrenzungDefinition;
		}

		SpatialReference SpatialReference
		{
			get
			{
				// Null when RootLayer is null or does not implement IGeographicStructure.
				return (RootLayer as IGeographicStructure)?.ProjectionSettings;
			}
		}

		public AggregationStructure Struktur
		{
			get
			{
				var pl = m_gl.LogicalLayer as AggregationBaseLayer;
				return pl?.Structure;
			}
		}

		/// <summary>
		/// Ermitt die PointStruktr des gegebenen GeographicLayer.
		/// </summary>
		IInfiniteMaskOutbound DetectPointStructure()
		{
			// Checked in this order: a point structure layer's own structure, then the layer
			// itself as a mask layer, then the root layer of its aggregation structure; null if
			// none applies.
			var pl = m_gl.LogicalLayer as PointStructureLogicalLayer;
			if( pl is not null )
			{
				return pl.PointStructure;
			}

			if( m_gl.LogicalLayer is IInfiniteMaskOutbound iimo )
			{
				return iimo;
			}

			var bl = m_gl.LogicalLayer as AggregationBaseLayer;
			if( bl?.Structure is null )
			{
				return null;
			}

			var bsr = bl.Structure.RootLayer as IInfiniteMaskOutbound;

			return bsr;
		}

			
		protected void OnDoCommand(IWin32Window parentWindow)
		{
			var baseLayer = RootLayer;
			if (baseLayer == null)
			{
				return;
			}

			// Snapshot of the current mask and projection, used both as the dialog's start value
			// and to detect "nothing changed".
			BegrenzungDefinition originalBegrenzung = new() { Shape = RootLayer?.MaskOutbound, ProjectionSettings = SpatialReference };

			string identity = baseLayer is BriveVik.Common.ComponentModel.ILTComponent ltComponent ? ltComponent.Caption : baseLayer.ToString();
			Helper helper = new(Document);

			// A preset boundary bypasses the dialog entirely.
			var newDistrictFiles = PresetBegrenzung ?? helper.AskShowUI( parentWindow, identity, originalBegrenzung );
			// If the result compares equal to the snapshot with ==, no mask, undo entry or dmx
			// list is changed.
			if (newDistrictFiles == originalBegrenzung)
			{
				return;
			}

			// The chosen boundary is converted into the root layer's spatial reference before it
			// is stored.
			PolyPolygonF newBegrenzung = Helper.GetProjectedShape( newDistrictFiles, SpatialReference );

			// The old value is read before the assignment below, so undo restores the previous
			// mask.
			var undo = new BriveVik.Undo.PropertyChangeUndo( RootLayer, typeof( IInfiniteMaskOutbound ), nameof( IInfiniteMaskOutbound.MaskOutbound ), RootLayer.MaskOutbound, newBegrenzung );

			string undotext = string.Format( Command_Resources.UndoCommandBegrenzungDerRootPunkteFestlegen, identity);
			Document.UndoManager.AddUndo(undotext, undo);

			RootLayer.MaskOutbound = newBegrenzung;

			// Records a second, separate undo entry; a null provider leaves the dmx list emptied.
			UpdateDmxFiles( newDistrictFiles.DistanceMatrixFileProvider );
		}

		protected override void OnUpdate(BriveVik.Common.CommandSupport.CommandUpdateArgs updateArgs)
		{
			base.OnUpdate(updateArgs);

			// Hidden unless the layer's structure has point geometry; Enabled is only checked
			// after this.
			Visible = this.Struktur != null && this.Struktur.GeometryType == GeometricDimension.Point;
			if( Visible is false )
            {
				return;
            }

			IInfiniteMaskOutbound rbRl = RootLayer;
			// The resolved layer stays local here; only OnExecute stores it in RootLayer.
			if( rbRl is null && m_gl is not null )
            {
				rbRl = DetectPointStructure();
            }

            // Keeps a base-class disable and additionally requires a resolvable mask layer.
            Enabled = Enabled && rbRl is not null;
		}

		protected override void OnExecute( BriveVik.Common.CommandSupport.CommandExecuteArgs executeArgs )
		{
			if( RootLayer is null && m_gl is not null )
            {
				RootLayer = DetectPointStructure();
            }

			if (RootLayer == null)
			{
				return;
			}

			OnDoCommand(executeArgs.GetParentWindow());
		}

		void UpdateDmxFiles( BriveVik.Maps.Providers.SpecialSupports.IDistanceMatrixFileProvider distanceMatrixFileProvider )
		{
			if( ApplyDistanceMatrixFiles is false )
            {
				return;
            }

            // Only PointStructureBase carries a dmx list; other mask layers skip the update.
            if( (RootLayer as PointStructureBase) == null )
            {
                return;
            }

            // Snapshot taken before Clear so the undo entry can restore the previous list.
            string[] old = (RootLayer as PointStructureBase)?.MatchingDmxFiles?.ToArray();

            (RootLayer as PointStructureBase).MatchingDmxFiles.Clear();

			if( distanceMatrixFileProvider != null )
            {
                // Only file names are kept, without directories, e.g. "dir/x.dmx" becomes "x.dmx".
                foreach ( var dreiF in distanceMatrixFileProvider.GetDistanceMatrixFileNames() )
                {
                    (RootLayer as PointStructureBase).MatchingDmxFiles.Add(System.IO.Path.GetFileName(dreiF));
                }
            }

            // The undo entry is added even when the new list equals the old one.
            var cdum = new ChangeDmxFilesUndo((RootLayer as PointStructureBase), old);

            Document.UndoManager.AddUndo("§SetMatchingDmxFiles", cdum );

		}

		internal bool TryUpdateDmxFile()
        {
            BriveVik.Easymap.Aggregation.Commands.GeographicLayerCommands.BegrenzungFestlegen.BegrenzungDefinition districts = new()
            {
                Shape = RootLayer?.MaskOutbound,
                ProjectionSettings = SpatialReference
            };

            // A missing or rectangular mask counts as success without touching the dmx list.
            if (districts.Shape is null || BriveVik.Geometry.PolyPolygonFExtensions.IsRectangle(districts.Shape))
                return true;

            BriveVik.Easymap.Aggregation.Commands.GeographicLayerCommands.BegrenzungFestlegen.Helper helper = new(Document);
            var areas = helper.GetBegrenzungen(districts);

            // The first boundary that has a provider and equals the current mask by
            // BegrenzungDefinitionEqualityComparer wins; false if none matches.
            foreach (var a in areas)
            {
                if (a.DistanceMatrixFileProvider is not null)
				{
					var p = BriveVik.Easymap.Aggregation.Commands.GeographicLayerCommands.BegrenzungFestlegen.Helper.GetProjectedShape(a, SpatialReference);

					if (BriveVik.Easymap.Aggregation.Commands.GeographicLayerCommands.BegrenzungFestlegen.BegrenzungDefinitionEqualityComparer.Instance.Equals(a, districts))
					{ 
                        this.UpdateDmxFiles(a.DistanceMatrixFileProvider);
						return true;
					}
				}
            }

            return false;
        }
    }





    /// <summary>
    /// Undo entry for a point structure's dmx list; it holds the list that is not currently active.
    /// </summary>
    internal class ChangeDmxFilesUndo : BriveVik.Undo.IUndo, IDisposable
    {
        public PointStructureBase PointStructure { get; private set; }


		public string[] PreviousValue { get; private set; }


        public ChangeDmxFilesUndo(PointStructureBase ps, System.Collections.Generic.IList<string> previousValue)
        {
            this.PointStructure = ps;
            // Copied into an array so later edits to the caller's list do not affect it.
            this.PreviousValue = previousValue?.ToArray();
        }



        public void DoUndo()
        {
            // Swap: the current list is captured, the stored one restored, and the captured one
            // kept for the next call.
            var old = this.PointStructure.MatchingDmxFiles?.ToArray();
            this.PointStructure.MatchingDmxFiles.Clear();
            if (this.PreviousValue != null)
            {
                foreach (var dm in this.PreviousValue)
                {
                    this.PointStructure.MatchingDmxFiles.Add(dm);
                }
            }

            this.PreviousValue = old;
        } 

        /// <summary>
        /// Because DoUndo swaps, calling it again re-applies the list that undo replaced.
        /// </summary>
        public void DoRedo()
        {

            this.DoUndo();

        }

        /// <summary>
        /// Drops both references; the entry cannot be undone after this.
        /// </summary>
        public void Dispose()
        {
            this.PointStructure = null;
            this.PreviousValue = null;
        }

    }
}
