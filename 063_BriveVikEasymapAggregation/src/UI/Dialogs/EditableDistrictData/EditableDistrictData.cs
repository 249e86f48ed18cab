/*
 * Wraps a district's key, name and fill so they can be edited in a property grid, with captions
 * from the resource class. The key is stored as an object and shown as its string form through a
 * StringConverter. When the key changes, a name that still equals the structure's default name
 * follows the new key.
 */
using System;

using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Controls;
using BriveVik.Maps.Aggregation.UI.TypeEditors;
using BriveVik.Common.TypeEditors;
using System.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Common.Graphics;

namespace BriveVik.Easymap.Aggregation.UI.Dialogs.EditableDistrictData
{
    [DefaultResourceClass(typeof(EditableDistrictData_Resources))]
    public class EditableDistrictData: AutoDistrictProperties
    {
        static EditableDistrictData()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(EditableDistrictData));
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


        public EditableDistrictData(object key, AggregationStructure ast)
        {
            // m_ast is assigned after _Key, so this first set runs with m_ast null. The key is
            // converted, but it is neither adapted to a schema nor used to regenerate the name.
            _Key = Converter.ConvertToString(key);
            m_ast = ast;
        }
		
		[CategoryRes("Eigenschaften", 1)]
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
                // This is checked before Key changes. Only a name that still equals the default
                // for the old key is replaced, so a name the user typed survives a key edit.
                bool updateName = m_ast != null && (_Name == AggregationStructure.GetDefaultAggregateName(m_ast, Key));

				Key = Converter.ConvertFromString(value);
                IKeySchema keySchema = m_ast == null ? null : m_ast.DistrictPropertyStore as IKeySchema;

                if (keySchema != null)
                {
                    // When the district property store is a key schema, the parsed key is adapted
                    // to it before the default name is derived.
                    Key = keySchema.AdaptToSchema(Key);
                }

                if (updateName)
                {
                    _Name = AggregationStructure.GetDefaultAggregateName(m_ast, Key);
                }
 
			}

		}


		[CategoryRes("Eigenschaften", 1)]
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

        [CategoryRes("Eigenschaften", 1)]
        [LTPropertyRes("Farbe", Order = 3 )]
        [TypeConverter(typeof( BriveVik.Common.TypeConverter.ColorRGBTypeConverter))]
        [Editor(typeof(BriveVik.Common.TypeEditors.ColorDropDownEditor), typeof( BriveVik.Drawing.Design.LTTypeEditor))]
        public Color _Fill
        {
            get 
            {
                // A brush that is not solid is reduced to one representative color. Setting a
                // color always replaces Fill with a solid brush.
                return Common.Graphics.CommonBrush.GetRepresentativeColor( Fill );
            }
            set 
            {
                Fill = (Brush) new SolidBrush(value);
            }
        }
    }




}
