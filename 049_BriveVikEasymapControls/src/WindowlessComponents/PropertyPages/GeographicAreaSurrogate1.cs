/*
 * Exposes a geographic area's projection and its scale for areas without a projection as
 * property-grid rows, holding the chosen projection as a pending value until Commit. The
 * constructor copies the area's current projection into that pending field. Setting
 * ProjectionSettings changes only the copy and raises HasModificationsChanged. HasModifications
 * and Commit compare the copy with the area's projection through a comparer built from the area's
 * lat/lon bounds, and Commit reprojects through the area's CmdProjectGeo command when they differ.
 * The meter scale row, by contrast, writes straight to the area.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Generic;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.TypeConverter;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages {
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    public class GeographicAreaSurrogate1 : GenericSurrogate, ICommitablePage {
        static GeographicAreaSurrogate1() {
            // Runs once, before the first instance is built, so the type is registered with the
            // description provider before a grid first describes one.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(GeographicAreaSurrogate1));
        }

        public GeographicAreaSurrogate1(GeographicArea ga)
            : base(ga) {
            m_ga = ga;
            // The pending value starts as the area's own projection, so a freshly opened page has
            // nothing to commit.
            m_projection = m_ga.ProjectionSettings;
        }

        private GeographicArea m_ga;
        private SpatialReference m_projection;

        /// <summary>
        /// Returns RectangleF.Empty when the area has no projection object. Otherwise it transforms
        /// the default viewport bounds with that projection and clips them to the world range.
        /// </summary>
        private RectangleF LatLonBounds {
            get {
                if(m_ga.ProjectionObject == null) {
                    return RectangleF.Empty;
                }

                var bounds = m_ga.DefaultIntendedViewport.Bounds;
                bounds = m_ga.ProjectionObject.TransformBounds(@bounds);
                // For example, a transformed box with x from 170 to 200 keeps 170 to 180, and a
                // box with no overlap becomes empty.
                bounds.Intersect(new RectangleF(-180.0f, -90.0f, 360.0f, 180.0f));

                return bounds;
            }
        }

        private bool ShowProjection {
            // Both conditions are needed because Commit uses the area's projection and calls the
            // reproject command.
            get { return m_ga.ProjectionObject != null && GetReprojectCommand() != null; }
        }

        [CategoryProjektion]
        [LTPropertyResAttribute("Projektion", Order = 40, Condition = "ShowProjection")]
        [TypeConverter(typeof(DisplayProjectionTypeConverter))]
        [LatLonBoundsRectFPropertyAttribute("LatLonBounds")]
        public SpatialReference ProjectionSettings {
            get { return m_projection; }
            set {
                // The reference check keeps the event from firing when the grid writes back the
                // same object.
                if(m_projection == value) {
                    return;
                }

                m_projection = value;
                RaiseHasModificationsChanged();
            }
        }

        private bool ShowUsedCoordinateSystem {
            get { return ShowProjection && ShowExtendedProperties; }
        }

        [CategoryProjektion]
        [LTPropertyResAttribute("VerwendetesKoordinatensystem", Order = 41, Condition = "ShowUsedCoordinateSystem")]
        [TypeConverter(typeof(ProjectionConverter))]
        public SpatialReference UsedCoordinateSystem {
            // A read-only view of the same pending value, shown through a different converter.
            get { return m_projection; }
        }

        private bool ShowCoordinatesPerMeterForMissingProj {
            // This row is the counterpart of ShowProjection's first test: it appears only when the
            // area has no projection object.
            get { return m_ga.ProjectionObject == null; }
        }

        [CategoryKoordinaten]
        [LTPropertyResAttribute("MeterProKoordinaten", Order = 41, Condition = "ShowCoordinatesPerMeterForMissingProj")]
        public double MeterPerCoordinatesForMissingProj {
            // The area stores coordinates per meter, and the row shows the reciprocal. A stored
            // 0.5 shows as 2.0, and entering 4.0 stores 0.25.
            get { return 1.0 / m_ga.CoordinatesPerMeterForMissingProj; }
            set {
                if(value != MeterPerCoordinatesForMissingProj) {
                    m_ga.CoordinatesPerMeterForMissingProj = 1.0 / value;
                }
            }
        }

        protected override bool ShowComment {
            get { return true; }
        }

        private CmdProjectGeo GetReprojectCommand() {
            // Returns the first CmdProjectGeo among the area's commands, or null when there is
            // none.
            return m_ga.Commands.Where(_cmd => _cmd is CmdProjectGeo).Cast<CmdProjectGeo>().FirstOrDefault();
        }

        #region ICommitablePage Members

        public bool Commit() {
            // The same bounds-based comparer is built in HasModifications, so both methods judge a
            // change the same way.
            var exactEqualityComparer = new ProjectionAffineEqualityComparer(LatLonBounds);

            // Nothing happens when either projection is null or the two compare equal, and the
            // method still returns true.
            if(m_projection != null && m_ga.ProjectionSettings != null && !exactEqualityComparer.Equals(m_ga.ProjectionSettings, m_projection)) {
                var newSettings = m_projection.SettingsCopy;
                // The copied settings lose their Caption entry before the pending reference is
                // rebuilt from them.
                newSettings.Remove("Caption");

                m_projection = SpatialReference.FromSettings(newSettings);
                var geoLayers = LTComponentHelper.FindByType<GeographicLayer>(m_ga, false);

                // The destination is looked up among the area's GeographicLayer components with
                // the same comparer, and it may differ from the rebuilt reference.
                var destination = DisplayProjectionTypeConverter.TryGetNativeSpatialReference(m_projection, geoLayers, exactEqualityComparer);

                var referenceLocation = m_ga.DefaultIntendedViewport.Pivot;
                PointF lonLet = ProjectionCache.Instance.Get(m_ga.ProjectionSettings, SpatialReference.LatLonWGS84).Transform(referenceLocation);
                var newLocation = ProjectionCache.Instance.Get(SpatialReference.LatLonWGS84, destination).Transform(lonLet);
                var origin = ProjectionCache.Instance.Get(SpatialReference.LatLonWGS84, destination).Transform(PointF.Empty);
                var delta = ProjectionCache.Instance.Get(SpatialReference.LatLonWGS84, destination).Transform(new PointF(10.0f, 10.0f));

                var win32 = m_ga.Control as IWin32Window;
                var reproject = GetReprojectCommand();
                reproject.Destination = destination;
                // Update runs before Enabled is read, so the enabled state reflects the newly set
                // destination.
                reproject.Update(win32);

                if(reproject.Enabled) {
                    // If the command is not enabled, the area keeps its projection.
                    reproject.ExecuteAsync(win32, false).AssertCompleted();
                }

                // When a different destination was chosen, the pending value is reset to whatever
                // projection the area now reports.
                if(m_projection != destination) {
                    m_projection = m_ga.ProjectionSettings;
                }
            }

            return true;
        }

        public bool HasModifications() {
            var exactEqualityComparer = new ProjectionAffineEqualityComparer(LatLonBounds);

            // A null area projection always yields false. Otherwise the comparer decides,
            // including when the pending value is null.
            if(m_ga.ProjectionSettings != null && !exactEqualityComparer.Equals(m_ga.ProjectionSettings, m_projection)) {
                return true;
            }

            return false;
        }

        #endregion

        #region Additional events

        public event EventHandler HasModificationsChanged;

        /// <summary>
        /// Raised only from the ProjectionSettings setter. Subscribers are notified synchronously
        /// on the calling thread.
        /// </summary>
        protected void RaiseHasModificationsChanged() {
            if(HasModificationsChanged != null) {
                HasModificationsChanged(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
