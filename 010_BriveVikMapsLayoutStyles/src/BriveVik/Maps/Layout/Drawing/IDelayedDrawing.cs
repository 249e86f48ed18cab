using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;

namespace BriveVik.Maps.Layout.Drawing
{
    /// <summary>
    /// These types can be used to decide prio and ordering of drawing stuff
    /// </summary>
    public enum DelayedDrawingTypes : int
    {
        /// <summary>
        /// Only Symbol items skip ordering and the close-repeat removal.
        /// </summary>
        Symbol = 0,
        Text = 1,
        SymbolWithText = 2,

        /// <summary>
        /// Names used by the vector tile renderer: images are symbols, labeling is text, advanced
        /// labeling is a symbol with its text.
        /// </summary>
        Images = Symbol,
        Labeling = Text,
        AdvancedLabeling = SymbolWithText,
    }

    public static class DelayedDrawingTypesExtensions
    {
        /// <summary>
        /// Text and SymbolWithText return true, and so does any value not named here.
        /// </summary>
        public static bool NeedsOrdering(this DelayedDrawingTypes type)
        {
            switch (type)
            {
                case DelayedDrawingTypes.Symbol:
                    return false;

                default:
                    return true;
            }
            
        }
        public static bool NeedsRemoveCloseRepeats(this DelayedDrawingTypes type)
        {
            switch (type)
            {
                case DelayedDrawingTypes.Symbol:
                    return false;

                default:
                    return true;
            }
        }

        /// <summary>
        /// The dictionary must contain both the Text and the SymbolWithText keys, or the lookup
        /// throws KeyNotFoundException.
        /// </summary>
        public static IEnumerable<T> NeedsBoundboxCheck<T>(this IDictionary<DelayedDrawingTypes,IEnumerable<T>> allItems)
        {
            return allItems[DelayedDrawingTypes.Text].Concat(allItems[DelayedDrawingTypes.SymbolWithText]);
        }

        public static IEnumerable<T> NeedsNoBoundboxCheck<T>(this IDictionary<DelayedDrawingTypes, IEnumerable<T>> allItems)
        {
            // The dictionary must contain the Symbol key.
            return allItems[DelayedDrawingTypes.Symbol];
        }
    }

    /// <summary>
    /// Render objects implement this interface if they support
    /// placement processing. 
    /// The layers (LinearLayer ... PointLayer) have drawing engines that collect IDelayedDrawing 
    /// objects and call the Draw() method in sequence later.
    /// </summary>
    public interface IDelayedDrawing
    {
        /// <summary>
        /// Performs the final drawing of the item 
        /// </summary>
        /// <param name="g">Drawing surface</param>
        void Draw(IGraphics g);

        /// <summary>
        /// Set of simplified polygons that is used for fast culling algorithm
        /// on text drawing
        /// </summary>
        PointF[][] PaddedBoundingBoxPolygons();

        /// <summary>
        /// Set of simplified polygons that is used for fast culling algorithm
        /// </summary>
        PointF[][] CullingBoundingBoxPolygons();

        /// <summary>
        /// Optional key that is used to determine if the same instance has been drawn.
        /// Key is unique in respect to the instance's collection usage.
        /// </summary>
        string Key { get; }

        /// <summary>
        /// Threshold used when removing close repeats of the same Key.
        /// </summary>
        float MinFactorToDiameterToRepeat { get; }

        /// <summary>
        /// Optional value that indicates the <see cref="DelayedDrawingList"/>'s
        /// sorting position. If lists are merged they get sorted by this key.
        /// </summary>
        int SortIndex { get; }

        /// <summary>
        /// If set then the drawing code may return additional information
        /// about drawn stuff. This flag allows to control if the additional
        /// information is being generated of the draw calls
        /// </summary>
        bool OutputTileInfos { set; }
    }
}
