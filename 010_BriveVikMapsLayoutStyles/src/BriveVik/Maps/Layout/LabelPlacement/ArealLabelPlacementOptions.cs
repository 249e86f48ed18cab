using BriveVik.Common.Graphics.Labelling;

namespace BriveVik.Maps.Layout.LabelPlacement {
    /// <summary>
    /// Options for labels placed inside polygons. LabelPartialPolygons is false unless set.
    /// </summary>
    public class ArealLabelPlacementOptions {
        /// <summary>
        /// Legt fest, welche Orientierung das Label nimmt, wenn für ein Polygon ein Label gefunden wird.
        /// Zur Verfügung stehen die Orientierungen IndividuallyOriented(Polygon-individuell) und
        /// LayerOriented (einheitlich für alle Polygone eines Layers).
        /// </summary>
        public ArealLabelRotationModes ArealLabelRotationMode { get; set; }

        /// <summary>
        /// Wenn für ein Polygon kein möglichst große zentrierte Ellipse gefunden werden kann,
        /// in die das Label reinpasst, kann legt diese Einstellung fest, ob auch um Polygonecken
        /// oder -Bereiche herumgeschrieben werden soll.
        /// </summary>
        public bool LabelPartialPolygons { get; set; }
    }

}
