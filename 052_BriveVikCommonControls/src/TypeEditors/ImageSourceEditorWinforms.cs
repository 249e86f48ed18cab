/*
 * Lets the user pick an image file in a modal open-file dialog and returns the chosen file name.
 * The dialog starts in the current value's directory, or in the symbol path when none is found,
 * and offers the images MRU list. If the provider has no editor service or owner window, or the
 * user does not confirm, the original value comes back.
 */
namespace BriveVik.Common.Controls.TypeEditors
{
using System;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Windows.Forms.Design;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.FileDialogs;
using BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.Common.GarlaRio;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Utilities.UI_Helper.MRUList;
using BriveVik.Common.Utilities;
using BriveVik.Drawing.Design;


///<summary>
/// Type editor for image sources.
///</summary>
///
[BaseTypeEditor(typeof(ImageSourceEditor))]
public class ImageSourceEditorWinforms : ImageSourceEditor
{
	public ImageSourceEditorWinforms()
	{

  }

  public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
  { 
    return LTTypeEditorEditStyle.Modal;
  }

  /// <summary>
  /// Virtual, so subclasses can change which file types the dialog offers.
  /// </summary>
  protected virtual String FileFilter
  { // get
    get { return BriveVik.Common.Controls.TypeEditors_Resources.ImageFormatString; }
  }

	/// <summary>
	/// Builds a new list on each call and loads its stored entries from the MRU\Images subkey.
	/// </summary>
	public static IMRUList GetImagesMruList()
	{
		var res = new MRUList
		{
			SubKey = @"MRU\Images"
		};
		res.Load();
		return res;
	}

  public override Object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value)
  {
    IWindowsFormsEditorService	edSvc = provider.GetService<IWindowsFormsEditorService>();

    if (edSvc == null) return value;

		System.Windows.Forms.IWin32Window owner = provider.GetService<System.Windows.Forms.IWin32Window>();

		if (owner == null) return value;

		String	filename = value as string;
		String	initial_directory = null;

		if (!string.IsNullOrEmpty(filename))
		{
			// GetDirectoryName can throw on malformed paths. The error is swallowed, so the dialog
			// falls back to the symbol path. A bare name such as img.emf yields an empty string
			// rather than null, so it gets no fallback.
			try
			{
				initial_directory = System.IO.Path.GetDirectoryName(filename);
			}
			catch{}
		}


		var args = new global::BriveVik.Common.Controls.FileDialogs.OpenFileDialogArgs();
    
    args.Parent					= owner;
    args.Filter					= FileFilter;
		args.InitialDirectory		= initial_directory ?? CommonPaths.SymbolPath;
    args.DefaultExtension		= "emf";
    args.DialogViewType			= global::BriveVik.Common.Controls.FileDialogs.DialogViewTypes.Thumbnails;
		args.MRUList				= GetImagesMruList();

    var result = FileDialog.ShowOpenFileDialog(args, false);
    if (result != System.Windows.Forms.DialogResult.OK) return value;

		var resultImage = args.Filename;

    return resultImage;
  }
}
}
