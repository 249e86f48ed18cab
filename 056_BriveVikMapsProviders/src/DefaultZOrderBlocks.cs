/*
 * Defines the numeric z-order blocks for map layers, ordered from Background at 0 up to Foreground
 * at int.MaxValue, and picks a default block for a logical layer from the layer interface it
 * implements.
 */
namespace BriveVik.Maps.Providers
{
    public static class DefaultZOrderBlocks
    {
        /// <summary>
        /// int.MaxValue keeps Foreground above every other block; adding an offset to it would
        /// overflow.
        /// </summary>
        public const int Foreground = int.MaxValue;
        public const int Background = 0; // Previously called Vordergrund
        public const int BeforeBackground = 100; // Previously called Vordergrund-Artefakte
        public const int BehindAreal = 500; // Previously called Background-Artefakte
        public const int Areal = 1000;
        public const int ArealAnalyses = 1100; // present were bikerouting anlyses to the "Areal-Block"
        public const int BeforeAreal = 1500;
        public const int BehindLinear = 1800;
        public const int Linear = 2000;
        public const int LinearAnalyses = 2100; // present were bikerouting anlyses to the "Linear-Block"
        public const int BeforeLinear = 2500;
        public const int Punctiform = 4000;
        public const int BeforePunctiform = 4500;
        public const int ArealLabelling = 5000;
        public const int LinearLabelling = 5100;
        public const int PunctiformLabelling = 5200;
        public const int BeforeLabelling = 5500;
        public const int PunctiformAnalyses = 6000;
        public const int BeforeAllOther = 10000; // Vor Vordergrundartefakten
        /// <summary>
        /// Evaluates to 1500, the same value as BeforeAreal.
        /// </summary>
        public const int Default = Areal + 500;

        /// <summary>
        /// Checks run in the order shown and the first matching interface wins, so a layer
        /// implementing both ILogicalAreaLayer and ILogicalBorderLayer gets Areal (1000).
        /// </summary>
        public static int GetDefaultValue(ILogicalLayer l)
        {
            if (l is ILogicalAreaLayer)
                return Areal;
            if (l is ILogicalBorderLayer)
                return Linear;
            if (l is ILogicalAreatextLayer)
                return ArealLabelling;
            if (l is ILogicalBordertextLayer)
                return LinearLabelling;
            if (l is ILogicalPointLayer)
                return Punctiform;
            if (l is ILogicalAreasymbolLayer)
                return Punctiform;
            if (l is ILogicalDecorationLayer)
                return Punctiform;

            // An unmatched layer type, including null, trips the assertion and then falls back to
            // Default.
            BriveVik.Common.Logging.TraceHelper.Assert(false);

            return Default;
        }
    }
}
