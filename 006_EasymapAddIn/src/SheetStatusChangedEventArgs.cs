/*
 * Carries a status text and a position, both as strings, for a sheet status change; only code in
 * this assembly can create it, and the values cannot be changed afterwards.
 */
using System;
using System.Runtime.InteropServices;
using Easymap.AddIn.COM;

namespace Easymap.AddIn
{
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(ISheetStatusChangedEventArgs))]
	public class SheetStatusChangedEventArgs : EventArgs, ISheetStatusChangedEventArgs
	{
		internal SheetStatusChangedEventArgs(string text, string position)
		{
			Text = text;
			Position = position;
		}

		public string Text
		{
			get;
			private set;
		}

		public string Position
		{
			get;
			private set;
		}
	}
}
