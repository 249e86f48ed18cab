/*
 * Reads special line-based text files through the text data provider, rewriting each line before
 * the base parser sees it. The file extension picks the separator and how many separators count as
 * field boundaries. NamFileStream then wraps the rest of each line after the last counted
 * separator in the text delimiter, so that later separators become field text. The whole file is
 * decoded, rewritten and buffered in memory when the stream is created, and the provider is
 * offered only when debug features are on.
 */
using Resources = BriveVik.Data.Providers.Properties.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BriveVik.Common;
using BriveVik.Data.Providers.Properties;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Common.IO;
using DrawingImage = BriveVik.Drawing.IImage;

namespace BriveVik.Data.Providers.TextDataProvider.LtSpecialTextFormats
{
	public class LtSpecialFormatTextProvider : TextDataProvider
	{
		public LtSpecialFormatTextProvider()
		{
			Caption = "Contoso Spezialtextformate";
			SeperatorChar = ' ';
			CultureInfo = System.Globalization.CultureInfo.InvariantCulture;
		}



		#region IDataProvider Members

		public override string Title
		{
			get { return "Contoso Spezialtextformate"; }
		}

		public override string Description
		{
			get { return "Importiert Contoso Spezialformate (NAM,TXP)"; }
		}

		public override DrawingImage GetIcon(IconProviderArgs args)
		{
			return Resources.LTSPEZIAL.ToBitmap(args);
		}

		public override bool CanUseProvider
		{
			get
			{
				// Offered only when the base allows it and debug features are enabled.
				return base.CanUseProvider && GlobalConfig.DebugFeatures;
			}
		}
		#endregion

		protected override TextReader GetStream()
		{
			//Check if the Filename exists
			if (!FileHelper.Exists(Filename))
				throw new FileNotFoundException(String.Format(Resources.File0NotFound, Filename), Filename);

			// ASCII is only a fallback, because OnFilenameChanged normally sets code page 1252
			// first.
			if (Encoding == null)
				Encoding = System.Text.Encoding.ASCII;

			// FileShare.ReadWrite lets the file be read while another process still has it open
			// for writing.
			FileStream fileStream = new FileStream(Filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			// The constructor reads the whole file into memory, and disposing its internal reader
			// closes the file stream.
			NamFileStream memStream = new NamFileStream(fileStream, Encoding, SeperatorChar, MaxSeparators, TextDelimiterChar);
			// ToBuffer writes with the default UTF-8 of StreamWriter, and this reader decodes
			// UTF-8 by default, so the file's own encoding is applied only once, when the file is
			// read.
			StreamReader reader = new StreamReader(memStream);

			return reader;
		}

		protected override void OnFilenameChanged()
		{
			base.OnFilenameChanged();
			if (string.IsNullOrEmpty(Filename))
				return;
			// Every non-empty filename resets the encoding to code page 1252, replacing any
			// earlier choice.
			Encoding = Encoding.GetEncoding(1252);
			// The extension is compared in lower case, so .NAM and .nam both match.
			string extension = Path.GetExtension(Filename).ToLower();
			if (extension == ".nam")
			{
				SeperatorChar = ' ';
				MaxSeparators = 2;
			}
			else if (extension == ".txp")
			{
				SeperatorChar = ';';
				MaxSeparators = 4;
			}
			else if (extension == ".ref")
			{
				SeperatorChar = '\t';
				MaxSeparators = 3;
			}
			else
			{
				// Unknown extensions keep the current separator and only reset the count to 10.
				MaxSeparators = 10;
			}
		}

		#region MaxSeparators

		private int m_maxSeparators = 10;

		public int MaxSeparators
		{
			get { return m_maxSeparators; }
			set
			{
				m_maxSeparators = value;
				// Raises the change notification on every set, even when the value has not
				// changed.
				RaiseSettingsChanged();
			}
		}

		#endregion //MaxSeparators

		#region PropertyPages

		public override List<WizardPage> PropertyPages
		{
			get
			{
				// The pages are created once and reused on later reads.
				if (wizardPages == null)
				{
					wizardPages = new List<WizardPage>();
					TextDataProviderPage1 page1 = new LtSpecialFormatTextDataProviderPage1();
					page1.Provider = this;
					wizardPages.Add(page1);

					TextDataProviderPage2 page2 = new LtSpecialFormatTextDataProviderPage2();
					page2.Provider = this;
					wizardPages.Add(page2);
				}
				return wizardPages;
			}
		}

		#endregion PropertyPages
	}


	/// <summary>
	/// A memory stream holding a rewritten copy of a text file, built completely in the
	/// constructor.
	/// </summary>
	internal class NamFileStream : MemoryStream
	{
		/// <summary>
		/// Returns the index of the nMaxCnt-th occurrence of c from startAt, -1 if there are fewer,
		/// and -1 when nMaxCnt is zero or negative. Example: "a b c d" with ' ' and 2 gives 3.
		/// </summary>
		private static int IndexOf(string s, char c, int startAt, int nMaxCnt)
		{
			if (nMaxCnt <= 0)
				return -1;

			int i = s.IndexOf(c, startAt);
			if (i < 0)
				return -1;

			if (nMaxCnt <= 1)
				return i;

			return IndexOf(s, c, i + 1, nMaxCnt - 1);
		}

		private static byte[] ToBuffer(Stream innerStream, Encoding encoding, char seperatorChar, int maxSeparators, char textDelimiterChar)
		{
			using (MemoryStream outputStream = new MemoryStream())
			using (StreamReader reader = new StreamReader(innerStream, encoding))
			using (StreamWriter writer = new StreamWriter(outputStream))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					//Problem: Pointkoordinaten enthalten Leerzeichen. Der Rest der Zeile nach dem letzten beachteten Trenner wird in Textbegrenzer eingeschlossen => Manipulierter Stream an den StreamReader
					int i = IndexOf(line, seperatorChar, 0, maxSeparators);
					// When fewer separators than the count are found, the line passes through
					// unchanged. With a count of zero or less, IndexOf gives -1 and the else
					// branch runs with i = -1, so the whole line is wrapped in delimiters.
					if (i < 0 && maxSeparators > 0) //nicht gefunden => keine Aenderung
						writer.WriteLine(line);
					else
					{
						StringBuilder sb = new StringBuilder();
						// Example with a space as separator and a count of 2: in P1 10 20 30 the
						// second space is at index 5, so the output is P1 10 and a space, then the
						// delimiter, then 20 30, then the delimiter.
						sb.Append(line.Substring(0, i + 1));
						sb.Append(textDelimiterChar);
						sb.Append(line.Substring(i + 1));
						sb.Append(textDelimiterChar);
						writer.WriteLine(sb.ToString());
					}
				}
				// Flushing before ToArray is needed because StreamWriter buffers text, and the
				// array would otherwise miss the end.
				writer.Flush();
				return outputStream.ToArray();
			}
		}

		/// <summary>
		/// The base MemoryStream is created over the finished buffer, so the input stream has been
		/// fully read and closed before construction returns.
		/// </summary>
		public NamFileStream(Stream innerStream, Encoding encoding, char seperatorChar, int maxSeparators, char textDelimiterChar) : base(ToBuffer(innerStream, encoding, seperatorChar, maxSeparators, textDelimiterChar)) { }
	}
}
