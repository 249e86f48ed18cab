/*
 * Maps a message box icon to the matching SystemSounds sound and plays it.
 */
using System.Media;
using System.Windows.Forms;

namespace BriveVik.Easymap.Publisher
{
    /// <summary>
    /// Plays the system sound that belongs to a message box icon.
    /// </summary>
    internal static class MessageBeep
    {
        public static void Beep(MessageBoxIcon icon)
        {
            switch (icon)
            {
                // Error and Stop share Hand's enum value, Warning shares Exclamation's and
                // Information shares Asterisk's, so those names land in these same cases.
                case MessageBoxIcon.Hand:
                    SystemSounds.Hand.Play();
                    break;
                case MessageBoxIcon.Question:
                    SystemSounds.Question.Play();
                    break;
                case MessageBoxIcon.Exclamation:
                    SystemSounds.Exclamation.Play();
                    break;
                case MessageBoxIcon.Asterisk:
                    SystemSounds.Asterisk.Play();
                    break;
                default:
                    // None and any other value play the default beep.
                    SystemSounds.Beep.Play();
                    break;
            }
        }
    }
}
