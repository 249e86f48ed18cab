using BriveVik.Common.UIElements;
using BriveVik.Undo;

namespace BriveVik.Common.UIServices
{
    /// <summary>
    /// Lets callers show a message box through IMessageBox without building ShowMessageBoxArgs
    /// themselves.
    /// </summary>
    public static class MessageBoxExtensions
    {
        /// <summary>
        /// Zeigt ein Meldungsfenster an.
        /// </summary>
        /// <remarks>
        /// Mit diesem Dienst ist es möglich, seine Meldungsfenster von der UI-Technologie
        /// unabhängig zu gestalten.
        /// </remarks>
        /// <param name="owner">Eigner. Kann <c>null</c> enthalten.</param>
        /// <param name="text">Meldungstext.</param>
        /// <param name="caption">Überschrift.</param>
        /// <param name="buttons">Darzustellende Schaltflächen.</param>
        /// <param name="icon">Darzustellendes System-Icon. Default-Wert ist <see cref="MBIcon.Information"/>.</param>
        /// <returns>
        /// Die gewählte Schaltfläche. Die möglichen Werte sind abhängig von der 
        /// als Parameter übergebenen Schaltfläche
        /// </returns>
        public static DlgResult ShowMessageBox(this IMessageBox mbSvc, IWindow owner, string text, string caption,
                                               MBButtons buttons = MBButtons.OKCancel, MBIcon icon = MBIcon.Information)
        {
            // Owner and text go through the constructor, and the rest is set afterwards, so the
            // args carry exactly the values passed here.
            var args = new ShowMessageBoxArgs(owner, text);
            args.Caption = caption;
            args.Buttons = buttons;
            args.Icon = icon;

            // The result comes from the service, so which DlgResult values can come back depends
            // on the buttons passed in.
            return mbSvc.ShowMessageBox(args);
        }
    }
}
