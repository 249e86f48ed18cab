// Stand-in for stdole.IPictureDisp from the OLE automation interop assembly (stdole.dll).
// Only the interface itself is used (as the type of ImageElement.Picture in the add-in API); its
// identity is the standard OLE picture dispinterface, so a picture object made by
// AxHost.GetIPictureDispFromPicture can be cast to it where COM is available.
using System.Runtime.InteropServices;

namespace stdole
{
    [ComImport]
    [Guid("7BF80981-BF32-101A-8BBB-00AA00300CAB")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPictureDisp
    {
    }
}
