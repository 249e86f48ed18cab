/*
 * A property-grid surrogate for a Paper covers its caption, fill, automatic zoom, element locking,
 * raster and print options. Four category attributes group these properties for the grid. The
 * constructor accepts only a non-null paper that is attached to a Control. Every property then
 * reads or writes that paper directly, and GetWindowlessComponent hands the same paper back to the
 * surrogate framework.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special;
using Zoomautomatik = BriveVik.WindowlessComponents.Special.Special.Zoomautomatik;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
    /// <summary>
    /// Each category attribute pairs a localized resource name with the number it passes to
    /// SurrogateCategoryAttribute: 3 for Bezeichnung, 2 for Darstellung, 1 for Raster, 0 for Druck.
    /// </summary>
    internal class CategoryBezeichnung : SurrogateCategoryAttribute
    {
        public CategoryBezeichnung()
            : base(PropertyPages_Resources.Bezeichnung, 3)
        {
        }
    }

    internal class CategoryDarstellung : SurrogateCategoryAttribute
    {
        public CategoryDarstellung()
            : base(PropertyPages_Resources.Darstellung, 2)
        {
        }
    }

    internal class CategoryRaster : SurrogateCategoryAttribute
    {
        public CategoryRaster()
            : base(PropertyPages_Resources.Raster, 1)
        {
        }
    }

    internal class CategoryDruck : SurrogateCategoryAttribute
    {
        public CategoryDruck()
            : base(PropertyPages_Resources.Druck, 0)
        {
        }
    }

    [BriveVik.Common.PropertyGrid.DefaultResourceClass(typeof(PropertyPages_Resources))]
    public class PaperSurrogate1 : IWindowlessComponentSurrogate
    {
        private Paper m_paper;
        
        static PaperSurrogate1()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(PaperSurrogate1));
        }

        public PaperSurrogate1(Paper paper)
        {
            // A null paper is rejected at once, so the property accessors can rely on m_paper
            // being set.
            if (paper == null)
                throw new ArgumentNullException();

            // Editing is allowed only for a paper attached to a control; an unattached paper
            // throws ArgumentException.
            if (paper.Control == null)
                throw new ArgumentException("38756418 Editieren eines unverbundenen Paper nicht erlaubt.");

            m_paper = paper;
        }

        [CategoryBezeichnung]
        [LTPropertyResAttribute("Bezeichnung", Order = 10)]
        public string Caption
        {
            get
            {
                return m_paper.Caption;
            }
            set
            {
                // A null or empty caption is ignored and the old caption stays, so the paper
                // always keeps a non-empty caption once one is set.
                if (string.IsNullOrEmpty(value))
                    return;

                m_paper.Caption = value;
            }
        }

        /// <summary>
        /// The fill and raster properties are virtual so that derived surrogates can override them.
        /// </summary>
        [CategoryDarstellung]
        [LTPropertyResAttribute("Fuellung", Order = 20)]
        [Editor(typeof(BrushDropDownEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(BrushRGBTypeConverter))]
        public virtual BriveVik.Drawing.Brush Fill
        {
            get
            {
                return m_paper.Fill;
            }
            set
            {
                m_paper.Fill = value;
            }
        }

        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [CategoryDarstellung]
        [LTPropertyResAttribute("UseZoomautomatic", Order = 30)]
        [DefaultValue(false)]
        public bool UseZoomautomatic
        {
            get
            {
                // Reads as true only for the Automatic mode; every other mode shows as false.
                return m_paper.ScaleCalculationMode == Zoomautomatik.ScaleCalculationModes.Automatic;
            }
            set
            {
                // Clearing the checkbox always selects Fixed, whatever mode was set before.
                m_paper.ScaleCalculationMode = value ? Zoomautomatik.ScaleCalculationModes.Automatic : Zoomautomatik.ScaleCalculationModes.Fixed;
            }
        }
        
        [CategoryBezeichnung]
        [LTPropertyResAttribute("VerschiebenDerElemente", Order = 13)]
        [TypeConverter(typeof(BoolInvertingTypeConverter))]
        public bool LockChilds
        {
            get
            {
                // A null paper reads as not locked, and a write with no paper is ignored.
                return m_paper != null && m_paper.LockChilds;
            }
            set
            {
                if (m_paper != null)
                    m_paper.LockChilds = value;
            }
        }
        
        [CategoryRaster]
        [LTPropertyResAttribute("ElementeAmRasterAusrichten", Order = 30)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public virtual bool DoRaster
        {
            get
            {
                return m_paper.DoRaster;
            }
            set
            {
                m_paper.DoRaster = value;
            }
        }
        
        [CategoryRaster]
        [LTPropertyResAttribute("RasterAnzeigen", Order = 30)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public virtual bool DrawRaster
        {
            get
            {
                return m_paper.DrawRaster;
            }
            set
            {
                m_paper.DrawRaster = value;
            }
        }
        
        [CategoryRaster]
        [LTPropertyResAttribute("Rasterbreite", Order = 31)]
        [TypeConverter(typeof(SizeFloatConverterCm))]
        public virtual float RasterWidth
        {
            get
            {
                return m_paper.RasterWidth;
            }
            set
            {
                // Negative widths throw; zero is accepted. For example, -0.5 raises
                // ArgumentException, while 0 is passed to the paper.
                if (value < 0)
                    throw new ArgumentException();

                m_paper.RasterWidth = value;
            }
        }
        
        [CategoryRaster]
        [LTPropertyResAttribute("Rasterhoehe", Order = 32)]
        [TypeConverter(typeof(SizeFloatConverterCm))]
        public virtual float RasterHeight
        {
            get
            {
                return m_paper.RasterHeight;
            }
            set
            {
                // Same rule as for the width: values below zero throw, and zero or more are
                // stored.
                if (value < 0)
                    throw new ArgumentException();

                m_paper.RasterHeight = value;
            }
        }
        
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [CategoryDruck]
        [LTPropertyResAttribute("SeitenaufteilungAnzeigen", Order = 41)]
        public bool DrawPageMargins
        {
            get
            {
                // Shown as the page-division display option and stored in the paper's
                // DrawPageDivision flag.
                return m_paper.DrawPageDivision;
            }
            set
            {
                m_paper.DrawPageDivision = value;
            }
        }
        
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [CategoryDruck]
        [LTPropertyResAttribute("HintergrundDrucken", Order = 40)]
        public bool PrintBackground
        {
            get
            {
                return m_paper.PrintBackground;
            }
            set
            {
                m_paper.PrintBackground = value;
            }
        }

        public WindowlessComponent GetWindowlessComponent()
        {
            // Returns the same paper the surrogate was built with.
            return m_paper;
        }
    }
}
