/*
 * A delegate type for handlers that take a sender and KlassifizierungControlProxyRealizeEventArgs.
 */
namespace BriveVik.Classify.WinForms.TabbedEditCtrl
{
	public delegate void KlassifizierungControlProxyRealizeEventHandler(object sender, KlassifizierungControlProxyRealizeEventArgs args);
}
