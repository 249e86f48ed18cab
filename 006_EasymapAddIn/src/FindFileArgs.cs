/*
 * Exposes a host find-file event to add-ins over COM. Each property forwards its get and set to
 * the wrapped event's FindFileInfo, so an add-in changes the host's event data rather than a copy
 * kept here. Cancel and Owner are the two exceptions.
 */
using System;
using System.Windows.Forms;

namespace Easymap.AddIn
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.ComDefaultInterface(typeof(COM.IFindFileArgs))]
	public class FindFileArgs : EventArgs, COM.IFindFileArgs
	{
		/// <summary>
		/// This is the only state. The internal constructor sets it once, so add-ins cannot create
		/// this type and only receive instances from the add-in layer.
		/// </summary>
		private BriveVik.Common.IO.FindFileEventArgs _Args;

		internal FindFileArgs(BriveVik.Common.IO.FindFileEventArgs args)
		{
			_Args = args;
		}

		public bool AskBrowse { get { return _Args.FindFileInfo.AskBrowse; } set { _Args.FindFileInfo.AskBrowse = value; } }

		public string Title { get { return _Args.FindFileInfo.Title; } set { _Args.FindFileInfo.Title = value; } }

		public string FileTypeDescription { get { return _Args.FindFileInfo.FileTypeDescription; } set { _Args.FindFileInfo.FileTypeDescription = value; } }

		public string OldFilename { get { return _Args.FindFileInfo.OldFilename; } set { _Args.FindFileInfo.OldFilename = value; } }

		public string NewFilename { get { return _Args.FindFileInfo.NewFilename; } set { _Args.FindFileInfo.NewFilename = value; } }

		public string LinkFilename { get { return _Args.FindFileInfo.LinkFilename; } set { _Args.FindFileInfo.LinkFilename = value; } }

		public string DefaultExtension { get { return _Args.FindFileInfo.DefaultExtension; } set { _Args.FindFileInfo.DefaultExtension = value; } }

		public string Filter { get { return _Args.FindFileInfo.Filter; } set { _Args.FindFileInfo.Filter = value; } }

		public bool SameFileOnly { get { return _Args.FindFileInfo.SameFileOnly; } set { _Args.FindFileInfo.SameFileOnly = value; } }

		public string InitialDirectory { get { return _Args.FindFileInfo.InitialDirectory; } set { _Args.FindFileInfo.InitialDirectory = value; } }

		/// <summary>
		/// Cancel lives on the event itself, reached through the CancelEventArgs cast, not on
		/// FindFileInfo like the other properties.
		/// </summary>
		public bool Cancel { get { return ((System.ComponentModel.CancelEventArgs)_Args).Cancel; } set { ((System.ComponentModel.CancelEventArgs)_Args).Cancel = value; } }

		/// <summary>
		/// This property is read-only. The stored owner is converted with ToWin32 on each read, and
		/// an add-in cannot replace it from here.
		/// </summary>
		public System.Windows.Forms.IWin32Window Owner { get { return _Args.FindFileInfo.Owner.ToWin32(); } }
	}
}
