namespace BriveVik.WindowlessComponents.Special.Special.Skalierung
{
	/// <summary>
	/// SetNew replaces the scale range, and Intersection narrows the existing one.
	/// </summary>
	public enum VisibilityControllerScaleOps
	{
		SetNew,
		Intersection,
		// Other names the callers use for the values above.
		Replace = SetNew
	}
}
