/*
 * Decoder contract that plays a metafile described by one PlayMetafileArgs bundle.
 */
using BriveVik.Drawing.Imaging;

namespace BriveVik.Drawing.MetafileSupport
{
    public interface IEmfDecoder
    {
        void PlayMetafile(PlayMetafileArgs a);
    }
}
