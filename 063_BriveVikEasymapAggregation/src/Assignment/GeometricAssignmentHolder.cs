using BriveVik.Common;
using BriveVik.Common.Interfaces;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Projection;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
namespace BriveVik.Easymap.Aggregation.Assignment {
    /// <summary>
    /// Verwaltet Geometrieinformationen für die Zuordnung, um bei Bedarf einmal
    /// gemachte Geometriedaten anderweitig nutzen zu können
    /// </summary>
    /// <remarks>Speichert Bruttogeometrien der Gebiete eines LayerElementes, um bei Bedarf die LayerElemente um diese
    /// Geometrieinformationen zuordnen zu können</remarks>
    public class GeometricAssignmentHolder {
        #region Stuff

        /// <summary>
        /// Struct für die Speicherung der Zuordnung einiger aggregierter Elemente
        /// </summary>
        /// <remarks>Snapshot der zugehörigen AggregationStructure.DataTable Werte
        /// hält Zuordnung nach bis zur Eingabe von neuen Werten stabil</remarks>
        private class SavedAssignmentEntry {
            /// <summary>
            /// Key of the aggregated element as held in the district property store.
            /// </summary>
            public object Key;
            public PolyPolygonF Shape;
        }

        /// <summary>Alle gespeicherten Zuordnungen einer Ebene als Liste
        /// </summary>
        private class SavedAssignments : List<SavedAssignmentEntry> {
            public SpatialReference ProjectionSettings {
                get;
                set;
            }
        }

        /// <summary>
        /// Das Verfahren welches bei der Zuordnung zur Anwendung kommt
        /// </summary>
        public enum GeometricAssignmentModes {
            /// <summary>
            /// Gebiet hängt sich an ein Element, wenn es dessen RepresentativePoint berührt
            /// </summary>
            UseRepresentativePoint,

            /// <summary>
            /// Gebiet hängt sich an jedes Element, welches es berührt
            /// </summary>
            UseTouchingShapes
        };
        #endregion

        #region Variables / properties

        /// <summary>Die Struktur um deren Elemente es geht
        /// </summary>
        private AggregationStructure m_struktur;

        /// <summary>
        /// Save and Restore are paired last-in-first-out; Restore without a prior Save throws on
        /// the empty stack.
        /// </summary>
        private Stack<SavedAssignments> m_savedAssignments = new Stack<SavedAssignments>();

        public AggregationStructure Struktur {
            get {
                return m_struktur;
            }
            set {
                m_struktur = value;
            }
        }

        /// <summary>
        /// Der Modus unter dem die Zuordnung stattfinden
        /// </summary>
        public GeometricAssignmentModes GeometricAssignmentMode {
            get;
            set;
        }

        #endregion

        /// <summary>Prepares the GeometricAssignmentHolder for use
        /// </summary>
        /// <remarks>Prepares the GeometricAssignmentHolder for use; Struktur must be set first prior to any methods
        /// Sets UseRepresentativePoint as the default GeometricAssignmentMode
        /// </remarks>
        public GeometricAssignmentHolder() {
            GeometricAssignmentMode = GeometricAssignmentModes.UseRepresentativePoint;
        }

        /// <summary>Prepares the GeometricAssignmentHolder for use
        /// </summary>
        /// <param name="struktur">Nimmt die Struktur für den Zugriff auf die Elemente entgegen</param>
        /// <remarks>Prepares the GeometricAssignmentHolder for use
        /// Sets UseRepresentativePoint as the default GeometricAssignmentMode
        /// </remarks>
        public GeometricAssignmentHolder( AggregationStructure struktur )
            : this() {
            Struktur = struktur;
        }

        /// <summary>
        /// Speichert die Zuordnung für spätere Wiederherstellung
        /// </summary>
        /// <remarks>
        /// Sammelt die gebrauchsfertigen Bruttogeometrien(wie im Grid angezeigt; nur wenn Feststellung des besten Layers
        /// aktiviert ist: für den bestenLayer) der LayerElemente der Struktur.
        /// Hinweis: Die Bruttogeometrien bleiben auch bei einer Änderung der Werte erhalten (im Gegensatz zu den
        /// Nettogeometrien, die sich dann ändern), aber nicht bei einer Änderung der referenz'üblichen Strukturen
        /// </remarks>
        public void SaveAssignment() {
            // The area-layer and mask cases exclude each other; an area layer is never treated as
            // a mask provider.
            bool bLayerIsAreaLayer = Struktur.RootLayer is ILogicalAreaLayer;
            bool bLayerHasMask = !bLayerIsAreaLayer && Struktur.RootLayer is IMaskProvider;
            // Both operands test the same flag, so this is simply the negation of
            // bLayerIsAreaLayer.
            bool bLayerIsPolygonLayer = !bLayerIsAreaLayer && !bLayerIsAreaLayer;

            var maskprov = Struktur.RootLayer as IMaskProvider;
            SavedAssignments savedAssignments = new SavedAssignments();

            foreach( object key in Struktur.DistrictPropertyStore.StoredKeys ) {
                SavedAssignmentEntry entry = new SavedAssignmentEntry();
                entry.Key = key;
                if( bLayerIsAreaLayer ) {
                    entry.Shape = ((IPolygonBound)Struktur.Elements[key]).Shape;
                    // Area elements with no shape or an empty shape are left out, so no base area
                    // can be assigned to them on restore.
                    if( entry.Shape == null ) {
                        continue;
                    }
                    if( entry.Shape.IsEmpty ) {
                        continue;
                    }
                } else if( bLayerHasMask ) {
                    // The mask is built from the root area keys inside this element, restricted to
                    // cacheable areas within the active mask.
                    IMask mask = maskprov.GetMask( AggregationStructure.GetRootAreaKeysIn( Struktur, key, AggregationStructure.CheckAreaInFlags.CACHEABLE_ONLY | AggregationStructure.CheckAreaInFlags.WITHIN_ACTIVE_MASK ) );
                    entry.Shape = mask.Mask;
                } else if( bLayerIsPolygonLayer ) {
                    entry.Shape = (PolyPolygonF)((IPolygonBound)Struktur.Elements[key]).Shape.ConvexHull;
                }
                savedAssignments.Add( entry );
            }

            // The projection at save time is kept so Restore can transform shapes if the
            // structure's projection changed since.
            savedAssignments.ProjectionSettings = Struktur.ProjectionSettings;

            m_savedAssignments.Push( savedAssignments );
        }

        /// <summary>Restores a previously saved assignment
        /// </summary>
        /// <remarks>Stellt eine gespeicherte Zuordnung wieder her</remarks>
        public void RestoreAssignment( IProgressReporterEx pr ) {
            // The same event object is reused for every progress report, including the final one.
            ProgressEventArgs prEvent = new ProgressEventArgs( null, Assignment_Resources.UebertragenDerZuordnung );
            if( pr != null ) {
                pr.RaiseProgressChanged( prEvent );
            }

            SavedAssignments savedAssignments = m_savedAssignments.Pop();
            IWritableReference refs = Struktur.Reference as IWritableReference;
            // Without multi assignment each base element goes to the first matching saved entry
            // only.
            bool isMultiAssignment = Struktur.Reference.UseMultiAssignment;

            if( refs is ISupportInitialize ) {
                ((ISupportInitialize)refs).BeginInit();
            }

            //@t Geometrien in die derzeitige Datenbasis transformieren, falls die nötig ist
            int iUpdatePercentage = Math.Max( (int)Struktur.BaseLayer.Elements.Count / 100, 50 );
            int refCounter = -1;
            // Shapes are transformed in place, which changes the saved entries themselves; this is
            // done once before the loop.
            if( !ProjectionComparer.Instance.Equals( Struktur.ProjectionSettings, savedAssignments.ProjectionSettings ) ) {
                var projection = ProjectionCache.Instance.Get( savedAssignments.ProjectionSettings, Struktur.ProjectionSettings );
                foreach( SavedAssignmentEntry se in savedAssignments ) {
                    se.Shape = se.Shape.Transform( projection );
                }
            }

            // BeginInit runs before this try; the finally always ends it and marks progress
            // finished, also on cancel.
            try {
                foreach( ILayerElement elem in Struktur.BaseLayer.Elements ) {
                    refCounter++;
                    // refCounter starts at -1 and is incremented first, so the first element
                    // (index 0) always reports.
                    if( pr != null && (refCounter % iUpdatePercentage) == 0 ) {
                        prEvent.Percent = ((refCounter * 100f) / Struktur.BaseLayer.Elements.Count);
                        pr.RaiseProgressChanged( prEvent );
                        // Cancelling aborts with an exception; references already set for earlier
                        // elements are not rolled back here.
                        if( prEvent.Cancel ) {
                            throw new OperationCanceledException();
                        }
                    }

                    var aktuelleZielkeys = new List<object>();
                    foreach( SavedAssignmentEntry se in savedAssignments ) {
                        bool enthalten = false;
                        if( GeometricAssignmentMode == GeometricAssignmentModes.UseTouchingShapes && ((IPolygonBound)elem).Shape.Touches( se.Shape ) ) {
                            enthalten = true;
                        } else if( GeometricAssignmentMode == GeometricAssignmentModes.UseRepresentativePoint && se.Shape.Contains( elem.RepresentativePoint ) ) {
                            enthalten = true;
                        }

                        if( enthalten ) {
                            aktuelleZielkeys.Add( se.Key );
                            if( !isMultiAssignment ) {
                                break;
                            }
                        }
                    }

                    // An element touching no saved shape gets DBNull as its target, so any earlier
                    // assignment is cleared rather than kept.
                    if( !aktuelleZielkeys.Any() ) {
                        aktuelleZielkeys.Add( DBNull.Value );
                    }

                    refs.SetReference( elem.Key, aktuelleZielkeys, ReferenceUpdateMode.ReferenceEditUndoCached );
                }
            } finally {
                prEvent.Finished = true;
                prEvent.Percent = 100;
                if( pr != null ) {
                    pr.RaiseProgressChanged( prEvent );
                }
                if( refs is ISupportInitialize ) {
                    ((ISupportInitialize)refs).EndInit();
                }
            }
        }
    }

    /// <summary>
    /// Discards every progress event, for callers that need a reporter instance but show no
    /// progress.
    /// </summary>
    internal class NullProgressReporter : IProgressReporterEx {
        #region IProgressReporter Members

        public void RaiseProgressChanged( ProgressEventArgs e ) {
        }

        #endregion
    }
}
