/*
 * Disposable, cloneable icon with a native handle and a size, which can be saved to a stream or
 * turned into an IBitmap.
 */
using System;
using System.IO;
using System.ComponentModel;

namespace BriveVik.Drawing
{
	public interface IIcon : ICloneable, IDisposable
	{
		[DefaultValue(false)]
		bool AutodisposeHandle { get; set; }
		[Browsable(false)]
		IntPtr Handle { get; }
		[Browsable(false)]
		int Height { get; }
		Size Size { get; }
		[Browsable(false)]
		int Width { get; }
		void Save(Stream outputStream);
		string ToString();
		IBitmap ToBitmap();
	}
}
