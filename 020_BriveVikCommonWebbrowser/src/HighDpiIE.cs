/*
 * Hosts the legacy Internet Explorer engine in a WinForms WebBrowser that reports itself as DPI
 * aware. The first HighDpiIE built in the AppDomain writes a FEATURE_BROWSER_EMULATION value for
 * the running executable under the current user's registry hive. The mode it writes comes from the
 * installed IE version. The control swaps in its own site, which uses COM aggregation: an inner
 * object hands out the base WebBrowserSite's IDocHostUIHandler, and the site's own handler
 * forwards every call to it. Only GetHostInfo changes the result, adding the autocomplete and
 * DPI-aware flags.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BriveVik.WinApi.MsHtml;
using Microsoft.Win32;
using System.Diagnostics;
using System.IO;
using System.Security.AccessControl;

namespace BriveVik.Common.Webbrowser
{
	/// <summary>
	/// WebBrowser control based on legacy IE engine
	/// with adjustment for HighDpi mode via IDocHostUIHandler interface.
	/// </summary>
	public class HighDpiIE : WebBrowser
	{
		/// <summary>
		/// Static, so it is shared by every instance in the AppDomain; once it is set, later
		/// constructors skip the registry write.
		/// </summary>
		protected static bool _FeatureControlInitialized;

		public HighDpiIE()
		{
			// Runs before the control's site is created, so the emulation value is in place before
			// any page loads.
			SetDefaultBrowserFeatureControl();
		}

		protected override WebBrowserSiteBase CreateWebBrowserSiteBase()
		{
			// Replaces the default site so that the engine's IDocHostUIHandler queries reach
			// ImprovedWebBrowserSite.
			return new ImprovedWebBrowserSite(this);
		}

		[ClassInterface(ClassInterfaceType.None)]
		protected class ImprovedWebBrowserSite : WebBrowserSite, IDocHostUIHandler, IDisposable, ICustomQueryInterface
		{
			/// <summary>
			/// Kept for reference; no shown member of the site reads it.
			/// </summary>
			private HighDpiIE _host;
			private IDocHostUIHandler _baseIDocHostUIHandler;
			/// <summary>
			/// IUnknown of the aggregated Inner. QueryInterface calls on it go to
			/// Inner.GetInterface.
			/// </summary>
			private IntPtr _unkInnerAggregated;
			/// <summary>
			/// Owned reference to this site's own COM identity, which acts as the controlling
			/// unknown for Inner.
			/// </summary>
			private IntPtr _unkOuter;

			private Inner _inner;

			public ImprovedWebBrowserSite(WebBrowser host) : base(host)
			{
				_host = (HighDpiIE) host;

				// create an outer unknown
				_unkOuter = Marshal.GetIUnknownForObject(this);
				// GetIUnknownForObject already added one reference, so this extra AddRef is
				// balanced by the Release in the finally block. The net effect is that one
				// reference stays in _unkOuter until Dispose, even if aggregation throws.
				Marshal.AddRef(_unkOuter);

				try
				{
					_inner = new Inner(this);
					_unkInnerAggregated = Marshal.CreateAggregatedObject(_unkOuter, _inner);
					// Wraps the aggregated pointer as a handler whose calls land in the base
					// WebBrowserSite implementation, not in this class's explicit methods.
					_baseIDocHostUIHandler = (IDocHostUIHandler)(Marshal.GetTypedObjectForIUnknown(_unkInnerAggregated, typeof(IDocHostUIHandler)));
				}
				finally
				{
					Marshal.Release(_unkOuter);
				}
			}

			/// <summary>
			/// Runs the inherited disposal first, then drops the COM references in order: the inner
			/// before the outer that controls it.
			/// </summary>
			void IDisposable.Dispose()
			{
				Dispose();

				// release references to the inners
				this._baseIDocHostUIHandler = null;

				// release the inners
				if (_unkInnerAggregated != IntPtr.Zero)
				{
					Marshal.Release(_unkInnerAggregated);
					_unkInnerAggregated = IntPtr.Zero;
				}

				// release the outer
				if(_unkOuter != IntPtr.Zero)
				{
					Marshal.Release(_unkOuter);
					_unkOuter = IntPtr.Zero;
				}
			}

			public CustomQueryInterfaceResult GetInterface(ref Guid iid, out IntPtr ppv)
			{
				if (iid == typeof (IDocHostUIHandler).GUID)
				{
					// Ignore mode skips this GetInterface during the lookup, so this call does not
					// recurse back into itself.
					ppv = Marshal.GetComInterfaceForObject(this, typeof(IDocHostUIHandler), CustomQueryInterfaceMode.Ignore);
				}
				else
				{
					ppv = IntPtr.Zero;
					// NotHandled lets the runtime resolve every other IID through the normal CCW
					// tables.
					return CustomQueryInterfaceResult.NotHandled;
				}

				return CustomQueryInterfaceResult.Handled;
			}

			int IDocHostUIHandler.ShowContextMenu(int dwID, ref POINT pt, IntPtr pcmdtReserved, IntPtr pdispReserved)
			{
				return _baseIDocHostUIHandler.ShowContextMenu(dwID, ref pt, pcmdtReserved, pdispReserved);
			}

			int IDocHostUIHandler.GetHostInfo(ref DOCHOSTUIINFO info)
			{
				int hr = _baseIDocHostUIHandler.GetHostInfo(ref info);
				// The base fills in the structure first; these flags are then ORed on top of it,
				// and the base HRESULT is returned unchanged.
				info.dwFlags |= (int)(DOCHOSTUIFLAG.ENABLE_FORMS_AUTOCOMPLETE | DOCHOSTUIFLAG.DPI_AWARE);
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

			/// <summary>
			/// COM-aggregated inner object that exposes only the interfaces implemented by the
			/// site's base type.
			/// </summary>
			private class Inner : ICustomQueryInterface, IDisposable
			{
				private object _outer;
				private Type[] _interfaces;

				public Inner(object outer)
				{
					_outer = outer;
					// The base type is WebBrowserSite. Matching an IID against its interfaces
					// yields the WebBrowserSite interface type with that GUID, which binds to the
					// base implementation.
					_interfaces = _outer.GetType().BaseType.GetInterfaces();
				}

				public CustomQueryInterfaceResult GetInterface(ref Guid iid, out IntPtr ppv)
				{
					if (_outer != null)
					{
						var iidLocal = iid;
						var iface = _interfaces.FirstOrDefault(t => t.GUID == iidLocal);
						if (iface != null)
						{
							var pUnknown = Marshal.GetComInterfaceForObject(_outer, iface,
								CustomQueryInterfaceMode.Ignore);
							if (pUnknown != IntPtr.Zero)
							{
								ppv = pUnknown;
								return CustomQueryInterfaceResult.Handled;
							}
						}
					}


					ppv = IntPtr.Zero;
					// Failed answers with no interface and no fallback, so unmatched IIDs, and
					// every query after Dispose, are refused.
					return CustomQueryInterfaceResult.Failed;
				}

				public void Dispose()
				{
					_outer = null;
					_interfaces = null;
				}
			}
		}

		public void SetBrowserFeatureControlKey(string feature, uint value)
		{
			var appName = this.GetProcessFilename();
			// No name is returned while running in a designer, and in that case nothing is
			// written.
			if (string.IsNullOrEmpty(appName)) return;

			this.SetBrowserFeatureControlKey(feature, appName, value);
		}

		private void SetBrowserFeatureControlKey(string feature, string appName, uint value)
		{
			// CreateSubKey opens the key or creates it if missing. The value is named after the
			// executable file name, for example App.exe, and is stored as a DWORD.
			using(var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(string.Concat(@"Software\Microsoft\Internet Explorer\Main\FeatureControl\", feature),
				RegistryKeyPermissionCheck.ReadWriteSubTree))
			{
				key.SetValue(appName, (UInt32)value, RegistryValueKind.DWord);
			}
		}

		protected virtual void SetDefaultBrowserFeatureControl()
		{
			// protect against the executing more than once per process domain
			if (_FeatureControlInitialized)
				return;
			// The flag is set before the attempt, so a failing write is not retried by later
			// instances.
			_FeatureControlInitialized = true;

			try
			{
				var appName = this.GetProcessFilename();
				if (string.IsNullOrEmpty(appName)) return;
				SetBrowserFeatureControlKey("FEATURE_BROWSER_EMULATION", appName, this.GetBrowserEmulationMode());
			}
			catch (Exception ex)
			{
				// Errors are only traced, so a registry failure never stops the control from being
				// constructed.
				Trace.TraceError(ex.ToString());
			}
		}

		private string GetProcessFilename()
		{
			if (DesignMode)
				return null;

			// a check because VS does not like it, trampling on a form design with 
			// InvalidArgument=Value of '0' is not valid for 'exeName'
			var processName = Path.GetFileName(Application.ExecutablePath);
			// The comparison ignores case, so "DEVENV.EXE" also matches.
			if (string.Compare(processName, "devenv.exe", true) == 0
				|| string.Compare(processName, "XDesProc.exe", true) == 0) // XDesProc.exe is the VS Xaml designer
			{
				return null;
			}

			return processName;
		}

		protected uint GetBrowserEmulationMode()
		{
			try
			{
				var ieVersion = 7;
				using(var ieKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer",
					RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.QueryValues))
				{
					var ieVersionValue = ieKey.GetValue("svcVersion");
					if (ieVersionValue == null)
					{
						ieVersionValue = ieKey.GetValue("Version");
						if (ieVersionValue == null)
							throw new ApplicationException("Microsoft Internet Explorer is required!");
					}
					// Only the part before the first dot is used; for example, "11.0.9600" gives
					// 11. If parsing fails, TryParse sets ieVersion to 0, which falls through to
					// mode 11001.
					int.TryParse(ieVersionValue.ToString().Split('.')[0], out ieVersion);
				}

				// http://msdn.microsoft.com/en-us/library/ee330730.aspx#browser_emulation
				UInt32 mode = 11001;
				// For example, version 9 gives 9000, version 10 gives 10000, and 11, 0 or any
				// unlisted version keeps 11001.
				switch (ieVersion)
				{
					case 7:
					case 8:
					case 9:
						mode = 9000;
						break;
					case 10:
						mode = 10000;
						break;
				}
				return mode;
			}
			catch (Exception ex)
			{
				Trace.TraceError(ex.ToString());
				// Covers a missing key (a null dereference), a missing version value and any
				// registry error, all of which fall back to 11001.
				return 11001;
			}
		}
	}
}
