/*
 * Holds a named paper size whose width and height are converted to centimetres once, in the
 * constructor, so readers of CmWidth and CmHeight never see the input unit; the three-argument
 * constructor takes centimetres.
 */
using BriveVik.Common.Printing;

namespace BriveVik.Easymap.Controls.WindowlessComponents.Printing
{
	/// <summary>
	/// Eintrag der Flächenauswahl im Seitendialog: eine Papiergröße mit Namen, gespeichert in cm.
	/// </summary>
	public class PhysicalPageSizeF
	{
		/// <summary>
		/// Eintrag "Benutzerdefiniert": hat keine eigene Größe.
		/// </summary>
		public static readonly PhysicalPageSizeF Userdefined = new PhysicalPageSizeF(0f, 0f, "Benutzerdefiniert");

		public PhysicalPageSizeF(float width, float height, string name)
			: this(width, height, name, DeviceIndependentPageSettings.MeasurementUnit.Centimeter)
		{
		}

		public PhysicalPageSizeF(float width, float height, string name, DeviceIndependentPageSettings.MeasurementUnit unit)
		{
			Name = name;
			CmWidth = ToCm(width, unit);
			CmHeight = ToCm(height, unit);
		}

		public string Name { get; }

		public float CmWidth { get; }

		public float CmHeight { get; }

		/// <summary>
		/// Example: 210 mm gives 21 cm, while 8.5 in and 850 hundredths of an inch both give 21.59
		/// cm; centimetres and any other unit pass through unchanged.
		/// </summary>
		private static float ToCm(float value, DeviceIndependentPageSettings.MeasurementUnit unit)
		{
			switch (unit)
			{
				case DeviceIndependentPageSettings.MeasurementUnit.Millimeter:
					return value / 10f;
				case DeviceIndependentPageSettings.MeasurementUnit.Inches:
					return value * 2.54f;
				case DeviceIndependentPageSettings.MeasurementUnit.HundrethInches:
					return value * 2.54f / 100f;
				default:
					return value;
			}
		}

		/// <summary>
		/// The name alone is the entry's text.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}
	}
}
