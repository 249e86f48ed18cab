/*
 * Declares a handler signature: an object sender plus a GiveFeedbackEventArgsF.
 */
using System.Windows.Forms;

namespace BriveVik.WindowlessComponents {

	public delegate void GiveFeedbackEventHandlerF( object sender, GiveFeedbackEventArgsF e );

}
