/*
 * Defines border-type ID ranges: Outline shares 0 with First, areas run 1–20, topo runs 9000–9999
 * and free runs 20000–30000, with LastAreaSpecialBorder at 8991.
 */
namespace BriveVik.BrinoVik
{
    public class SpecialBorderTypes
    {
        public const ushort First = 0;
        public const ushort Outline = 0;
        public const ushort FirstArea = 1;
        public const ushort LastArea = 20;
        public const ushort LastAreaSpecialBorder = 0x231f;
        public const ushort FirstTopo = 0x2328;
        public const ushort LastTopo = 0x270f;
        public const ushort FirstFree = 0x4e20;
        public const ushort LastFree = 0x7530;
    }
}
