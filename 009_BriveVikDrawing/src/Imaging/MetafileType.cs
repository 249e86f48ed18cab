/*
 * Metafile format kinds, numbered from Invalid = 0 through EmfPlusDual = 5.
 */
namespace BriveVik.Drawing.Imaging
{
    public enum MetafileType
    {
        Invalid,
        Wmf,
        WmfPlaceable,
        Emf,
        EmfPlusOnly,
        EmfPlusDual
    }
}
