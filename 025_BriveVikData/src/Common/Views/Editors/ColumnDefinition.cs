/*
 * Describes one column as a column editor sees it: names, the working and replacement Column,
 * expression data, the source item, grouping, visibility and type information. ExpressionName and
 * ExpressionCaption have no fields of their own. They are read and written as entries of
 * ExtendedProperties under the Prop* keys, alongside any other entries in that bag.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using BriveVik.Common.Collections;
using BriveVik.Data.Common.Specialized;

namespace BriveVik.Data.Common.Views.Editors
{
	[DebuggerDisplay("SourceItem={SourceItem}, Column={Column}, Name = {Name}, Type={GetType()}")]
	public class ColumnDefinition
	{
		/// <summary>
		/// Keys into ExtendedProperties; the expression properties below go through these same
		/// strings.
		/// </summary>
		public static readonly string PropExpressionSettings = "ExpressionSettings";
		public static readonly string PropExpressionName = "ExpressionName";
		public static readonly string PropExpressionCaption = "ExpressionCaption";
		public static readonly string PropExpressionShowDefault = "ExpressionShowDefault";

		/// <summary>
		/// New definitions start visible, grouped, with an empty bag, and with a ten-slot Filter
		/// whose entries are all null.
		/// </summary>
		public ColumnDefinition()
		{
			this.Visible = true;
			this.GroupByMode = Specialized.GroupByMode.Group;
			this.ExtendedProperties = new PropertyBag();
			this.Filter = new string[10];
		}

		public void Reset()
		{
			
		}

        public String Name { get; set; }
		public String Caption { get; set; }

		public Column Column { get; set; }
		public Column NewColumn { get; set; }

		public String Expression { get; set; }

		public bool IsExpressionColumn { get; set; }

		/// <summary>
		/// Column that was specified externally and is managed in the datasource. Do not
		/// edit this column!
		/// </summary>
		public Column ExternalManagedColumn { get; set; }

		public string[] Filter { get; set; }

		/// <summary>
		/// If Column is a datasource column, SourceItem is the corresponding SourceItem
		/// </summary>
		public SourceItem SourceItem { get; set; }

		public Column InnerMostColumn { get; set; }
		public String InnerMostColumnName { get; set; }
		public String InnerMostColumnCaption { get; set; }

		public GroupByMode GroupByMode { get; set; }

		public bool Visible { get; set; }

		public Type DataType { get; set; }
		public TypeConverter TypeConverter { get; set; }
		public Type TypeEditor { get; set; }

		public PropertyBag ExtendedProperties { get; set; }


		/// <summary>
		/// True only when the bag gives a non-null value for the settings key. Setting
		/// ExpressionName or ExpressionCaption alone does not make this true.
		/// </summary>
		public bool IsExpressionColumnWithSettings
		{
			get 
			{ 
				return ExtendedProperties[PropExpressionSettings] != null;
			}
		}

		/// <summary>
		/// Assigning here is the same as writing ExtendedProperties[PropExpressionName], so the
		/// property and the bag entry always agree.
		/// </summary>
		public string ExpressionName
		{
			get
			{
				return ExtendedProperties[PropExpressionName];
			}
			set
			{
				ExtendedProperties[PropExpressionName] = value;
			}
		}

		public string ExpressionCaption
		{
			get
			{
				return ExtendedProperties[PropExpressionCaption];
			}
			set
			{
				ExtendedProperties[PropExpressionCaption] = value;
			}
		}
	}
}
