/*
 * Wraps the host's registered-command arguments for add-in command callbacks. The command's
 * document is exposed as a COM-visible property, and the host object is turned into an add-in
 * wrapper only when that property is read.
 */
using System;
using Easymap.AddIn.Common;

namespace Easymap.AddIn
{
	/// <summary>
	/// Supplies information need for command callbacks
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.ComDefaultInterface(typeof(IDocumentProperty))]
	public sealed class CommandArgs : EventArgs, IDocumentProperty
	{
		private BriveVik.Easymap.App.EMRegisteredCommandArgs m_Args;

		internal CommandArgs(BriveVik.Easymap.App.EMRegisteredCommandArgs args)
		{
 			this.m_Args = args;
		}
		/// <summary>
		/// Get document
		/// </summary>
		public Document Document
		{
			get
			{
				// The wrapper is built inside Invoker.Invoke and its result returned. Each read
				// calls CreateWrapper again on the host document.
				return BriveVik.Common.Threading.Invoker.Invoke(() =>
				{
					return (Document)Creator.Current.CreateWrapper(m_Args.Document);
				});
			}
		}
	}
}
