using System;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.MenuSupport
{
    /// <summary>
    /// The main window's status bar: the status text (toolStatusText), the progress bar
    /// (toolProgress), the pair for background work (toolStatusTextBackground,
    /// toolProgressBackground) and further labels found by name (e.g. toolStatusMouseInfo).
    /// </summary>
    public sealed class StatusBarHelper : IDisposable
    {
        private Form m_Form;

        /// <summary>
        /// Environment.TickCount of the last DoEvents; 0 means never.
        /// </summary>
        private int m_nLastDoEvents;

        public StatusBarHelper(Form form)
        {
            m_Form = form;
        }

        private ToolStrip StatusStrip
        {
            get
            {
                if (m_Form == null || m_Form.IsDisposed)
                {
                    return null;
                }
                Control[] found = m_Form.Controls.Find("statusStrip", true);
                return found.Length > 0 ? found[0] as ToolStrip : null;
            }
        }

        private T GetItem<T>(string name) where T : ToolStripItem
        {
            return StatusStrip?.Items[name] as T;
        }

        private ToolStripProgressBar Progress => GetItem<ToolStripProgressBar>("toolProgress");

        private ToolStripProgressBar ProgressBackground => GetItem<ToolStripProgressBar>("toolProgressBackground");

        #region Text
        /// <summary>
        /// Sets the status text; an empty text shows the default text, null is ignored. While long
        /// work runs the label is repainted about once a second.
        /// </summary>
        public void SetText(string text)
        {
            if (text == null)
            {
                return;
            }
            if (text.Length == 0)
            {
                text = Properties.Resources.DefaultStatusText;
            }
            SetLabelText(text, "toolStatusText");
            StatusStrip?.Refresh();

            int nTicks = Environment.TickCount;
            if (m_nLastDoEvents == 0 || nTicks - m_nLastDoEvents > 1000)
            {
                Application.DoEvents();
                m_nLastDoEvents = nTicks;
            }
        }

        public string GetText()
        {
            return GetItem<ToolStripItem>("toolStatusText")?.Text;
        }

        /// <summary>
        /// Sets the text of the named status bar item.
        /// </summary>
        public void SetLabelText(string text, string toolName)
        {
            ToolStripItem item = GetItem<ToolStripItem>(toolName);
            if (item != null)
            {
                item.Text = text;
            }
        }

        /// <summary>
        /// Puts the status text to the given text (the default text for null), so that a text
        /// left behind by an earlier action is not shown again.
        /// </summary>
        public void PreventRestore(string text)
        {
            SetLabelText(string.IsNullOrEmpty(text) ? Properties.Resources.DefaultStatusText : text, "toolStatusText");
        }
        #endregion

        #region Progress
        public bool ProgressBarEnabled
        {
            get { return Progress?.Visible ?? false; }
            set
            {
                ToolStripProgressBar progress = Progress;
                if (progress != null)
                {
                    progress.Visible = value;
                }
            }
        }

        /// <summary>
        /// Sets the progress in percent (clamped to the bar's range).
        /// </summary>
        public void SetProgress(int value)
        {
            ToolStripProgressBar progress = Progress;
            if (progress != null)
            {
                progress.Value = Math.Max(progress.Minimum, Math.Min(progress.Maximum, value));
            }
        }

        public int GetProgress()
        {
            return Progress?.Value ?? 0;
        }

        public void SetProgressMarquee(bool marquee)
        {
            ToolStripProgressBar progress = Progress;
            if (progress != null)
            {
                progress.Style = marquee ? ProgressBarStyle.Marquee : ProgressBarStyle.Continuous;
            }
        }

        public bool GetProgressMarquee()
        {
            return Progress?.Style == ProgressBarStyle.Marquee;
        }
        #endregion

        #region Background work
        public void EnableProgressBarBackground()
        {
            SetBackgroundVisible(true);
        }

        public void DisableProgressBarBackground()
        {
            SetBackgroundVisible(false);
        }

        private void SetBackgroundVisible(bool visible)
        {
            ToolStripProgressBar progress = ProgressBackground;
            if (progress != null)
            {
                progress.Visible = visible;
            }
            ToolStripItem label = GetItem<ToolStripItem>("toolStatusTextBackground");
            if (label != null)
            {
                label.Visible = visible;
            }
        }

        public void SetProgressBackground(int value)
        {
            ToolStripProgressBar progress = ProgressBackground;
            if (progress != null)
            {
                progress.Value = Math.Max(progress.Minimum, Math.Min(progress.Maximum, value));
            }
        }

        public void SetTextBackground(string text)
        {
            SetLabelText(text ?? string.Empty, "toolStatusTextBackground");
        }
        #endregion

        public void Dispose()
        {
            m_Form = null;
        }
    }
}
