using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Logging;
using BriveVik.Common.UIElements;
using BriveVik.Common.Winforms.CommandSupport;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace System.Windows.Forms {
	public static class WinformsCommandExtensions {
		#region void Update extension methods

		public static void Update (this ICommand cmd, IWin32Window wfParent) {
			cmd.Update(new WinformsExecutionContext(wfParent));
		}

		public static void Update (this ICommand cmd, ToolStripItem toolItem) {
			var parent = toolItem.GetWindowFromSender();
			cmd.Update(new WinformsExecutionContext(parent));
		}
		#endregion

		#region void Execute extension methods

		/// <summary>
		/// Startet den Commands asynchron in <see cref="ICommand.ExecuteAsync"/>.
		/// </summary>
		public static async void BeginExecute (this ICommand cmd, IWin32Window wfParent, bool handleError = false) {
			// runAsync separates a synchronous throw from ExecuteAsync (false) from a faulted task
			// (true).
			bool runAsync = false;
			try {
				var t = cmd.ExecuteAsync(new WinformsExecutionContext(wfParent));
				runAsync = true;
				await t;
			} catch (Exception exc) {
				if (!handleError) {
					if (runAsync) {
						// Zuerst AppHandler informieren (wir koennen hier leider nicht wissen, ob diese Exception endgueltig propagiert wird und der Applicationhandler dan notifiziert wird).
						GlobalConfig.Application.OnThreadException(exc);
					} else {
						// Rethrowing from an async void method raises the exception on the
						// synchronization context, not in the caller.
						throw;
					}
				}
				// An asynchronous failure is passed to the application handler and is also
				// displayed when a parent window is given.
				if (wfParent != null) {
					// Damit die Exception auch abgehaendelt wird und die Window dahinter entsprechend benachrichtigt werden kann.
					TraceHelper.DisplayError(wfParent.ToIWindow(), exc, null, true, false);
				}
			}
		}

		/// <summary>
		/// Startet den Commands asynchron in <see cref="ICommand.ExecuteAsync"/>.
		/// </summary>
		public static void BeginExecute (this ICommand cmd, ToolStripItem toolItem, bool handleError = false) {
			var parent = toolItem.GetWindowFromSender();
			cmd.BeginExecute(parent, handleError);
		}

		/// <summary>
		/// Startet den Commands asynchron in <see cref="ICommand.ExecuteAsync"/>. Gibt den entsprechenden Task zurück.
		/// </summary>
		public static async Task ExecuteAsync (this ICommand cmd, IWin32Window wfParent, bool handleError = false) {
			// With handleError, exceptions are swallowed. They are shown only when wfParent is not
			// null.
			try {
				await cmd.ExecuteAsync(new WinformsExecutionContext(wfParent));
			} catch (Exception exc) {
				if (!handleError) {
					throw;
				}
				if (wfParent != null) {
					// Damit die Exception auch abgehaendelt wird und die Window dahinter entsprechend benachrichtigt werden kann.
					TraceHelper.DisplayError(wfParent.ToIWindow(), exc, null, true, false);
				}
			}
		}

		/// <summary>
		/// Startet den Commands asynchron in <see cref="ICommand.ExecuteAsync"/>. Gibt den entsprechenden Task zurück.
		/// </summary>
		public static async Task ExecuteAsync (this ICommand cmd, ToolStripItem toolItem, bool handleError = false) {
			var parent = toolItem.GetWindowFromSender();
			await cmd.ExecuteAsync(parent, handleError);
		}
		#endregion

		#region GetWindowFromSender extension methods

		/// <summary>
		/// Context menu: its SourceControl, else the active form, else the menu. Drop-down:
		/// recurses through OwnerItem. Tool strip: its Parent, or itself when unparented. Any other
		/// owner: the active form. The result is null only when none of these applies.
		/// </summary>
		public static IWin32Window GetWindowFromSender (this ToolStripItem sender) {

			var activeForm = Form.ActiveForm;

			var sourceOwner = sender.Owner;
			if (sourceOwner is ContextMenuStrip) {
				// Bei diesem Owner sollte das SourceControl angegeben sein.
				var cm = (ContextMenuStrip)sourceOwner;
				if (cm.SourceControl != null) {
					return cm.SourceControl;
				}
				else if (activeForm != null) {
					return activeForm;
				} else {
					return sourceOwner;
				}
			} else if (sourceOwner is ToolStripDropDown) {
				var tsdd = (ToolStripDropDown)sourceOwner;
				if (tsdd.OwnerItem == null) {
					if (activeForm != null) {
						return activeForm;
					} else {
						return sourceOwner;
					}
				} else {
					return ((ToolStripDropDown)sourceOwner).OwnerItem.GetWindowFromSender();
				}
			} else if (sourceOwner is ToolStrip) {
				var ts = (ToolStrip)sourceOwner;
				if (ts.Parent == null) {
					// ToolStrips sind also noch nicht in die Gesamtstruktur eingegliedert. 
					return ts;
				} else {
					return ts.Parent;
				}
			} else {
				if (activeForm != null) {
					return activeForm;
				}
			}

			TraceHelper.Assert(); // sowas sollte nicht passieren
			return null;
		}

		public static IWin32Window GetParentWindow (this IExecutionContext executionContext) {
			// A null context or a missing calling window gives null.
			if (executionContext?.GetCallingWindow() == null) {
				return null;
			}

			var parent = executionContext?.GetCallingWindow()?.ToWin32();

			// A calling window whose ToWin32 result is null is rejected as an incompatible
			// context.
			if (parent == null) {
				throw new InvalidOperationException("955784286: Inkompatibles Kontextobjekt.");
			}

			return parent;
		}

		public static IWin32Window GetParentWindow (this CommandExecuteArgs commandExecuteArgs) {
			return GetParentWindow(commandExecuteArgs.ExecutionContext);
		}

		public static IWin32Window GetParentWindow (this CommandUpdateArgs commandUpdateArgs) {
			return GetParentWindow(commandUpdateArgs.ExecutionContext);
		}

		public static IWindow GetParentIWindow (this CommandExecuteArgs commandExecuteArgs) {
			return commandExecuteArgs?.ExecutionContext?.GetCallingWindow();
		}

		public static IWindow GetParentIWindow (this CommandUpdateArgs commandUpdateArgs) {
			return commandUpdateArgs?.ExecutionContext?.GetCallingWindow();
		}
		#endregion


		public static IDisposable DisableWindow (this IWin32Window wnd) {
			return new DisableWindowHelper(wnd);
		}

		public static IDisposable WaitCursor (this IWin32Window wnd) {
			// A window that is not a Control is passed to WaitCursor as null.
			return new WaitCursor(wnd as Control);
		}

		public static IDisposable DisableRedraw (this IWin32Window wnd) {
			return new SetRedrawHelper(wnd);
		}
	}
}
