using BriveVik.Common.UIElements;

namespace BriveVik.Common.UIServices
{
    /// <summary>
    /// Argumente für <see cref="IMessageBox.ShowMessageBox"/>
    /// </summary>
    public class ShowMessageBoxArgs
    {
        /// <summary>
        /// Owner is fixed here and has a private setter. Text stays writable, so a service may
        /// change it after construction.
        /// </summary>
        public ShowMessageBoxArgs(IWindow owner, string text)
        {
            this.Owner = owner;
            // Icon defaults to Information, while Buttons keeps the enum default unless it is set.
            this.Text = text;
        }
        /// <summary>
        /// Eigner. Kann <c>null</c> enthalten.
        /// </summary>
        public IWindow Owner { get; private set; }
        /// <summary>
        /// Meldungstext
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// Überschrift
        /// </summary>
        public string Caption { get; set; }
        /// <summary>
        /// Auszugebendes Icon.
        /// </summary>
        public MBIcon Icon { get; set; } = MBIcon.Information;
        /// <summary>
        /// Darzustellende Schaltfläche.
        /// </summary>
        public MBButtons Buttons { get; set; }
    }
}
