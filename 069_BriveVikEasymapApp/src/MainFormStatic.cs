/*
 * Static events let code outside the main form observe the welcome screen opening and actions
 * taken on it. Only the internal raise methods below can fire them, and each raise passes the
 * sender and arguments through unchanged.
 */
using System;

namespace BriveVik.Easymap.App {
    using BriveVik.Common.Controls.Dialogs.WelcomeScreen;
    using BriveVik.Easymap.App.Doc;

    public static class MainFormStatic {
        /// <summary>
        /// Because the event is static, each attached handler and its target object stay reachable
        /// until removed with -=.
        /// </summary>
        public static event EventHandler<WelcomeScreenActionArgs> WelcomeScreenAction;

        public static event EventHandler<WelcomeScreenActionArgs> WelcomeScreenOpening;

        internal static void OnWelcomeScreenOpening(
            object sender, WelcomeScreenActionArgs args
        ) {
            WelcomeScreenOpening?.Invoke(sender, args);
        }

        internal static void OnWelcomeScreenAction(
            object sender, WelcomeScreenActionArgs args
        ) {
            WelcomeScreenAction?.Invoke(sender, args);
        }

        /// <summary>
        /// The settable properties let whoever raises the event fill in the document, control and
        /// item, and handlers read them from the same instance.
        /// </summary>
        public class WelcomeScreenActionArgs
: EventArgs {
            public EMDocument Document {
                get; set;
            }

            public WelcomeScreenControl WelcomeScreen {
                get; set;
            }

            public GroupItem Item {
                get; set;
            }
        }
    }
}
