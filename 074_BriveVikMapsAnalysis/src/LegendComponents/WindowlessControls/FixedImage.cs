using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.IO;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;

namespace BriveVik.Maps.Analysis.LegendComponents.WindowlessControls {
    /// <summary>
    /// Stellt ein unverschiebbares Bild dar.
    /// </summary>
    public class FixedImage : ImageElement, ISubordinateComponent {
        /// <summary>
        /// Registers the type with the localized property description provider once, before any
        /// instance is shown in a property grid.
        /// </summary>
        static FixedImage() {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(FixedImage));
        }
        public FixedImage() : base() {
        }

        /// <summary>
        /// Always locked, so the image cannot be dragged by the user.
        /// </summary>
        public override MoveMode MoveMode {
            get { return MoveMode.Locked; }
        }

        /// <summary>
        /// Am Location-Rechteck nicht clippen.
        /// </summary>
        protected override bool ClipAtLocation {
            get { return false; }
        }

        /// <summary>
        /// Wird das Image nach <see cref="WindowlessComponent.Dispose()"/> disposed?
        /// </summary>
        public bool DisposeImageAtDispose { get; set; }

        /// <summary>
        /// Gibt das Image frei, sofern die Komponente gelöscht ist.
        /// </summary>
        public void DisposeImage() {
            // Only a deleted component gives up its image; calling this on a live component does
            // nothing.
            if(!Deleted) return;
            if(Img == null) return;
            SetImageCore(null);
        }

        /// <summary>
        /// The base is disposed first, so the component is already deleted when DisposeImage runs
        /// and the image can be released.
        /// </summary>
        public override void Dispose() {
            base.Dispose();
            if(DisposeImageAtDispose) DisposeImage();
        }
    }
}
