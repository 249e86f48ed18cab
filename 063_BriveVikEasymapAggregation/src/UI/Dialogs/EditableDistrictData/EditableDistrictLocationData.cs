/*
 * Editable wrappers for a district location in a property grid. The base type edits the key, the
 * name and the district the location is assigned to. The derived type adds a position, entered
 * either as WGS84 longitude and latitude or by choosing a root-layer element through
 * _KeyGrundbaustein. Editing either form recomputes the other: coordinates are projected and
 * picked on the root layer to find an element, and an element's representative point is projected
 * back to coordinates. Conditions named in the attributes decide which inputs are visible, and the
 * chosen mode is kept in the registry.
 */
using System;
using System.Linq;

using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Controls;
using BriveVik.Maps.Aggregation.UI.TypeEditors;
using BriveVik.Common.TypeEditors;
using System.ComponentModel;
using BriveVik.Maps.Aggregation.UI.TypeConverters;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Projection;
using BriveVik.Maps.Aggregation.Physical.Data;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Common.Registry;
using BriveVik.Maps.Providers.MELRANIA;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Easymap.Aggregation.UI.Dialogs.EditableDistrictData
{
    [DefaultResourceClass(typeof(EditableDistrictData_Resources))]
    public class EditableDistrictLocationData: AutoDistrictLocationProperties, IStructureBound
    {
        static EditableDistrictLocationData()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(EditableDistrictLocationData));
        }

        AggregationStructure m_ast;

        StringConverter Converter
        {
            get
            {
                return m_converter;
            }
        }

        StringConverter m_converter = new StringConverter();


        public EditableDistrictLocationData(object key, AggregationStructure ast)
        {
            // m_ast is still null while this setter runs, so the default-name check is skipped
            // during construction.
            _Key = Converter.ConvertToString(key);
            m_ast = ast;
        }
		
		[CategoryRes("Eigenschaften", 10)]
		[LTPropertyRes("Schluessel", Order = 1)]
        [RefreshProperties(RefreshProperties.Repaint)]
		public string _Key
		{
			get
			{
                return Converter.ConvertToString(Key);
			}

			set
			{
                // This is evaluated against the old key: if the current name is the default for
                // that key, it is regenerated for the new one. Unlike the district editor, this
                // setter does not adapt the key to a key schema.
                bool updateName = ((m_ast != null) && (_Name == AggregationStructure.GetDefaultAggregateName(m_ast, Key)));

				Key = Converter.ConvertFromString(value);
				
                if (updateName)
                {
                    _Name = AggregationStructure.GetDefaultAggregateName(m_ast, Key);
                }
 
			}

		}


		[CategoryRes("Eigenschaften", 10)]
		[LTPropertyRes("Bezeichnung", Order = 2)]
		public string	_Name
		{
			get
			{
				return Name;
			}

			set
			{
				Name = value;
			}
		}
		

        [CategoryRes("Eigenschaften", 10 )]
		[LTPropertyRes("Distrikt", Order= 3 )]
		[TypeConverter(typeof(ZugeordnetZuBasisConverter))]
		[Editor(typeof( ZugeordnetZuBasisEditor), typeof( LTTypeEditor ))]
        public object _ZugeordnetZu
        {
            get
            {
                return m_zugeordnetZu;
            }

            set
            {
                m_zugeordnetZu = value;
            }
        }
        public AggregationStructure Struktur
        {
            get
            {
                return m_ast;
            }
        }
        private object m_zugeordnetZu;
    }

    [DefaultResourceClass(typeof(EditableDistrictData_Resources))]
    public class EditableDistrictLocationDataWithPosition: EditableDistrictLocationData
    {
        
        /// <summary>
        /// Maps each PositionModi value to the resource text at the same array index. LatLon shows
        /// the coordinates caption and Geokodiert shows the Grundbaustein caption.
        /// </summary>
        public class PositionModiTypeConverter: KlartextTypeConverter
        {
            public PositionModiTypeConverter()
                : base( 
                new object[] { PositionModi.LatLon, PositionModi.Geokodiert },
                new string[] { EditableDistrictData_Resources.GeografischeKoordinaten, EditableDistrictData_Resources.Grundbaustein }
                )
            {
            }
        }

        /// <summary>
        /// The mode is stored in the registry as an int, and 0 is read when nothing is saved, so
        /// these numeric values must stay stable.
        /// </summary>
        public enum PositionModi
        {
            LatLon = 0,
            Geokodiert = 1
        }


        static EditableDistrictLocationDataWithPosition()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(EditableDistrictLocationDataWithPosition));
        }

        public EditableDistrictLocationDataWithPosition(object key, AggregationStructure ast, PointF? position)
            : base(key, ast)
        {
            // Assigning PositionModus also writes it to the registry, so each constructor call
            // stores the resulting mode, including a forced LatLon.
            if (ErlaubeModusGeokodiert)
            {
                PositionModus = (PositionModi)Registry.Default.ReadValue("DistrictManager", "PositionModusNeuerStandort", 0);
            }
            else
            {
                PositionModus = PositionModi.LatLon;
            }

            // A given position (X is longitude, Y is latitude) forces coordinate mode. The fields
            // are set directly, so Position and the matching element stay unset until a coordinate
            // is edited.
            if (position.HasValue)
            {
                m_tmpLocationLonProperty = position.Value.X;
                m_tmpLocationLatProperty = position.Value.Y;
                PositionModus = PositionModi.LatLon;
            }
        }
        public EditableDistrictLocationDataWithPosition(object key, AggregationStructure ast)
            : this(key, ast, null)
        {
        }

        /// <summary>
        /// Geocoded placement is offered only when the base layer is an aggregation structure whose
        /// geometry is not points. The grid finds this member by the name given in the Condition on
        /// PositionModus.
        /// </summary>
        bool ErlaubeModusGeokodiert
        {
            get
            {
                AggregationStructure aggregationStruktur = Struktur == null ? null : Struktur.BaseLayer as AggregationStructure;
                return (aggregationStruktur != null) && (aggregationStruktur.GeometryType != GeometricDimension.Point);
            }
        }

        /// <summary>
        /// RefreshProperties.All makes the grid re-evaluate the conditions, so switching mode swaps
        /// the coordinate rows for the element row.
        /// </summary>
        [CategoryRes("Position", 5)]
        [LTPropertyRes("PositionierenUeber", Order = 2, Condition = "ErlaubeModusGeokodiert")]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(PositionModiTypeConverter))]
        public PositionModi PositionModus
        {
            get
            {
                return m_positionModus;
            }

            set
            {
                m_positionModus = value;
                Registry.Default.WriteValue("DistrictManager", "PositionModusNeuerStandort", (int)value);
            }
        }
        PositionModi m_positionModus;

        System.Nullable<float> m_tmpLocationLonProperty;

        /// <summary>
        /// Returns 1 or 0 because it is consumed as a Condition; renaming it breaks the attribute
        /// reference.
        /// </summary>
        int ShowLocationLatLonProperties
        {
            get
            {
                return PositionModus == PositionModi.LatLon ? 1 : 0;
            }
        }

        [CategoryRes("Position", 5)]
        [LTPropertyRes("GeografischeLaenge", Order = 51, Condition = "ShowLocationLatLonProperties" )]
        [TypeConverter(typeof(DegreeFloatConverter))]
        public System.Nullable<float> _LocationLonProperty
        {
            get
            {
                return m_tmpLocationLonProperty;
            }
            // Each coordinate setter recomputes Position and the element. Both stay cleared while
            // either coordinate is missing.
            set 
            {
                m_tmpLocationLonProperty = value;
                RealizeLatLonProps();
            }
        }

        System.Nullable<float> m_tmpLocationLatProperty;


        [CategoryRes("Position", 5)]
        [LTPropertyRes("GeografischeBreite", Order = 52, Condition = "ShowLocationLatLonProperties")]
        [TypeConverter(typeof(DegreeFloatConverter))]
        public System.Nullable<float> _LocationLatProperty
        {
            get
            {
                return m_tmpLocationLatProperty;
            }
            set
            {
                m_tmpLocationLatProperty = value;
                RealizeLatLonProps();
            }
        }


        int ShowGrundbausteinLocationProperty
        {
            get
            {
                return PositionModus == PositionModi.Geokodiert ? 1 : 0;
            }
        }

        string m_tmpGrundbaustein;

        [CategoryRes("Position", 5)]
        [LTPropertyRes("Grundbaustein", Order = 53, Condition = "ShowGrundbausteinLocationProperty")]
        [TypeConverter(typeof(ZugeordnetZuRootConverter))]
        [Editor(typeof(ZugeordnetZuRootEditor), typeof( LTTypeEditor ))]
        public string _KeyGrundbaustein
        {
            get
            {
                return m_tmpGrundbaustein;
            }
            // Choosing an element overwrites both coordinates with its representative point.
            set
            {
                m_tmpGrundbaustein = value;
                RealizeGrundbausteinProps();
            }
        }

        /// <summary>
        /// The element is reset first, so a failed pick leaves none selected. With both coordinates
        /// set, Position receives the WGS84 point, and a copy is then projected into the
        /// structure's coordinates for picking.
        /// </summary>
        private void RealizeLatLonProps()
        {
            m_tmpGrundbaustein = null;

            if (!m_tmpLocationLatProperty.HasValue || !m_tmpLocationLonProperty.HasValue)
            {
                Position = null;
                m_tmpGrundbaustein = null;
                return;
            }

            PointF p = new PointF(m_tmpLocationLonProperty.Value, m_tmpLocationLatProperty.Value);
            Position = p;
            BriveVik.Projection.Projection projection = new BriveVik.Projection.Projection(SpatialReference.LatLonWGS84, Struktur.ProjectionSettings);
            p = projection.Transform(p);

            ILogicalLayer l = Struktur.RootLayer as ILogicalLayer;

            // If the root layer is not a logical layer, Position is kept but no element is looked
            // up.
            if (l == null)
                return;

            ILayerElements les = ((IPickSupport)l).Pick(new PickArgs(p, StylingContextExtensions.CreateDummyContext(), (IMeasurementGraphicsSource)null, 0));
            // Only the first picked element is used, and the string form of its key becomes the
            // element key. The key is null when nothing lies under the point.
            m_tmpGrundbaustein = les.Count == 0 ? null : ((object)(les.Cast<ILayerElement>().First().Key)).ToString();
        }

        /// <summary>
        /// Works in the opposite direction to RealizeLatLonProps. It writes the coordinate fields
        /// rather than the properties, because their setters would call RealizeLatLonProps and
        /// reset the element key.
        /// </summary>
        private void RealizeGrundbausteinProps()
        {
            ILayerElement le = Struktur.RootLayer.Elements[m_tmpGrundbaustein];

            // An unknown key clears the selection and leaves the coordinates and Position
            // unchanged.
            if (le == null)
            {
                m_tmpGrundbaustein = null;
                return;
            }

            BriveVik.Projection.Projection projection = new BriveVik.Projection.Projection(SpatialReference.LatLonWGS84, Struktur.ProjectionSettings);
            // Retransform maps the representative point back into the WGS84 system the projection
            // was built from.
            PointF p = projection.Retransform(le.RepresentativePoint);

            m_tmpLocationLatProperty = p.Y;
            m_tmpLocationLonProperty = p.X;
            Position = new PointF(p.X, p.Y);
        }
    }
}
