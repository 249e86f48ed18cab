/*
 * Settings page for a Rect decoration element that lets the property grid pick its drawn form and,
 * in some setups, read or replace its outline as a WKT string. The form choices come from a nested
 * converter that adds a user-defined polygon entry, but picking that entry in the grid only shows
 * a hint. The WKT property appears only when ShowWktString holds. It converts the element's
 * polygon between the parent GeographicArea's projection and
 * GeographicArea.FormatPositionProjection, and it uses an IPolygonToWktTranslation service from
 * the element for the text form.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.GenericDarstellung;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Drawing.Winforms;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
	public class RectSurrogateEinstellungen : GenericSurrogateDarstellung
	{
        class RectElementAppearanceTypeConverterSpec : BriveVik.WindowlessComponents.Special.Predefined.Decoration.RectElementAppearanceTypeConverter
        {
            public RectElementAppearanceTypeConverterSpec ()
            {
                // Adds UserDefinedPolygon and its caption to the base converter's value and
                // description lists; Union skips any entry that is already present.
                m_Values = ((object[])m_Values).Union(new object[] {RectElementAppearance.UserDefinedPolygon}).ToArray();
                m_Descriptions = m_Descriptions.Union(new string[] { PropertyPages_Resources.BenutzerdefinierteForm }).ToArray();
            }
        }

        static RectSurrogateEinstellungen ()
        {
            LtPropertySpecTypeDescriptionProvider.Register (typeof (RectSurrogateEinstellungen));
        }

		public RectSurrogateEinstellungen(Rect rectElement)
			: base (rectElement)
		{
		}

		private Rect GeometricForm
		{
			get 
			{
				return (Rect)m_wc;
			}
		}

		[CategoryDarstellungWichtig]
		[LTPropertyResAttribute("Form", Order=9)]
        [TypeConverter (typeof (RectSurrogateEinstellungen.RectElementAppearanceTypeConverterSpec))]
		public RectElementAppearance RectElementAppearance
		{
			get 
			{
				return GeometricForm.RectElementAppearance;
			}
			set 
			{
				if (value == this.RectElementAppearance)
					return;

				// The grid cannot switch the form to a user-defined polygon: the user gets a hint
				// and the form stays as it was.
				if (value == RectElementAppearance.UserDefinedPolygon)
				{
					MessageBox.Show ((m_wc.Control as IWin32Window), PropertyPages_Resources.Hinweis_RectElementAppearance_UserDefinedPolygon);
					return;
				}

				GeometricForm.RectElementAppearance = value;
			}
		}

		IPolygonToWktTranslation GetPolygonToWktTranslation()
		{
			return m_wc.GetService<IPolygonToWktTranslation>();
		}

		public bool ShowWktString
		{
			get 
			{
				// The property is visible only when debug features or extended properties are on,
				// the parent is a GeographicArea (a null-safe check) and a WKT service is
				// available. WktString uses this as its Condition.
				if (!(GlobalConfig.DebugFeatures || ShowExtendedProperties))
					return false;

				if (!(m_wc?.Parent is GeographicArea))
					 return false;

				return GetPolygonToWktTranslation() != null;
			}
		}

		PolyPolygonF GetPolyPolygonF()
		{
			PolyPolygonF pp = new PolyPolygonF(GeometricForm.GetPath(((Drawing.IHasDrawingFactory)GeometricForm.Control).DrawingFactory));
			return pp;
		}

		[CategoryGeometrie]
		[LTPropertyResAttribute ("WktString", Order=10, Condition="ShowWktString")]
		public string WktString
		{
			get 
			{
				if (!ShowWktString)
					return string.Empty;

				// Reads the polygon in the area's coordinates, reprojects it to
				// GeographicArea.FormatPositionProjection and formats it as text. Any exception
				// yields an empty string.
				try
				{
					PolyPolygonF pp = RectExtensions.GetPolygon(GeometricForm);

					IPolygonToWktTranslation ptwt = GetPolygonToWktTranslation();
					GeographicArea geobasis = m_wc.Parent as GeographicArea;
					BriveVik.Projection.Projection projToMM = ProjectionCache.Instance.Get(geobasis.ProjectionSettings, GeographicArea.FormatPositionProjection);
					PolyPolygonF ppmm = pp.Transform(projToMM);
					string s = ptwt != null ? ptwt.ToWktString(ppmm) : null;

					return s;
				}
				catch (Exception)
				{
					return string.Empty;
				}
			}
			set 
			{
				// Comparing with the current text runs the getter again, so setting an unchanged
				// string does no work.
				if (string.Equals (value, this.WktString))
					return;

				if (!ShowWktString)
					return;

				PolyPolygonF pp = null;
				try
				{
					IPolygonToWktTranslation ptwt = GetPolygonToWktTranslation();
					GeographicArea geobasis = m_wc.Parent as GeographicArea;
					// A null parse result leaves the element unchanged. Otherwise the polygon is
					// projected back with the reverse projection pair and written to the element,
					// and any error appears in a message box instead of propagating.
					pp = ptwt != null ? ptwt.FromWktString (value) : null;
					if (pp == null)
						return;

					BriveVik.Projection.Projection projFromMM = ProjectionCache.Instance.Get(GeographicArea.FormatPositionProjection, geobasis.ProjectionSettings);
					PolyPolygonF pm = pp.Transform(projFromMM);
					RectExtensions.SetPolygon(GeometricForm, pm);
				}
				catch (Exception ex)
				{
					MessageBox.Show ((m_wc.Control as IWin32Window), ex.Message);
				}
			}
		}
	}
}
