using BriveVik.Drawing;

namespace BriveVik.Maps.Layout.LabelPlacement {
    /// <summary>
    /// Options for point labels. Both flags are false and LabelDistance is empty unless set.
    /// </summary>
    public class PointLabelPlacementOptions {

        /// <summary>
        /// Legt fest, welche Ausrichtung beim Platzieren von Labels eigentlich anfangs relativ zum Ankerpunkt verwendet wird.
        /// </summary>
        public AnchorStyles DefaultAnchor { get; set; }


        /// <summary>
        /// Legt den Abstand des Labels vom Zeichenelement fest.
        /// </summary>
        public SizeF LabelDistance { get; set; }


        /// <summary>
        /// Legt fest, ob bei platzierungskonflikten ("Wer soll abgelehnt werden?") versucht wird das Label anders zu positionieren,
        /// sodass möglichst wenig andere Labels/Objekte verdeckt werden.
        /// <see cref="DefaultAnchor"/> wird dabei zuerst ignoriert und wenn sie platzierbar ist, genommen.
        /// </summary>
        public bool DoConflictResolution { get; set; }


        /// <summary>
        /// Legt fest, ob bei der Konflikt-Auflösung die Lage Labels, die zentriert zum Punkt abgebildet werden, bevorzugt werden
        /// </summary>
        public bool AllowCenter { get; set; }

    }
}
