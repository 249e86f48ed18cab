using System;
using System.ComponentModel;
using System.Text;

namespace BriveVik.Common.Controls.Localization
{
	/// <summary>
	/// Designer component that holds one localizable text of a form (messages, formats, filters),
	/// so the text is translated with the form's resources (ApplyResources sets <see cref="Value"/>).
	/// Converts implicitly to string.
	/// </summary>
	[ToolboxItem(true)]
	[DefaultProperty("Value")]
	public class LocalizedText : Component
	{
		private string m_value = string.Empty;

		public LocalizedText()
		{
		}

		public LocalizedText(IContainer container)
			: this()
		{
			if (container != null)
				container.Add(this);
		}

		/// <summary>
		/// The text as stored in the resources.
		/// </summary>
		[Localizable(true)]
		[DefaultValue("")]
		[Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		public string Value
		{
			get { return m_value; }
			set { m_value = value ?? string.Empty; }
		}

		/// <summary>
		/// The text with the escape sequences \n, \r, \t and \\ turned into their characters
		/// (the designer stores line breaks of messages escaped).
		/// </summary>
		[Browsable(false)]
		public string UnescapedValue
		{
			get
			{
				if (m_value.IndexOf('\\') < 0)
					return m_value;
				StringBuilder sb = new StringBuilder(m_value.Length);
				for (int i = 0; i < m_value.Length; i++)
				{
					char c = m_value[i];
					if (c == '\\' && i + 1 < m_value.Length)
					{
						char n = m_value[i + 1];
						switch (n)
						{
							case 'n': sb.Append('\n'); i++; continue;
							case 'r': sb.Append('\r'); i++; continue;
							case 't': sb.Append('\t'); i++; continue;
							case '\\': sb.Append('\\'); i++; continue;
						}
					}
					sb.Append(c);
				}
				return sb.ToString();
			}
		}

		public override string ToString()
		{
			return m_value;
		}

		public static implicit operator string(LocalizedText text)
		{
			return text != null ? text.Value : null;
		}
	}
}
