/*
 * Keeps a windowless component's caption built from a source text that the component exposes
 * through ITextAutoCaptionTarget. The text is shortened and prefixed with the target's type
 * caption. Setting Element subscribes to the target's change event and applies the caption at
 * once. OnAutoCaptionSrcChanged rewrites the caption only while AutoSetCaption is true, and the
 * ResetAutoSetCaption command turns that flag back on.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents;
using System;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Easymap.Controls.WindowlessComponents.AutoCaptions
{
	public class TextAutoCaption
	{
		private WindowlessComponent m_wc;
		private ITextAutoCaptionTarget m_actgt;
        private bool m_AutoSetCaption = true;

		public TextAutoCaption(WindowlessComponent element)
		{
			Element = element;
		}


		public WindowlessComponent Element
		{
			get { return m_wc; }
			set 
			{ 
				m_wc = value;
				m_actgt = value as ITextAutoCaptionTarget;
				if (m_actgt == null)
					throw new ArgumentException("Element muss ITextAutoCaptionTarget implementieren.");
				m_actgt.AutoCaptionSrcChanged += new EventHandler(m_actgt_AutoCaptionSrcChanged);
				OnAutoCaptionSrcChanged(this, EventArgs.Empty);
			}
		}

		void m_actgt_AutoCaptionSrcChanged(object sender, EventArgs e)
		{}

		public bool AutoSetCaption
		{
			get { return m_AutoSetCaption; }
			set 
			{ 
				m_AutoSetCaption = value;
			}
		}

		/// <summary>
		/// Registers the reset command and the handler that refreshes its visibility, both on the
		/// current Element; with no Element it throws.
		/// </summary>
		private void SetResetAutoCaptionCmd()
		{
			if (Element == null)
				throw new InvalidOperationException("Element=null");

            GeneralCommand cmd = new GeneralCommand(
                "ResetAutoSetCaption",
                WindowlessComponents_Resources.BezeichnungZuruecksetzen,
                new GeneralCommandEventHandler(cmd_ResetAutoSetCaption));

            Element.Commands.UpdateCommands += new EventHandler(Commands_UpdateCommands);
            
			Element.Commands.Add(cmd);
		}

        void Commands_UpdateCommands(object sender, EventArgs e)
        {
            var cmd = Element.Commands["ResetAutoSetCaption"];
            if (cmd == null) return;
            // The reset command is visible only while exactly Shift and Control are held, with no
            // other modifier key.
            cmd.Visible = Control.ModifierKeys == (Keys.Shift | Keys.Control);
        }

        void cmd_ResetAutoSetCaption(object sender, GeneralCommandEventArgs e)
		{
			// Turning auto mode back on and reapplying replaces any manual caption with the
			// generated one.
			m_AutoSetCaption = true;
			OnAutoCaptionSrcChanged(this, EventArgs.Empty);
		}


        public void OnAutoCaptionSrcChanged(object sender, EventArgs e)
        {
            if (m_AutoSetCaption)
            {
                string s = GetCaptionText();

				//wenn bereits richtig gesetzt, ist es genausogut eine manuelle Bezeichung
				//(nur schwer nachweisbar, aber der Nutzer bekommt es ja auch nicht mit)
                if (!object.Equals(s, m_wc.Caption))
                    m_wc.Caption = s;

                m_AutoSetCaption = true; //nach Zuweisung zurücksetzen
                // A Name change is raised even when the caption was already correct and left
                // unchanged.
                m_wc.RaiseChangedExternal(ChangeCategory.Name);
            }
        }


		public string GetCaptionText()
		{
			string s = m_actgt.AutoCaptionSrcText;
			// An empty or null source gives the resource's empty-text caption, without a type
			// prefix.
			if (!string.IsNullOrEmpty(s))
			{
				// Line breaks become spaces first, so the length check and the search for spaces
				// treat them as word gaps.
				s = s.Replace("\r\n", " ");
				s = s.Replace("\n", " ");

				//Max. 20 Chars incl. dots
				int i = 20 - 4;
				// The cut point starts at 16. First, a space at 17 to 19 moves it later. Then a
				// space going down from i-1 to i-3 moves it earlier, and the lowest such space
				// wins. Example: a 30-character text whose only space is at 18 keeps 18 characters
				// plus "...".
				if (s.Length > i)
				{
					for (int n = i + 1; n < Math.Min(i + 4, s.Length); ++n)
					{
						if (s[n] == ' ')
							i = n; //längere Version mit Whitespace

					}
					for (int n = i - 1; n > Math.Max(i - 4, 3); --n)
					{
						if (s[n] == ' ')
							i = n;
					}

					s = s.Substring(0, i) + "...";
				}

				// For example, type caption Text and source Hello give: Text "Hello".
				s = String.Format("{0} \"{1}\"", m_actgt.TypeCaption, s);
			}
			else
				s = WindowlessComponents_Resources.TextLeer;
			return s;
		}
	}
}
