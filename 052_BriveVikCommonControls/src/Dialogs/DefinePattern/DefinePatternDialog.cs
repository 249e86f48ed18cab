/*
 * A one-page wizard dialog for defining a repeating pattern bitmap, whose settings live in a
 * DefinePatternArgs object shared with its page. Settings round-trip as a creation tag, an
 * XML-serialized then compressed string. Assigning the tag before showing the dialog restores
 * earlier settings, and reading it after OK captures the edited ones. Static helpers show the
 * dialog and return the image, or null on cancel, or build a default two-color pattern without any
 * dialog.
 */
using System;

using BriveVik.Common.Controls.Wizard;
using BriveVik.Drawing;
using System.Windows.Forms;
using static System.ExtensionMethodsCommon;

namespace BriveVik.Common.Controls.Dialogs.DefinePattern
{
	public class DefinePatternDialog : WizardDialog
	{
		/// <summary>
		/// When a valid creation tag replaces this instance, the page must be pointed at the new
		/// object, as the CreationTag setter does.
		/// </summary>
		private DefinePatternArgs m_args = new DefinePatternArgs(4,4);

		public DefinePatternDialog()
		{
			var page = new PageDefinePattern();

			this.m_args.Size = PageDefinePattern.DefaultPatternSize;
			// The page edits this same object, so Image reflects the user's changes.
			page.PatternDefinition = this.m_args;
			this.Pages.Add(page);

			UsePageCaptionAsTitle = true;
		}

		public IBitmap Image
		{
			get
			{
				return m_args.GetImage();
			}
		}

		private static string GetCreationTag(DefinePatternArgs args)
		{
			string s = BriveVik.Common.Xml.ObjectToStringConverter.ToXmlString(args, null);
			string result = BriveVik.Common.Strings.StringCompression.CompressString(s);
			return result;
		}

		private static DefinePatternArgs FromCreationTag(string tag)
		{
			if (string.IsNullOrEmpty(tag))
			{ return null; }

			// A null or empty tag, or any decompression or deserialization failure, yields null.
			try
			{
				string s = BriveVik.Common.Strings.StringCompression.DecompressString(tag);
				DefinePatternArgs result = BriveVik.Common.Xml.ObjectToStringConverter.FromXmlString(s, null) as DefinePatternArgs;
				return result;
			}
			catch (Exception)
			{ return null; }

		}
		public string CreationTag
		{
			get { return GetCreationTag(this.m_args); }
			set
			{
				var args = DefinePatternDialog.FromCreationTag(value);
				// An unreadable tag leaves the current settings and page untouched.
				if (args == null)
				{ return; }
				this.m_args = args;
				PageDefinePattern page = Pages[0] as PageDefinePattern;
				{
					if (page != null)
					{ page.PatternDefinition = this.m_args; }
				}
			}
		}

		public static IBitmap AskForImageCreation(IWin32Window parentWindow)
		{
			using (var dlg = new DefinePatternDialog())
			{
				if (dlg.ShowDialog(parentWindow) != DialogResult.OK)
				{ return null; }

				return dlg.Image;
			}
		}


		public static IBitmap GetDefaultPattern(IWin32Window parentWindow, Color c1, Color c2, ref string creationTag)
		{
			DefinePatternArgs args = new DefinePatternArgs(4, 4);
			args.Background = new SolidBrush(c2);
			args.Size = PageDefinePattern.DefaultPatternSize;

			DefineSymbolArgs symbolArgs = new DefineSymbolArgs();
			symbolArgs.Brush = new SolidBrush(c1);
			symbolArgs.Size = args.Size / args.RowCount;
			var ti = BriveVik.Common.Graphics.TransparentImage.DefaultTransparentImage.Instance.CloneTyped();
			ti.EmbedPicture =true;

			symbolArgs.Image = ti;
			args.SymbolArgs[0] = symbolArgs;
			// Cloning gives the second slot its own symbol object instead of sharing the first.
			args.SymbolArgs[10] = symbolArgs.CloneTyped();

			creationTag = GetCreationTag(args);
			var result = args.GetImage();
			return result;
		}

		public static IBitmap AskForImageCreation(IWin32Window parentWindow, ref string creationTag)
		{
			using (var dlg = new DefinePatternDialog())
			{
				dlg.CreationTag = creationTag;
				if (dlg.ShowDialog(parentWindow) != DialogResult.OK)
				{ return null; }
				// The caller's tag changes only on OK; a cancel leaves it as passed in.
				creationTag = dlg.CreationTag;
				return dlg.Image;
			}
		}

	}
}
