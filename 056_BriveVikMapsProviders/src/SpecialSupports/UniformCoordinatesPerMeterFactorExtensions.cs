namespace BriveVik.Maps.Providers.SpecialSupports
{
	/// <summary>
	/// Extension methods for the IUniformCoordinatesPerMeterFactor interface.
	/// </summary>
	public static class UniformCoordinatesPerMeterFactorExtensions
	{
		/// <summary>
		/// Gets the uniform coordinates per meter factor of the specified physical map.
		/// </summary>
		/// <param name="physicalMap">The physical map.</param>
		/// <returns></returns>
		public static double GetUniformCoordinatesPerMeterFactor(this IPhysicalMap physicalMap)
		{
			// A map that reports its own uniform factor always wins over the bounds check below.
			IUniformCoordinatesPerMeterFactor uniform = physicalMap as IUniformCoordinatesPerMeterFactor;
			if ((uniform != null) && uniform.HasUniformCoordinatesPerMeterFactor())
				return uniform.GetUniformCoordinatesPerMeterFactor();
			// Bounds that fit within ±90 and ±360 are treated as degrees. 360/40,000,000 gives
			// 9e-6 degrees per meter, and any other bounds give 1 unit per meter.
			if (physicalMap.BoundsAvailable)
			{
				if (physicalMap.Bounds.Top >= -90)
				{
					if (physicalMap.Bounds.Bottom <= 90)
					{
						if (physicalMap.Bounds.Left >= -360)
						{
							if (physicalMap.Bounds.Right < 360)
							{
								return 360f / 40000000f;
							}
						}
					}
				}
			}
			return 1;
		}
	}
}
