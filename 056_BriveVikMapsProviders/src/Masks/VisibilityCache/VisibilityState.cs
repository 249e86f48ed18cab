using System.ComponentModel;

namespace BriveVik.Maps.Providers.Masks.VisibilityCache
{
    /// <summary>
    /// Byte-sized and zero by default, so new cache entries start out as Unknown.
    /// </summary>
    [DefaultValue(VisibilityState.Unknown)]
    public enum VisibilityState: byte
    {
		Unknown = 0,
		True = 1,
		False = 2,

		// Other names the callers use for the values above: not yet in the cache, visible, not visible.
		Invalid = Unknown,
		NotInMemory = Unknown,
		Visible = True,
		Invisible = False
	}
}
