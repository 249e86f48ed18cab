/*
 * Holds one process-wide, settable choice of how alpha values in HTML color notation are read; the
 * static constructor starts it as Default.
 */
using System.ComponentModel;

namespace BriveVik.Common.Graphics
{
	/// <summary>
	/// als globale Einstellung gedacht
	/// </summary>
	public static class HtmlAlphaRepresentation
	{
		/// <summary>
		/// als globale Einstellung gedacht
		/// </summary>
		public enum HtmlAlphaRepresentations
		{
			[Description("#FF000000 ist weiß, #00000000 ist transparent")]
			Default,
			[Description("#00000000 ist weiß, #FF000000 ist transparent")]
			Inverted,
			[Description("#00FF0000 ist rot (fehlender Alphawert), #00000000 ist transparent")]
			IfMissing
		}

		static HtmlAlphaRepresentation()
		{
			Value = HtmlAlphaRepresentations.Default;
		}

		/// <summary>
		/// Plain static property without locking; any caller changes it for the whole process.
		/// </summary>
		public static HtmlAlphaRepresentations Value { get; set; }
	}
}
