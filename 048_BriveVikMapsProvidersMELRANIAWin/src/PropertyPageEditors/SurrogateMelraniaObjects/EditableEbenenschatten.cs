/*
 * Holds a shadow colour and width copied from a MelraniaLogicalLayer by Init and copied back by
 * WriteBack, so property grid edits touch only this object until WriteBack runs. Schattenbreite
 * shows the stored width multiplied by Scale and divides by Scale when set, so the stored value
 * stays unscaled.
 */
using System.ComponentModel;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Design;
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Providers.MELRANIA.PropertyPages.SurrogateMelraniaObjects;

namespace BriveVik.Maps.Providers.MELRANIA.Winforms.PropertyPageEditors.SurrogateMelraniaObjects
{
	[DefaultResourceClass(typeof(SurrogateMelraniaObjects_Resources))]
	public class EditableEbenenschatten
	{
		static EditableEbenenschatten()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(EditableEbenenschatten));
		}

		public float Scale {
			get {
				return m_fScale;
			}
			set {
				m_fScale = value;
			}
		}

		/// <summary>
		/// Defaults to 1 so the shown width equals the stored one; e.g. with Scale 2 a stored 1.5
		/// shows as 3, and entering 4 stores 2.
		/// </summary>
		private float m_fScale = 1;

		[LTPropertyRes("Schattenfarbe")]
		[System.ComponentModel.Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor))]
		[System.ComponentModel.TypeConverter(typeof(ColorRGBTypeConverter))]
		public global::BriveVik.Drawing.Color Schattenfarbe {
			get {
				return m_clrSchatten;
			}
			set {
				m_clrSchatten = value;
			}
		}

		[LTPropertyRes("Schattenabstand")]
		[System.ComponentModel.TypeConverter(typeof(SizeFloatConverterPt))]
		[System.ComponentModel.Editor(typeof(LineWidthEditorPt), typeof(LTTypeEditor))]
		public float Schattenbreite {
			get {
				return m_sizeSchatten * m_fScale;
			}
			set {
				m_sizeSchatten = value / m_fScale;
			}
		}

		private global::BriveVik.Drawing.Color m_clrSchatten;
		private float m_sizeSchatten;

		public void Init(MelraniaLogicalLayer ll)
		{
			m_clrSchatten = ll.Schattenfarbe;
			// Init copies the raw layer width, so Scale only affects what the grid shows.
			m_sizeSchatten = ll.Schattenbreite;
		}

		public void WriteBack(MelraniaLogicalLayer ll)
		{
			ll.Schattenfarbe = m_clrSchatten;
			ll.Schattenbreite = m_sizeSchatten;
		}
	}
}
