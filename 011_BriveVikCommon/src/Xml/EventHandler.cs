/*
 * Delegate for invocation errors, carrying the sender and an InvokationErrorEventArgs.
 */
using System.Xml;

namespace BriveVik.Common.Xml
{
    public delegate void InvokationErrorEventHandler(object sender, InvokationErrorEventArgs e);
}
