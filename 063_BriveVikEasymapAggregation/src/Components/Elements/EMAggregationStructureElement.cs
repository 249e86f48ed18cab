using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Maps.Aggregation.UI.TypeConverters;

namespace BriveVik.Easymap.Aggregation.Components.Elements
{
	/// <summary>
	/// Element einer <see cref="AggregationStructure"/>
	/// </summary>
	/// <remarks>
	/// Das vereinfacht die Neuvergabe von Properties für <see cref="IDistrictData"/>-Elemente
	/// </remarks>
	[DefaultResourceClass(typeof(EM_Element_Resources))]
	internal class EMAggregationStructureElement:AggregationStructureElement
	{
		static EMAggregationStructureElement()
		{
			// The base element type is registered with the property spec provider once per type,
			// before any instance is described; this type adds the membership in each dependent
			// structure.
			LtPropertySpecTypeDescriptionProvider.Register(typeof(AggregationStructureElement));
			EMAggregationStructureElementPropertyDescriptionProvider.Register(typeof(EMAggregationStructureElement));
		}
		public EMAggregationStructureElement():base()
		{
		}

		public EMAggregationStructureElement(AggregationStructure layer, object key):base(layer,key)
		{
		}
		#region Sondereigenschaften:
		/// <summary>
		/// The override exists only to attach the category, the condition, the editor and the
		/// converter; get and set go straight to the base.
		/// </summary>
		[CategoryRes("Gebiet", 4)]
		[LTPropertyRes("Sperrung", Order=11, Condition="ShowSperrungProperty")]
		[System.ComponentModel.Editor(
			 typeof(Easymap.Aggregation.UI.TypeEditors.EMDistrictLockStatesEditor),
			 typeof(BriveVik.Drawing.Design.LTTypeEditor)
			)]
		[System.ComponentModel.TypeConverter(typeof(DistrictLockStatesConverter))]
		public override DistrictLockStates PropSperrung 
		{ 
			get 
			{ 
				return base.PropSperrung; 
			} 
			set 
			{ 
				base.PropSperrung = value; 
			}
		}
		#endregion
	}
}
