/*
 * A WinForms WebBrowser that, for the first instance in a process, writes a per-user
 * FEATURE_BROWSER_EMULATION value for the running executable. The value is chosen from the
 * Internet Explorer version recorded in the registry. The control also supplies its own site
 * object. That site aggregates an inner COM object which exposes the base site's interfaces, and
 * it answers queries for IDocHostUIHandler itself. It forwards every handler call to the base
 * implementation and only adds border and DPI flags in GetHostInfo. No registry value is written
 * in design mode or when running inside the Visual Studio or XAML designer processes.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using BriveVik.Common.Logging;
using BriveVik.WinApi.MsHtml;
using Microsoft.Win32;
using System.Linq;
using System.Security.AccessControl;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.WebBrowser
{
    public class HighDpiWebBrowser : System.Windows.Forms.WebBrowser
    {
        /// <summary>
        /// This flag is static, so it is shared by all instances; only the first construction in a
        /// process attempts the registry write.
        /// </summary>
        protected static bool _FeatureControlInitialized;

        public HighDpiWebBrowser()
        {
            // The emulation value is written when the control is constructed.
            this.SetDefaultBrowserFeatureControl();
        }

        /// <summary>
        /// Replaces the default site with ImprovedWebBrowserSite, which adds the host UI flags.
        /// </summary>
        protected override WebBrowserSiteBase CreateWebBrowserSiteBase()
        {
            return new ImprovedWebBrowserSite(this);
        }

        /// <summary>
        /// Sets the browser feature control key with the specified value.
        /// </summary>
        /// <param name="feature"></param>
        /// <param name="value"></param>
        public void SetBrowserFeatureControlKey(string feature, uint value)
        {
            // Returns without writing anything in design mode or inside designer processes.
            string appName = GetProcessFilename();
            if (String.IsNullOrEmpty(appName))
            {
                return;
            }
            SetBrowserFeatureControlKey(feature, appName, value);
        }

        /// <summary>
        /// Sets the browser feature control key with the specified feature and value.
        /// </summary>
        /// <param name="feature"></param>
        /// <param name="appName"></param>
        /// <param name="value"></param>
        private void SetBrowserFeatureControlKey(string feature, string appName, uint value)
        {
            // CreateSubKey opens or creates the feature key under HKEY_CURRENT_USER. The value
            // name is the executable's file name and the data is a DWORD.
            using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(
                String.Concat(@"SOFTWARE\Microsoft\Internet Explorer\Main\FeatureControl\", feature),
                RegistryKeyPermissionCheck.ReadWriteSubTree))
            {
                key.SetValue(appName, value, RegistryValueKind.DWord);
            }
        }

        protected virtual void SetDefaultBrowserFeatureControl()
        {
            if (_FeatureControlInitialized)
            {
                return;
            }
            // The flag is set before the attempt, so a failed write is not retried by later
            // instances.
            _FeatureControlInitialized = true;

            try
            {
                // We need to use the process filename rather than the process name, otherwise 
                // the fix will always fail.
                string appName = GetProcessFilename();
                if (String.IsNullOrEmpty(appName))
                {
                    return;
                }

                // FEATURE_BROWSER_EMULATION: Specifies whether WebOC and MSHTML load documents in IE8 Standards mode by default.
                SetBrowserFeatureControlKey("FEATURE_BROWSER_EMULATION", appName, GetBrowserEmulationMode());
            }
            catch (Exception ex)
            {
                // Errors are reported rather than rethrown, so a registry failure does not stop
                // the control from being constructed.
                TraceHelper.TraceAndReportError(ex, true, true);
            }
        }

        /// <summary>
        /// Returns the filename (without path) of the current process
        /// </summary>
        /// <returns></returns>
        private string GetProcessFilename()
        {
            if (DesignMode)
            {
                return null; // When in design mode called from Visual Studio, returns devenv.exe 
            }
            // Uses the file name without its path, as the comment on the method states.
            string asmFilename = Path.GetFileName(Application.ExecutablePath);
            // If we are using the Visual studio Designer or the XAML Designer
            if (String.Compare(asmFilename, "devenv.exe", true) == 0 || String.Compare(asmFilename, "XDesProc.exe", true) == 0)
            {
                return null;
            }
            return asmFilename;
        }

        /// <summary>
        /// Returns the FEATURE_BROWSER_EMULATION value to use for the 
        /// internet explorer version.
        /// </summary>
        protected uint GetBrowserEmulationMode()
        {
            try
            {
                #region get the current IE version
                
                int ieVersion = 7;  // fallback-value
                using (RegistryKey ieKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer",
                    RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.QueryValues))
                {
                    // svcVersion is read first; Version is read only when svcVersion is absent.
                    object value = ieKey.GetValue("svcVersion");

                    if (null == value)
                    { // This key is not present on windows 8 but Version is present
                        value = ieKey.GetValue("Version");
                        if (null == value)
                        {
                            // This exception is caught below, and the method then returns 11001.
                            throw new ApplicationException(@"Microsoft Internet Explorer is required!");
                        }
                    }
                    // Only the text before the first dot is parsed; for example, "10.0.9600.16428"
                    // gives 10.
                    int.TryParse(value.ToString().Split('.')[0], out ieVersion); // e. g. 10.0.9600.16428
                }
                #endregion

                const uint def = 11001; // This is the default value == emulate IE11 Edge
                uint mode;
                // Versions 7–9 map to 9000, version 10 maps to 10000, and every other value, such
                // as 11, maps to 11001.
                switch (ieVersion)
                {
                    case 7:
                    case 8:
                    case 9:
                        mode = 9000;
                        break;
                    case 10:
                        //Webpages containing standards-based !DOCTYPE directives are displayed in IE10 mode. Default value for applications hosting the WebBrowser Control.
                        mode = 10000;
                        break;
                    default :
                        // use IE11 Edge as default
                        mode = def;
                        break;
                }
                return mode;
            }
            catch (Exception ex)
            {
                TraceHelper.TraceAndReportError(ex, true, true);
            }
            // Reached only when an exception was caught above.
            return 11001; // Use IE11 Edge as default
        }

        #region Internal classes

        /// <summary>
        /// ClassInterfaceType.None means COM sees only the interfaces this class explicitly
        /// implements and no generated class interface.
        /// </summary>
        [ClassInterface(ClassInterfaceType.None)]
        protected class ImprovedWebBrowserSite : WebBrowserSite, IDocHostUIHandler, IDisposable, ICustomQueryInterface
        {

            private HighDpiWebBrowser _host;
            private IDocHostUIHandler _baseIDocHostUIHandler;

            private IntPtr _unkInnerAggregated;
            private IntPtr _unkOuter;

            private Inner _inner;

            public ImprovedWebBrowserSite(System.Windows.Forms.WebBrowser host)
                : base(host)
            {
                _host = (HighDpiWebBrowser)host;

                // The pointer returned here is held in _unkOuter and released in
                // IDisposable.Dispose. The extra AddRef is balanced by the Release in the finally
                // block.
                _unkOuter = Marshal.GetIUnknownForObject(this);
                Marshal.AddRef(_unkOuter);

                try
                {
                    _inner = new Inner(this);

                    // The inner object is aggregated with this site as its outer object. Querying
                    // it for IDocHostUIHandler goes through Inner.GetInterface, which returns the
                    // base WebBrowserSite's implementation, so calls through
                    // _baseIDocHostUIHandler reach the base handler instead of this class.
                    _unkInnerAggregated = Marshal.CreateAggregatedObject(_unkOuter, _inner);
                    _baseIDocHostUIHandler = (IDocHostUIHandler)Marshal.GetTypedObjectForIUnknown(
                        _unkInnerAggregated, typeof(IDocHostUIHandler));
                }
                finally
                {
                    Marshal.Release(_unkOuter);
                }

            }

            /// <summary>
            /// The base Dispose runs first; the COM pointers are released and zeroed afterwards, so
            /// a second call does not release them twice.
            /// </summary>
            void IDisposable.Dispose()
            {
                Dispose();

                _baseIDocHostUIHandler = null;
                if (_unkInnerAggregated != IntPtr.Zero)
                {
                    Marshal.Release(_unkInnerAggregated);
                    _unkInnerAggregated = IntPtr.Zero;
                }

                if (_unkOuter != IntPtr.Zero)
                {
                    Marshal.Release(_unkOuter);
                    _unkOuter = IntPtr.Zero;
                }
            }

            /// <summary>
            /// COM queries for IDocHostUIHandler get this class's implementation. Ignore mode stops
            /// the lookup from calling GetInterface again, and any other interface is left to the
            /// normal lookup.
            /// </summary>
            public CustomQueryInterfaceResult GetInterface(ref Guid iid, out IntPtr ppv)
            {
                if (iid == typeof(IDocHostUIHandler).GUID)
                {
                    ppv = Marshal.GetComInterfaceForObject(this, typeof(IDocHostUIHandler), CustomQueryInterfaceMode.Ignore);
                }
                else
                {
                    ppv = IntPtr.Zero;
                    return CustomQueryInterfaceResult.NotHandled;
                }

                return CustomQueryInterfaceResult.Handled;
            }

            /// <summary>
            /// This and the other handler methods, apart from GetHostInfo, pass their arguments
            /// unchanged to the base handler and return its result.
            /// </summary>
            int IDocHostUIHandler.ShowContextMenu(int dwID, ref POINT pt, IntPtr pcmdtReserved, IntPtr pdispReserved)
            {
                return _baseIDocHostUIHandler.ShowContextMenu(dwID, ref pt, pcmdtReserved, pdispReserved);
            }

            int IDocHostUIHandler.GetHostInfo(ref DOCHOSTUIINFO info)
            {
                // The base result and flags are kept, and the two extra flags are added with OR.
                var hr = _baseIDocHostUIHandler.GetHostInfo(ref info);
                info.dwFlags |= 0x4 /*DOCHOSTUIFLAG.NO3DBORDER*/ | 0x40000000 /*DOCHOSTUIFLAG.DPI_AWARE*/;
                return hr;
            }

            int IDocHostUIHandler.ShowUI(int dwID, IntPtr activeObject, IntPtr commandTarget, IntPtr frame, IntPtr doc)
            {
                return _baseIDocHostUIHandler.ShowUI(dwID, activeObject, commandTarget, frame, doc);
            }

            int IDocHostUIHandler.HideUI()
            {
                return _baseIDocHostUIHandler.HideUI();
            }

            int IDocHostUIHandler.UpdateUI()
            {
                return _baseIDocHostUIHandler.UpdateUI();
            }

            int IDocHostUIHandler.EnableModeless(bool fEnable)
            {
                return _baseIDocHostUIHandler.EnableModeless(fEnable);
            }

            int IDocHostUIHandler.OnDocWindowActivate(bool fActivate)
            {
                return _baseIDocHostUIHandler.OnDocWindowActivate(fActivate);
            }

            int IDocHostUIHandler.OnFrameWindowActivate(bool fActivate)
            {
                return _baseIDocHostUIHandler.OnFrameWindowActivate(fActivate);
            }

            int IDocHostUIHandler.ResizeBorder(ref COMRECT rect, IntPtr doc, bool fFrameWindow)
            {
                return _baseIDocHostUIHandler.ResizeBorder(ref rect, doc, fFrameWindow);
            }

            int IDocHostUIHandler.TranslateAccelerator(ref MSG msg, ref Guid group, int nCmdID)
            {
                return _baseIDocHostUIHandler.TranslateAccelerator(ref msg, ref group, nCmdID);
            }

            int IDocHostUIHandler.GetOptionKeyPath(string[] pbstrKey, int dw)
            {
                return _baseIDocHostUIHandler.GetOptionKeyPath(pbstrKey, dw);
            }

            int IDocHostUIHandler.GetDropTarget(IntPtr pDropTarget, out IntPtr ppDropTarget)
            {
                return _baseIDocHostUIHandler.GetDropTarget(pDropTarget, out ppDropTarget);
            }

            int IDocHostUIHandler.GetExternal(out object ppDispatch)
            {
                return _baseIDocHostUIHandler.GetExternal(out ppDispatch);
            }

            int IDocHostUIHandler.TranslateUrl(int dwTranslate, string strURLIn, out string pstrURLOut)
            {
                return _baseIDocHostUIHandler.TranslateUrl(dwTranslate, strURLIn, out pstrURLOut);
            }

            int IDocHostUIHandler.FilterDataObject(IntPtr pDO, out IntPtr ppDORet)
            {
                return _baseIDocHostUIHandler.FilterDataObject(pDO, out ppDORet);
            }

            #region internal classes

            /// <summary>
            /// The inner object of the aggregation; it exposes the outer site's interfaces as
            /// implemented by the outer site's base type.
            /// </summary>
            class Inner : ICustomQueryInterface, IDisposable
            {
                private object _outer;
                private Type[] _interfaces;

                public Inner(object outer)
                {
                    _outer = outer;
                    // Only interfaces of the base type are listed, so the explicit overrides
                    // declared on the outer class itself are not what this object exposes.
                    _interfaces = _outer.GetType().BaseType.GetInterfaces();
                }

                /// <summary>
                /// GUIDs that are not in the list, or any query made after Dispose, return Failed
                /// with a zero pointer.
                /// </summary>
                public CustomQueryInterfaceResult GetInterface(ref Guid iid, out IntPtr ppv)
                {
                    if (_outer != null)
                    {
                        var guid = iid;
                        var type = _interfaces.FirstOrDefault(t => t.GUID == guid);
                        if (type != null)
                        {
                            IntPtr iptr = Marshal.GetComInterfaceForObject(_outer, type, CustomQueryInterfaceMode.Ignore);
                            if (iptr != IntPtr.Zero)
                            {
                                ppv = iptr;
                                return CustomQueryInterfaceResult.Handled;
                            }
                        }
                    }

                    ppv = IntPtr.Zero;
                    return CustomQueryInterfaceResult.Failed;
                }

                /// <summary>
                /// Drops the outer reference, so every query after Dispose fails.
                /// </summary>
                public void Dispose()
                {
                    _outer = null;
                    _interfaces = null;
                }
            }
            #endregion

        }

        #endregion

    }

}
