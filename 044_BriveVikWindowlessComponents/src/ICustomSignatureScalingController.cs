/*
 * Disposable contract: a per-component scale adaption, an adapted scaling factor and a Changed
 * event.
 */
using BriveVik.Drawing;

using System;

namespace BriveVik.WindowlessComponents {
	public interface ICustomSignatureScalingController : IDisposable {
		float GetSignatureScaleAdaption( WindowlessComponent wc );


		event EventHandler Changed;

		float GetAdaptedScalingFactor( float mapBoundScalingFactor, bool identityIfMapBound );
	}
}
