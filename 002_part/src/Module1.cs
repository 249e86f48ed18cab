/*
 * Bridges native COM/ATL objects to managed Easymap objects. Each method receives a raw pointer,
 * finds GCHandle-backed slots or window handles at fixed byte offsets, and forwards the call to
 * the hosted EasymapControl, its events object, an application object or a preview control.
 * Methods that take an interface pointer (dp, dq, dr, ds, dt, du, ea, eb) first subtract a fixed
 * amount to get back to the CEasyMapControl base, then reach the shared state there. That state
 * includes the flags word at 148, the freeze counter at 144, window handles at 156, 168 and 192,
 * and the byte at 244. Setup and teardown (buo/bup, btd) create and release these slots in
 * mirrored order, and bzh/bzi allocate and free the GCHandle behind each slot.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using ATL;
using Easymap.AddIn;
using Easymap.AppLoader;

internal unsafe partial class Module1
{
  /// <summary>
  /// Tears down the managed side of a CEasyMapControl. The byte at 244 is set to 1 only by the
  /// file-load methods bue/bug and cleared by btk. So the current document is closed here only if
  /// the control loaded it itself, not if a caller supplied it. The document is detached from the
  /// control before it is closed, and any exception from closing is swallowed so that the rest of
  /// the teardown still runs.
  /// </summary>
  internal static void btd(CEasyMapControl* h)
  {
    CEasyMapControl* control;
    if (*(sbyte*)((nint)h + 244) != 0)
    {
      control = (CEasyMapControl*)((nint)h + 232);
      if ((object)(Module1.bzl((ek*)control)).Document != null)
      {
        Easymap.AddIn.Document document = Module1.bzl((ek*)control).Document;
        Module1.bzl((ek*)control).BeginDestroy();
        Module1.bzl((ek*)control).Document = (Document)null;
        try
        {
          // Clearing Modified first means Close is never handed a document that is still flagged
          // as changed.
          document.Modified = false;
          document.Close();
        }
        catch (Exception)
        {
        }
      }
    }
 
    // Slot 236 holds the events object and slot 232 the EasymapControl. The handle events are
    // unhooked before the events object is disposed, so the control cannot call into a disposed
    // handler.
    control = (CEasyMapControl*)((IntPtr)(void*)h + 236);
    CEasyMapControl* of = (CEasyMapControl*)((IntPtr)(void*)h + 232);
    ((Control)Module1.bzl((ek*)of)).HandleCreated -= new EventHandler(Module1.bzp((el*)control).OnHandleCreated);
    ((Control)Module1.bzl((ek*)of)).HandleDestroyed -= new EventHandler(Module1.bzp((el*)control).OnHandleDestroyed);
    // The events object's pointer back to this native control is cleared before disposal, so
    // nothing can use it after the native object goes away.
    Module1.bzq((el*)control).m_pControl = 0;
    if (Module1.bzp((el*)control) is IDisposable disposable1)
      disposable1.Dispose();
    Module1.bzo((el*)control, null);
    // The control is disposed last and its slot is then set to null. This mirrors the creation
    // order in reverse.
    IDisposable disposable2 = Module1.bzk((ek*)of);
    if (disposable2 != null)
      disposable2.Dispose();
    Module1.bzj((ek*)of, (EasymapControl) null);
  }

  internal static int btf(CEasyMapControl* h, ATL_DRAWINFO* di) => 0;

  /// <summary>
  /// Lets the ATL base at offset 80 handle the message first and keeps its result. Then, if bit 4
  /// of the flags word is set and keyboard focus is not inside the window at 156, it moves focus to
  /// the window at 192.
  /// </summary>
  internal static int btg(
    CEasyMapControl* h,
    uint uMsg,
    uint wParam,
    int lParam,
    int* bHandled)
  {
    int num = Module1.chn((CComControlBase*)((IntPtr)(void*)h + 80), uMsg, wParam, lParam, bHandled);
    if ((*(int*)((IntPtr)(void*)h + 148) & 4) != 0)
    {
      HWND__* hwnd = GetFocus();
      if (IsChild((HWND__*)*(int*)((IntPtr)(void*)h + 156), hwnd) == 0)
        SetFocus((HWND__*)*(int*)((IntPtr)(void*)h + 192));
    }
    return num;
  }

  /// <summary>
  /// h points 24 bytes into the object, so the base is recovered by subtracting 24, unless h is
  /// null. The window at 168 is then resized to the new position rectangle and kept at 0,0. For
  /// example, a rect of left 10, top 20, right 110, bottom 70 gives a width of 100 and a height of
  /// 50.
  /// </summary>
  internal static int bth(CEasyMapControl* h, tagRECT* prcPos, tagRECT* prcClip)
  {
    CEasyMapControl* h1 = (CEasyMapControl*) null;
    if ((IntPtr)(void*)h != IntPtr.Zero)
      h1 = (CEasyMapControl*)((IntPtr)(void*)h - 24);
    Module1.cgh((CComControlBase*)((IntPtr)(void*)h1 + 80), prcPos, prcClip);
    SetWindowPos((HWND__*)*(int*)((IntPtr)(void*)h + 168), (HWND__*) null, 0, 0, *(int*)((IntPtr)(void*)prcPos + 8) - *(int*)((IntPtr)(void*)prcPos + 0), *(int*)((IntPtr)(void*)prcPos + 12) - *(int*)((IntPtr)(void*)prcPos + 4), 20U);
    return 0;
  }

  /// <summary>
  /// Writes 0 when there is no document. Otherwise it writes an IDispatch pointer whose reference,
  /// as GetIDispatchForObject documents, belongs to the caller. The pointer is narrowed to 32 bits.
  /// </summary>
  internal static int btj(CEasyMapControl* h, IDocument** pVal)
  {
    CEasyMapControl* control = (CEasyMapControl*)((IntPtr)(void*)h + 232);
    if ((object) Module1.bzl((ek*)control).Document == null)
    {
      *(int*)pVal = 0;
    }
    else
    {
      IntPtr dispatch = Marshal.GetIDispatchForObject((object) Module1.bzl((ek*)control).Document);
      *(int*)pVal = (int)dispatch.ToPointer();
    }
    return 0;
  }

  /// <summary>
  /// Handing in a document from outside clears the byte at 244. Because of that, btd will not close
  /// this document on teardown.
  /// </summary>
  internal static int btk(CEasyMapControl* h, IDocument* pVal)
  {
    *(sbyte*)((IntPtr)(void*)h + 244) = (sbyte) 0;
    if (pVal == null)
    {
      Module1.bzl((ek*)((IntPtr)(void*)h + 232)).Document = (Document) null;
    }
    else
    {
      Easymap.AddIn.Document objectForIunknown = (Easymap.AddIn.Document) Marshal.GetObjectForIUnknown((IntPtr) pVal);
      Module1.bzl((ek*)((IntPtr)(void*)h + 232)).Document = objectForIunknown;
    }
    return 0;
  }

  /// <summary>
  /// Same pattern as btj, but for the control's Sheet: a null sheet gives 0, otherwise a
  /// caller-owned IDispatch pointer.
  /// </summary>
  internal static int btl(CEasyMapControl* h, ISheet** pVal)
  {
    CEasyMapControl* control = (CEasyMapControl*)((IntPtr)(void*)h + 232);
    if ((object) Module1.bzl((ek*)control).Sheet == null)
    {
      *(int*)pVal = 0;
    }
    else
    {
      IntPtr dispatch = Marshal.GetIDispatchForObject((object) Module1.bzl((ek*)control).Sheet);
      *(int*)pVal = (int)dispatch.ToPointer();
    }
    return 0;
  }

  /// <summary>
  /// A null pointer clears the Sheet. Otherwise the COM object is wrapped and cast to Sheet, and
  /// assigning it replaces the current sheet.
  /// </summary>
  internal static int btm(CEasyMapControl* h, ISheet* pVal)
  {
    if (pVal == null)
    {
      Module1.bzl((ek*)((IntPtr)(void*)h + 232)).Sheet = (Sheet) null;
    }
    else
    {
      Easymap.AddIn.Sheet objectForIunknown = (Easymap.AddIn.Sheet) Marshal.GetObjectForIUnknown((IntPtr) pVal);
      Module1.bzl((ek*)((IntPtr)(void*)h + 232)).Sheet = objectForIunknown;
    }
    return 0;
  }

  /// <summary>
  /// Read-only access to the control's Events object, with the same null-to-0 rule as the other
  /// getters.
  /// </summary>
  internal static int btn(CEasyMapControl* h, IEMCtlEvents** pVal)
  {
    CEasyMapControl* control = (CEasyMapControl*)((IntPtr)(void*)h + 232);
    if ((object) Module1.bzl((ek*)control).Events == null)
    {
      *(int*)pVal = 0;
    }
    else
    {
      IntPtr dispatch = Marshal.GetIDispatchForObject((object) Module1.bzl((ek*)control).Events);
      *(int*)pVal = (int)dispatch.ToPointer();
    }
    return 0;
  }

  internal static int bto(CEasyMapControl* h)
  {
    Module1.bzl((ek*)((IntPtr)(void*)h + 232)).UpdateView();
    return 0;
  }

  /// <summary>
  /// The getter and setter pairs from here to buc map bool to short as 1 or 0. The setters treat
  /// any non-zero short as true, so -1 and 1 both enable.
  /// </summary>
  internal static int btp(CEasyMapControl* h, short* pVal)
  {
    *pVal = (short) (Module1.bzl((ek*)((IntPtr)(void*)h + 232)).ReadOnly ? 1 : 0);
    return 0;
  }

  internal static int btq(CEasyMapControl* h, short pVal)
  {
    int num = pVal != 0 ? 1 : 0;
    Module1.bzl((ek*)((IntPtr)(void*)h + 232)).ReadOnly = num != 0;
    return 0;
  }

  /// <summary>
  /// Besides reading ShowTabs, a non-null out pointer sets bit 64 in the flags word at 148.
  /// </summary>
  internal static int btr(CEasyMapControl* h, short* pVal)
  {
    if (pVal != null)
      *(int*)((IntPtr)(void*)h + 148) |= 64;
    *pVal = (short) (Module1.bzl((ek*)((IntPtr)(void*)h + 232)).ShowTabs ? 1 : 0);
    return 0;
  }

  internal static int bts(CEasyMapControl* h, short pVal)
  {
    int num = pVal != 0 ? 1 : 0;
    Module1.bzl((ek*)((IntPtr)(void*)h + 232)).ShowTabs = num != 0;
    return 0;
  }

  internal static int btt(CEasyMapControl* h, short* pVal)
  {
    *pVal = (short) (Module1.bzl((ek*)((IntPtr)(void*)h + 232)).ShowToolbar ? 1 : 0);
    return 0;
  }

  internal static int btu(CEasyMapControl* h, short pVal)
  {
    int num = pVal != 0 ? 1 : 0;
    Module1.bzl((ek*)((IntPtr)(void*)h + 232)).ShowToolbar = num != 0;
    return 0;
  }

  internal static int btv(CEasyMapControl* h, short* pVal)
  {
    *pVal = (short) (Module1.bzl((ek*)((IntPtr)(void*)h + 232)).ShowProperties ? 1 : 0);
    return 0;
  }

  internal static int btw(CEasyMapControl* h, short pVal)
  {
    int num = pVal != 0 ? 1 : 0;
    Module1.bzl((ek*)((IntPtr)(void*)h + 232)).ShowProperties = num != 0;
    return 0;
  }

  internal static int btx(CEasyMapControl* h, short* pVal)
  {
    *pVal = (short) (Module1.bzl((ek*)((IntPtr)(void*)h + 232)).ShowSaveAsButton ? 1 : 0);
    return 0;
  }

  internal static int bty(CEasyMapControl* h, short pVal)
  {
    int num = pVal != 0 ? 1 : 0;
    Module1.bzl((ek*)((IntPtr)(void*)h + 232)).ShowSaveAsButton = num != 0;
    return 0;
  }

  internal static int btz(CEasyMapControl* h, short* pVal)
  {
    *pVal = (short) (Module1.bzl((ek*)((IntPtr)(void*)h + 232)).Selectable ? 1 : 0);
    return 0;
  }

  internal static int bua(CEasyMapControl* h, short pVal)
  {
    int num = pVal != 0 ? 1 : 0;
    Module1.bzl((ek*)((IntPtr)(void*)h + 232)).Selectable = num != 0;
    return 0;
  }

  internal static int bub(CEasyMapControl* h, short* pVal)
  {
    *pVal = (short) (Module1.bzl((ek*)((IntPtr)(void*)h + 232)).ShowWorkspace ? 1 : 0);
    return 0;
  }

  internal static int buc(CEasyMapControl* h, short pVal)
  {
    int num = pVal != 0 ? 1 : 0;
    Module1.bzl((ek*)((IntPtr)(void*)h + 232)).ShowWorkspace = num != 0;
    return 0;
  }

  /// <summary>
  /// Sets the byte at 244 before loading, so btd will later close the document this call opens. A
  /// null license pointer passes a null collection through. The file name is copied from a
  /// NUL-terminated UTF-16 string.
  /// </summary>
  internal static int bue(CEasyMapControl* h, char* filename, IRuntimeLicenseCollection* licenses)
  {
    *(sbyte*)((IntPtr)(void*)h + 244) = (sbyte) 1;
    RuntimeLicenseCollection objectForIunknown = (RuntimeLicenseCollection) null;
    if ((IntPtr)(void*)licenses != IntPtr.Zero)
      objectForIunknown = (RuntimeLicenseCollection) Marshal.GetObjectForIUnknown((IntPtr) licenses);
    Module1.bzl((ek*)((IntPtr)(void*)h + 232)).BeginLoadFromFileLicensed(new string(filename), objectForIunknown);
    return 0;
  }

  /// <summary>
  /// Same as bue, except that it calls LoadFromFileLicensed rather than the Begin-prefixed variant.
  /// </summary>
  internal static int bug(CEasyMapControl* h, char* filename, IRuntimeLicenseCollection* licenses)
  {
    *(sbyte*)((IntPtr)(void*)h + 244) = (sbyte) 1;
    RuntimeLicenseCollection objectForIunknown = (RuntimeLicenseCollection) null;
    if ((IntPtr)(void*)licenses != IntPtr.Zero)
      objectForIunknown = (RuntimeLicenseCollection) Marshal.GetObjectForIUnknown((IntPtr) licenses);
    Module1.bzl((ek*)((IntPtr)(void*)h + 232)).LoadFromFileLicensed(new string(filename), objectForIunknown);
    return 0;
  }

  internal static void bui(dx* h) => Module1.cbd((eh*)h);

  internal static void buj(ed* h) => Module1.cbi((ei*)h);

  /// <summary>
  /// Reads the 32-bit value 16 bytes in. Zero means there is nothing to hand to clp, so the method
  /// returns early.
  /// </summary>
  internal static void bul(ef* h)
  {
    uint num = (uint) *(int*)((IntPtr)(void*)h + 4 + 12);
    if (num == 0U)
      return;
    Module1.clp(num);
  }

  /// <summary>
  /// Builds the preview's managed control. It stores a new EasymapControl in the slot at 32, sets
  /// its display defaults, and calls CreateControl so the window handle exists before any caller
  /// asks for it. It then creates the events object in the slot at 36 and gives it a pointer back
  /// to this native object.
  /// </summary>
  internal static int buo(CEasyMapPrv* h)
  {
    CEasyMapPrv* control = (CEasyMapPrv*)((IntPtr)(void*)h + 32);
    Module1.bzj((ek*)control, new EasymapControl());
    Module1.bzl((ek*)control).ShowTabs = true;
    Module1.bzl((ek*)control).ShowProperties = false;
    Module1.bzl((ek*)control).ReadOnly = true;
    Module1.bzl((ek*)control).Selectable = false;
    Module1.bzl((ek*)control).ShowToolbar = true;
    ((Control)Module1.bzl((ek*)control)).CreateControl();
    CEasyMapPrv* ceasyMapPrv = (CEasyMapPrv*)((IntPtr)(void*)h + 36);
    Module1.caa((kh*)ceasyMapPrv, new CEasyMapPrvEvents());
    Module1.cac((kh*)ceasyMapPrv).m_pControl = h;
    return 0;
  }

  /// <summary>
  /// Reverses buo in mirrored order: clear the events back-pointer, dispose and null the events
  /// object, then dispose and null the control.
  /// </summary>
  internal static void bup(CEasyMapPrv* h)
  {
    CEasyMapPrv* ceasyMapPrv = (CEasyMapPrv*)((IntPtr)(void*)h + 36);
    Module1.cac((kh*)ceasyMapPrv).m_pControl = (CEasyMapPrv*) null;
    if (Module1.cab((kh*)ceasyMapPrv) is IDisposable disposable1)
      disposable1.Dispose();
    Module1.caa((kh*)ceasyMapPrv, (CEasyMapPrvEvents) null);
    CEasyMapPrv* control = (CEasyMapPrv*)((IntPtr)(void*)h + 32);
    IDisposable disposable2 = Module1.bzk((ek*)control);
    if (disposable2 != null)
      disposable2.Dispose();
    Module1.bzj((ek*)control, (EasymapControl) null);
  }

  /// <summary>
  /// Returns the control's window handle as a 32-bit int. Reading Handle creates the handle if it
  /// does not exist yet.
  /// </summary>
  internal static int buq(CEasyMapPrv* h, HWND__** pHwnd)
  {
    *(int*)pHwnd = ((Control)Module1.bzl((ek*)((IntPtr)(void*)h + 24))).Handle.ToInt32();
    return 0;
  }

  /// <summary>
  /// Always returns the COM not-implemented HRESULT (E_NOTIMPL).
  /// </summary>
  internal static int bur(CEasyMapPrv* h, int fEnterMode) => -2147467263;

  /// <summary>
  /// Returns 1 (S_FALSE) and leaves phwnd untouched when the control lacks focus. Only when it has
  /// focus does it write the handle and return 0.
  /// </summary>
  internal static int but(CEasyMapPrv* h, HWND__** phwnd)
  {
    CEasyMapPrv* control = (CEasyMapPrv*)((IntPtr)(void*)h + 20);
    if (!((Control)Module1.bzl((ek*)control)).Focused)
      return 1;
    *(int*)phwnd = ((Control)Module1.bzl((ek*)control)).Handle.ToInt32();
    return 0;
  }

  /// <summary>
  /// Maps Control.Focus() to an HRESULT: success gives 0, failure gives 1.
  /// </summary>
  internal static int buu(CEasyMapPrv* h) => !((Control)Module1.bzl((ek*)((IntPtr)(void*)h + 20))).Focus() ? 1 : 0;

  /// <summary>
  /// The native RECT holds left, top, right and bottom at offsets 0, 4, 8 and 12. FromLTRB turns
  /// these into width and height. For example, 0,0,200,100 gives a 200 by 100 bounds.
  /// </summary>
  internal static int buv(CEasyMapPrv* h, tagRECT* prc)
  {
    ((Control)Module1.bzl((ek*)((IntPtr)(void*)h + 20))).Bounds = Rectangle.FromLTRB(*(int*)((IntPtr)(void*)prc + 0), *(int*)((IntPtr)(void*)prc + 4), *(int*)((IntPtr)(void*)prc + 8), *(int*)((IntPtr)(void*)prc + 12));
    return 0;
  }

  /// <summary>
  /// Has nothing to do when no document is attached. Otherwise it detaches the document first,
  /// clears Modified, and closes it, ignoring any exception.
  /// </summary>
  internal static int buy(CEasyMapPrv* h)
  {
    CEasyMapPrv* control = (CEasyMapPrv*)((IntPtr)(void*)h + 20);
    Easymap.AddIn.Document document = Module1.bzl((ek*)control).Document;
    if ((object)document == null)
      return 0;
    Module1.bzl((ek*)control).Document = (Easymap.AddIn.Document) null;
    try
    {
      document.Modified = false;
      document.Close();
    }
    catch (Exception)
    {
    }
    return 0;
  }

  /// <summary>
  /// Counts UTF-16 units up to the terminating NUL to get the length, and a null path gives 0. For
  /// example, "a.emp" yields 5. The pointer and length are then passed to cay on the sub-object at
  /// offset 12.
  /// </summary>
  internal static int buz(CEasyMapPrv* h, char* pszFilePath, uint grfMode)
  {
    int num;
    if ((IntPtr)(void*)pszFilePath == IntPtr.Zero)
    {
      num = 0;
    }
    else
    {
      char* chPtr1 = pszFilePath;
      while (*chPtr1 != '\0')
        ++chPtr1;
      num = (int) (chPtr1 - pszFilePath);
    }
    Module1.cay((al*)((IntPtr)(void*)h + 12), pszFilePath, num);
    return 0;
  }

  /// <summary>
  /// Application properties are reached through the object at offset 8. Booleans are reported as 1
  /// or 0 in an int.
  /// </summary>
  internal static int bvc(CEMApplication* h, int* pVal)
  {
    *(int*)pVal = Module1.azk((am*)((IntPtr)(void*)h + 8)).Show ? 1 : 0;
    return 0;
  }

  internal static int bvd(CEMApplication* h, int newVal)
  {
    int num = newVal != 0 ? 1 : 0;
    Module1.azk((am*)((IntPtr)(void*)h + 8)).Show = num != 0;
    return 0;
  }

  /// <summary>
  /// Always returns a caller-owned IDispatch for Documents, with no null check, unlike bvf.
  /// </summary>
  internal static int bve(CEMApplication* h, IDocumentCollection** pVal)
  {
    *(int*)pVal = (int)Marshal.GetIDispatchForObject((object) Module1.azk((am*)((IntPtr)(void*)h + 8)).Documents).ToPointer();
    return 0;
  }

  /// <summary>
  /// Writes 0 and returns success when there is no current document. Otherwise it writes a
  /// caller-owned IDispatch pointer.
  /// </summary>
  internal static int bvf(CEMApplication* h, IDocument** document)
  {
    CEMApplication* app = (CEMApplication*)((IntPtr)(void*)h + 8);
    if ((object) Module1.azk((am*)app).CurrentDocument == null)
    {
      *(int*)document = 0;
      return 0;
    }
    *(int*)document = (int)Marshal.GetIDispatchForObject((object) Module1.azk((am*)app).CurrentDocument).ToPointer();
    return 0;
  }

  internal static int bvg(CEMApplication* h, int* pVal)
  {
    *(int*)pVal = Module1.azk((am*)((IntPtr)(void*)h + 8)).IsDemoVersion ? 1 : 0;
    return 0;
  }

  /// <summary>
  /// Both strings are copied from NUL-terminated UTF-16 buffers before being passed to AddLicense.
  /// </summary>
  internal static int bvi(CEMApplication* h, char* typeName, char* licenseKey)
  {
    string typeName1 = new string(typeName);
    string licenseKey1 = new string(licenseKey);
    Module1.azk((am*)((IntPtr)(void*)h + 8)).AddLicense(typeName1, licenseKey1);
    return 0;
  }

  /// <summary>
  /// The returned events object comes from the static Application.ApplicationEvents, not from the
  /// instance at offset 8.
  /// </summary>
  internal static int bvj(CEMApplication* h, IApplicationEvents** pVal)
  {
    CEMApplication* app = (CEMApplication*)((IntPtr)(void*)h + 8);
    Module1.azk((am*)app);
    *(int*)pVal = (int)Marshal.GetIDispatchForObject((object) Easymap.AddIn.Application.ApplicationEvents).ToPointer();
    return 0;
  }

  internal static int bvk(CEMApplication* h, IEasyMapCtrl** easyMapCtrl) => Module1.cbn(easyMapCtrl);

  internal static int bvl(CEMApplication* h, IEasyMapPrv** easyMapPrv) => Module1.cbo(easyMapPrv);

  /// <summary>
  /// Property-change protocol for Enabled. When the freeze count at 144 is zero, it asks cfl about
  /// dispatch id -514 first, and a result of 1 aborts with 1 before anything is stored. It then
  /// stores the value at 248, sets bit 128 in the flags word, notifies through cfg if still
  /// unfrozen, applies the value to the managed control, and calls the two base-class helpers.
  /// </summary>
  internal static int bvn(dn* h, short bEnabled)
  {
    if (*(int*)((IntPtr)(void*)h + 144) == 0 && Module1.cfl((IUnknown*)h, -514) == 1)
      return 1;
    *(int*)((IntPtr)(void*)h + 248) = (int)bEnabled;
    *(int*)((IntPtr)(void*)h + 148) |= 128;
    if (*(int*)((IntPtr)(void*)h + 144) == 0)
      Module1.cfg((IUnknown*)h, -514);
    ((Control)Module1.bzl((ek*)((IntPtr)(void*)h + 232))).Enabled = *(int*)((IntPtr)(void*)h + 248) != 0;
    dn* controlBase = (dn*)((IntPtr)(void*)h + 80);
    Module1.cgz((CComControlBase*)controlBase);
    Module1.bsz((CComControlBase*)controlBase, 0U);
    return 0;
  }

  /// <summary>
  /// Reports Enabled using the COM VARIANT_BOOL convention: -1 for true and 0 for false. A null out
  /// pointer gives E_POINTER.
  /// </summary>
  internal static int bvo(dn* h, short* pbEnabled)
  {
    int num;
    if ((IntPtr)(void*)pbEnabled == IntPtr.Zero)
    {
      num = -2147467261;
    }
    else
    {
      short bEnabled = *(int*)((IntPtr)(void*)h + 248) != 0 ? (short) -1 : (short) 0;
      *pbEnabled = bEnabled;
      num = 0;
    }
    return num;
  }

  /// <summary>
  /// Returns the raw window handle stored at 156, or E_POINTER when the out pointer is null.
  /// </summary>
  internal static int bvp(dn* h, int* phWnd)
  {
    int num;
    if ((IntPtr)(void*)phWnd == IntPtr.Zero)
    {
      num = -2147467261;
    }
    else
    {
      *(int*)phWnd = *(int*)((IntPtr)(void*)h + 156);
      num = 0;
    }
    return num;
  }

  /// <summary>
  /// Reports exactly one type-info entry. A null pointer gives E_POINTER.
  /// </summary>
  internal static int bvq(eg* h, uint* pctinfo)
  {
    if ((IntPtr)(void*)pctinfo == IntPtr.Zero)
      return -2147467261;
    *(int*)pctinfo = 1;
    return 0;
  }

  /// <summary>
  /// Subtracting 4 recovers the control base. The result is 1 when bit 128 of the flags word is
  /// clear and 0 when it is set. For example, flags 0x80 gives (1 ^ 1) &amp; 1, which is 0, while
  /// flags 0 gives 1. Both bvz and bvn set that bit.
  /// </summary>
  internal static int bvv(dp* h)
  {
    CEasyMapControl* ceasyMapControl = (CEasyMapControl*) null;
    if ((IntPtr)(void*)h != IntPtr.Zero)
      ceasyMapControl = (CEasyMapControl*)((IntPtr)(void*)h - 4);
    return (*(int*)((IntPtr)(void*)ceasyMapControl + 148) >> 7 ^ 1) & 1;
  }

  internal static int bvz(dp* h)
  {
    CEasyMapControl* h1 = (CEasyMapControl*) null;
    if ((IntPtr)(void*)h != IntPtr.Zero)
      h1 = (CEasyMapControl*)((IntPtr)(void*)h - 4);
    *(int*)((IntPtr)(void*)h1 + 148) |= 128;
    return 0;
  }

  internal static int bwa(dq* h, tagCONTROLINFO* __unnamed000) => -2147467263;

  internal static int bwb(dq* h, tagMSG* __unnamed000) => -2147467263;

  internal static int bwc(dq* h, int dispid) => 0;

  /// <summary>
  /// Keeps a freeze counter at 144 that bvn checks before notifying. Each freeze call must be
  /// matched by an unfreeze, or notifications stay suppressed.
  /// </summary>
  internal static int bwd(dq* h, int bFreeze)
  {
    CEasyMapControl* ceasyMapControl = (CEasyMapControl*) null;
    if ((IntPtr)(void*)h != IntPtr.Zero)
      ceasyMapControl = (CEasyMapControl*)((IntPtr)(void*)h - 8);
    if (bFreeze != 0)
      ++*(int*)((IntPtr)(void*)ceasyMapControl + 144);
    else
      --*(int*)((IntPtr)(void*)ceasyMapControl + 144);
    return 0;
  }

  /// <summary>
  /// Subtracting 12 turns the dr interface pointer back into the control base. The client-site call
  /// is then forwarded to the ATL base at offset 80.
  /// </summary>
  internal static int bwe(dr* h, IOleClientSite* pClientSite)
  {
    CEasyMapControl* h1 = (CEasyMapControl*) null;
    if ((IntPtr)(void*)h != IntPtr.Zero)
      h1 = (CEasyMapControl*)((IntPtr)(void*)h - 12);
    return Module1.cgw((CComControlBase*)((IntPtr)(void*)h1 + 80), (IOleClientSite*)pClientSite);
  }

  internal static int bwf(dr* h, IOleClientSite** ppClientSite)
  {
    CEasyMapControl* h1 = (CEasyMapControl*) null;
    if ((IntPtr)(void*)h != IntPtr.Zero)
      h1 = (CEasyMapControl*)((IntPtr)(void*)h - 12);
    return Module1.cgu((CComControlBase*)((IntPtr)(void*)h1 + 80), ppClientSite);
  }

  internal static int bwg(dr* h, char* __unnamed000, char* __unnamed001) => 0;

  internal static int bwh(dr* h, uint dwSaveOption)
  {
    CEasyMapControl* h1 = (CEasyMapControl*) null;
    if ((IntPtr)(void*)h != IntPtr.Zero)
      h1 = (CEasyMapControl*)((IntPtr)(void*)h - 12);
    return Module1.cgt((CComControlBase*)((IntPtr)(void*)h1 + 80), dwSaveOption);
  }

  internal static int bwi(dr* h, uint __unnamed000, IMoniker* __unnamed001) => -2147467263;

  internal static int bwj(dr* h, uint __unnamed000, uint __unnamed001, IMoniker** __unnamed002) => -2147467263;

  internal static int bwk(dr* h, IDataObject* __unnamed000, int __unnamed001, uint __unnamed002) => -2147467263;

  internal static int bwl(dr* h, uint __unnamed000, IDataObject** __unnamed001) => -2147467263;

  /// <summary>
  /// Dispatches an OLE verb. The active site is first checked by caf, and a false result returns
  /// E_UNEXPECTED. Positive verbs activate through caj and return the positive success code 262528
  /// rather than 0. The standard negative verbs, from -1 down to -7, each go to their own helper.
  /// Verb -2 does nothing, and any other value returns E_NOTIMPL.
  /// </summary>
  internal static int bwm(
    dr* h,
    int iVerb,
    tagMSG* __unnamed001,
    IOleClientSite* pActiveSite,
    int __unnamed003,
    HWND__* hwndParent,
    tagRECT* lprcPosRect)
  {
    CEasyMapControl* h1 = (CEasyMapControl*) null;
    if ((IntPtr)(void*)h != IntPtr.Zero)
      h1 = (CEasyMapControl*)((IntPtr)(void*)h - 12);
    if (!Module1.caf((em*)((IntPtr)(void*)h1 + 96), (IUnknown*) pActiveSite))
      return -2147418113;
    int num;
    if (iVerb > 0)
    {
      Module1.caj((dr*)((IntPtr)(void*)h1 + 12), lprcPosRect, hwndParent);
      num = 262528;
    }
    else
    {
      switch (iVerb)
      {
        case -7:
          num = Module1.cgr((CComControlBase*)((IntPtr)(void*)h1 + 80), lprcPosRect, hwndParent);
          break;
        case -6:
          num = Module1.can((dr*)((IntPtr)(void*)h1 + 12), lprcPosRect, hwndParent);
          break;
        case -5:
          num = Module1.cak((dr*)((IntPtr)(void*)h1 + 12), lprcPosRect, hwndParent);
          break;
        case -4:
          num = Module1.cal((dr*)((IntPtr)(void*)h1 + 12), lprcPosRect, hwndParent);
          break;
        case -3:
          num = Module1.cam((dr*)((IntPtr)(void*)h1 + 12), lprcPosRect, hwndParent);
          break;
        case -2:
          num = 0;
          break;
        case -1:
          // For verb -1, a failure from cfn is passed through, but any success code, including
          // positive ones, is reported as 0.
          int val1 = Module1.cfn((CComControlBase*)((IntPtr)(void*)h1 + 80), -1, lprcPosRect);
          num = val1 >= 0 ? 0 : val1;
          break;
        case 0:
          num = Module1.caj((dr*)((IntPtr)(void*)h1 + 12), lprcPosRect, hwndParent);
          break;
        default:
          num = -2147467263;
          break;
      }
    }
    return num;
  }

  internal static int bwo(dr* h) => 0;

  internal static int bwp(dr* h) => 0;

  /// <summary>
  /// Forwards the extent request, with its aspect, to the base's cgm. byn calls the same helper
  /// with aspect 1.
  /// </summary>
  internal static int bws(dr* h, uint dwDrawAspect, tagSIZE* psizel)
  {
    CEasyMapControl* h1 = (CEasyMapControl*) null;
    if ((IntPtr)(void*)h != IntPtr.Zero)
      h1 = (CEasyMapControl*)((IntPtr)(void*)h - 12);
    return Module1.cgm((CComControlBase*)((IntPtr)(void*)h1 + 80), dwDrawAspect, (tagSIZE*)psizel);
  }

  internal static int bwu(dr* h, IAdviseSink* pAdvSink, uint* pdwConnection)
  {
    CEasyMapControl* h1 = (CEasyMapControl*) null;
    if ((IntPtr)(void*)h != IntPtr.Zero)
      h1 = (CEasyMapControl*)((IntPtr)(void*)h - 12);
    return Module1.cgl((CComControlBase*)((IntPtr)(void*)h1 + 80), (IAdviseSink*)pAdvSink, pdwConnection);
  }

  internal static int bwy(dr* h, tagLOGPALETTE* __unnamed000) => -2147467263;

  /// <summary>
  /// Fails with E_FAIL when bit 256 of the flags word is set. With a null out pointer it returns
  /// E_POINTER. Otherwise it writes the handle at 156 and returns E_UNEXPECTED if that handle is 0.
  /// </summary>
  internal static int bwz(ds* h, HWND__** phwnd)
  {
    CEasyMapControl* h1 = (CEasyMapControl*) null;
    if ((IntPtr)(void*)h != IntPtr.Zero)
      h1 = (CEasyMapControl*)((IntPtr)(void*)h - 16);
    int num1 = -2147467261;
    if ((*(int*)((IntPtr)(void*)h1 + 148) & 256) != 0)
      return -2147467259;
    if ((IntPtr)(void*)phwnd != IntPtr.Zero)
    {
      int num2 = *(int*)((IntPtr)(void*)h1 + 156);
      *(int*)phwnd = num2;
      num1 = num2 != 0 ? 0 : -2147418113;
    }
    return num1;
  }

  internal static int bxa(ds* h, int __unnamed000) => -2147467263;

  internal static int bxc(ds* h, int __unnamed000) => 0;

  /// <summary>
  /// Only deactivation does anything here: it calls cgk. Activation just returns success.
  /// </summary>
  internal static int bxd(ds* h, int fActivate)
  {
    CEasyMapControl* h1 = (CEasyMapControl*) null;
    if ((IntPtr)(void*)h != IntPtr.Zero)
      h1 = (CEasyMapControl*)((IntPtr)(void*)h - 16);
    if (fActivate == 0)
      Module1.cgk((CComControlBase*)((IntPtr)(void*)h1 + 80));
    return 0;
  }

  internal static int bxe(
    ds* h,
    tagRECT* __unnamed000,
    IOleInPlaceUIWindow* __unnamed001,
    int __unnamed002)
  {
    return 0;
  }

  internal static int bxf(ds* h, int __unnamed000) => 0;

  internal static int bxh(
    dt* h,
    uint __unnamed000,
    int __unnamed001,
    void* __unnamed002,
    tagDVTARGETDEVICE* __unnamed003,
    HDC__* __unnamed004,
    tagLOGPALETTE** __unnamed005)
  {
    return -2147467263;
  }

  internal static int bxi(dt* h, uint __unnamed000, int __unnamed001, void* __unnamed002, uint* __unnamed003) => -2147467263;

  internal static int bxj(dt* h, uint __unnamed000) => -2147467263;

  /// <summary>
  /// Ignores the aspect and flags, and stores the sink through cag on the member at offset 100 of
  /// the control base.
  /// </summary>
  internal static int bxk(dt* h, uint __unnamed000, uint __unnamed001, IAdviseSink* pAdvSink)
  {
    CEasyMapControl* h1 = (CEasyMapControl*) null;
    if ((IntPtr)(void*)h != IntPtr.Zero)
      h1 = (CEasyMapControl*)((IntPtr)(void*)h - 20);
    Module1.cag((eo*)((IntPtr)(void*)h1 + 100), (IAdviseSink*)pAdvSink);
    return 0;
  }

  internal static int bxn(dt* h, uint __unnamed000, _RECTL* __unnamed001) => -2147467263;

  /// <summary>
  /// Null out pointer gives E_POINTER. Otherwise the fixed status value 3 is written.
  /// </summary>
  internal static int bxo(dt* h, uint* pdwStatus)
  {
    if ((IntPtr)(void*)pdwStatus == IntPtr.Zero)
      return -2147467261;
    *(int*)pdwStatus = 3;
    return 0;
  }

  /// <summary>
  /// Hit-tests only the content aspect (1): a point inside the bounds gives 3 and a point outside
  /// gives 0, both returning success. Any other aspect writes 0 and returns E_FAIL. A null result
  /// pointer gives E_POINTER first.
  /// </summary>
  internal static int bxp(
    dt* h,
    uint dwAspect,
    tagRECT* pRectBounds,
    tagPOINT ptlLoc,
    int __unnamed003,
    uint* pHitResult)
  {
    if ((IntPtr)(void*)pHitResult == IntPtr.Zero)
      return -2147467261;
    if (dwAspect == 1U)
    {
      tagHITRESULT tagHitresult = (tagHITRESULT) (Module1.PtInRect(pRectBounds, ptlLoc) == 0 ? 0 : 3);
      *(int*)pHitResult = (int) tagHitresult;
      return 0;
    }
    *(int*)pHitResult = 0;
    return -2147467259;
  }

  /// <summary>
  /// Same window lookup as bwz, reached through an interface 24 bytes into the object.
  /// </summary>
  internal static int bxs(du* h, HWND__** phwnd)
  {
    CEasyMapControl* h1 = (CEasyMapControl*) null;
    if ((IntPtr)(void*)h != IntPtr.Zero)
      h1 = (CEasyMapControl*)((IntPtr)(void*)h - 24);
    int num1 = -2147467261;
    if ((*(int*)((IntPtr)(void*)h1 + 148) & 256) != 0)
      return -2147467259;
    if ((IntPtr)(void*)phwnd != IntPtr.Zero)
    {
      int num2 = *(int*)((IntPtr)(void*)h1 + 156);
      *(int*)phwnd = num2;
      num1 = num2 != 0 ? 0 : -2147418113;
    }
    return num1;
  }

  internal static int bxt(du* h, int __unnamed000) => -2147467263;

  internal static int bxu(du* h)
  {
    CEasyMapControl* h1 = (CEasyMapControl*) null;
    if ((IntPtr)(void*)h != IntPtr.Zero)
      h1 = (CEasyMapControl*)((IntPtr)(void*)h - 24);
    return Module1.cgi((CComControlBase*)((IntPtr)(void*)h1 + 80));
  }

  internal static int bxv(du* h)
  {
    CEasyMapControl* h1 = (CEasyMapControl*) null;
    if ((IntPtr)(void*)h != IntPtr.Zero)
      h1 = (CEasyMapControl*)((IntPtr)(void*)h - 24);
    return Module1.cgk((CComControlBase*)((IntPtr)(void*)h1 + 80));
  }

  internal static int bxw(du* h) => -2147467263;

  internal static int bxy(du* h, IDropTarget** __unnamed000) => -2147467263;

  internal static int byj(dy* h, IStorage* pStg) => 0;

  internal static int byk(dy* h) => 0;

  /// <summary>
  /// Passes the container and control structures to cgd on the base after adjusting back by 56
  /// bytes.
  /// </summary>
  internal static int bym(ea* h, tagQACONTAINER* pQACont, tagQACONTROL* pQACtrl)
  {
    CEasyMapControl* h1 = (CEasyMapControl*) null;
    if ((IntPtr)(void*)h != IntPtr.Zero)
      h1 = (CEasyMapControl*)((IntPtr)(void*)h - 56);
    return Module1.cgd((CComControlBase*)((IntPtr)(void*)h1 + 80), (tagQACONTAINER*) pQACont, pQACtrl);
  }

  /// <summary>
  /// Adjusts back 56 bytes to the base, forward 12 to the dr sub-object, then back 12 again, which
  /// ends at the same base. It then requests the extent for aspect 1.
  /// </summary>
  internal static int byn(ea* h, tagSIZE* pSize)
  {
    CEasyMapControl* control = (CEasyMapControl*) null;
    if ((IntPtr)(void*)h != IntPtr.Zero)
      control = (CEasyMapControl*)((IntPtr)(void*)h - 56);
    dr* oleObject = (dr*)((IntPtr)(void*)control + 12);
    CEasyMapControl* h1 = (CEasyMapControl*) null;
    if ((IntPtr)(void*)oleObject != IntPtr.Zero)
      h1 = (CEasyMapControl*)((IntPtr)(void*)oleObject - 12);
    return Module1.cgm((CComControlBase*)((IntPtr)(void*)h1 + 80), 1U, (tagSIZE*)pSize);
  }

  /// <summary>
  /// Rendering data is served by chj on the base, which is reached by adjusting back 60 bytes. The
  /// other data-object methods below all return E_NOTIMPL.
  /// </summary>
  internal static int byp(eb* h, tagFORMATETC* pformatetcIn, tagSTGMEDIUM* pmedium)
  {
    CEasyMapControl* h1 = (CEasyMapControl*) null;
    if ((IntPtr)(void*)h != IntPtr.Zero)
      h1 = (CEasyMapControl*)((IntPtr)(void*)h - 60);
    return Module1.chj((CComControlBase*)((IntPtr)(void*)h1 + 80), pformatetcIn, (tagSTGMEDIUM*) pmedium);
  }

  internal static int byq(
    eb* h,
    tagFORMATETC* __unnamed000,
    tagSTGMEDIUM* __unnamed001)
  {
    return -2147467263;
  }

  internal static int byr(eb* h, tagFORMATETC* __unnamed000) => -2147467263;

  internal static int bys(eb* h, tagFORMATETC* __unnamed000, tagFORMATETC* __unnamed001) => -2147467263;

  internal static int byt(eb* h, tagFORMATETC* __unnamed000, tagSTGMEDIUM* __unnamed001, int __unnamed002) => -2147467263;

  internal static int byu(eb* h, uint __unnamed000, IEnumFORMATETC** __unnamed001) => -2147467263;

  /// <summary>
  /// Fills a slot by allocating a normal GCHandle to null and storing it as a 32-bit int in the
  /// slot's first word. Each slot filled here must later be released once through bzi.
  /// </summary>
  [DebuggerStepThrough]
  [SecuritySafeCritical]
  internal static ek* bzh(ek* gh)
  {
    *(int*)gh = (int)((IntPtr)GCHandle.Alloc((object) null)).ToPointer();
    return gh;
  }

  [DebuggerStepThrough]
  [SecurityCritical]
  internal static void bzi(ek* gh)
  {
    // Rebuilds the GCHandle from the stored int and frees it. The slot is then zeroed, so the
    // stale handle value is not left in place.
    GCHandle gcHandle = (GCHandle) new IntPtr(*(int*)gh);
    gcHandle.Free();
    *(int*)gh = 0;
  }
}
