using System;

namespace BriveVik.Maps.Analysis.LegendComponents.WindowlessControls
{
#pragma warning disable 1591

	/// <summary>
	/// Represents a window-less component which provides non-linear graphic scale sizing behaviour.
	/// </summary>
	/// <remarks>
	/// Components implementing this interface provide non-linear graphic scale sizing behaviour. This enables that the 
	/// component's properties such as <see cref="IWindowlessComponent.DisplayRectangle"/>, <see cref="WindowlessLine.Width"/>
	/// and <see cref="IDrawingParameters.SymbolSizeForLayers"/> are adjusted to be held constant with respect to the
	/// scaling applied to the map view. Constant here means constant size when displayed in a 
	/// <see cref="System.Windows.Forms.PropertyGrid"/> control.</remarks>
	/// <seealso cref="INonlinearGraphicScaleDependentSizeLogic"/>
	/// <seealso cref="NonlinearGraphicScaleSizingBehaviours"/>
	public interface INonlinearGraphicScaleDependentElement
	{
		/// <summary>
		/// Gets or sets a non-linear sizing logic.
		/// </summary>
		/// <value>A class that implements the interface INonlinearGraphicScaleDependentSizeLogic</value>
		/// <exception cref="ArgumentNullException">
		/// Thrown when the property is set to a null value.
		/// </exception>
		INonlinearGraphicScaleDependentSizeLogic ObjNonlinearSizeLogic{get;set;}
		/// <summary>
		/// Chooses whether nonlinear sizing affects only the size or also the position.
		/// </summary>
		NonlinearGraphicScaleSizingBehaviours NonlinearGraphicScaleSizingBehaviour{get;set;}

	}
}
