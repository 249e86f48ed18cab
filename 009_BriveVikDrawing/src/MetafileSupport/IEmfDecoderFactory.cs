/*
 * Factory contract that returns an IEmfDecoder from CreateEmfDecoder.
 */
namespace BriveVik.Drawing.MetafileSupport
{
    public interface IEmfDecoderFactory
    {
        IEmfDecoder CreateEmfDecoder();
    }
}
