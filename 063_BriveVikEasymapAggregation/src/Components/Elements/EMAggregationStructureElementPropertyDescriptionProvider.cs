/*
 * Adds one extra property-grid entry per dependent structure to an aggregation structure element,
 * showing which element of that structure it belongs to. The provider wraps the descriptor of the
 * base provider in a nested descriptor. Its GetProperties takes the base property list, finds the
 * owning element through the first descriptor, and appends one BelongsTo descriptor for each
 * structure in DependentStructures of the element's structure. Each BelongsTo descriptor reads the
 * first key that the structure's Reference returns from BelongsTo for the element key, with DBNull
 * meaning no membership. It writes through IWritableReference.SetReference in Update mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using BriveVik.Common.PropertyGrid;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Providers;
using System.ComponentModel;

namespace BriveVik.Easymap.Aggregation.Components.Elements
{
	/// <summary>
	/// Ergänzt die Eigenschaften eines <see cref="EMAggregationStructureElement"/> um die Zugehörigkeit zu den abhängigen Strukturen.
	/// </summary>
	public class EMAggregationStructureElementPropertyDescriptionProvider:LtPropertySpecTypeDescriptionProvider
	{
		public EMAggregationStructureElementPropertyDescriptionProvider(Type t):base(t)
		{
		}
		public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
		{
			// The base provider's descriptor is wrapped, so the base properties come first and the
			// membership properties are added after them.
			return new EMAggregationStructureElementPropertyTypeDescriptor(this, _baseProvider.GetTypeDescriptor(objectType, instance), objectType);
		}
		// Registriert diesen Provider für den angegebenen Typ.
		public new static void Register(Type t)
		{
			System.ComponentModel.TypeDescriptor.AddProvider(new EMAggregationStructureElementPropertyDescriptionProvider(t), t);
		}
		protected class EMAggregationStructureElementPropertyTypeDescriptor:LtPropertySpecTypeDescriptor
		{
			#region Constructors
			public EMAggregationStructureElementPropertyTypeDescriptor(EMAggregationStructureElementPropertyDescriptionProvider provider, ICustomTypeDescriptor descriptor,
				Type objectType) : base(provider, descriptor, objectType) { }

			#endregion
			#region METHODS	
			public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				PropertyDescriptorCollection pdResult = base.GetProperties(attributes);
				object o = null;
				// The owner can only be looked up when at least one descriptor exists; if the
				// collection is empty or the lookup throws, o stays null and only the base
				// properties are returned.
				if (pdResult.Count > 0)
					try
					{
						o = GetPropertyOwner(pdResult[0]);
					}
					catch
					{
						o = null;
					}
				EMAggregationStructureElement el = o as EMAggregationStructureElement;
				// Each step of the null-conditional chain can end the extension: a foreign owner,
				// a structure that is not an EMAggregationStructureComponent, or a null
				// DependentStructures all skip the loop.
				var s1 = el?.Struktur as EMAggregationStructureComponent;
				IEnumerable<EMAggregationStructureComponent> enumX1 = s1?.DependentStructures;
				if (enumX1 != null)
				{
					foreach (var it in enumX1)
					{
						pdResult.Add(new EMAggregationStructureElementBelongsToProperty(it));
					}
				}
	
				return pdResult;
			}
			#endregion
		}
	}

	internal class EMAggregationStructureElementBelongsToProperty:PropertyDescriptor
	{
		private EMAggregationStructureComponent m_upperStructure;
		/// <summary>
		/// The base name is "Gehoert_zu_" plus the structure name, while the Name override below
		/// returns only the structure name.
		/// </summary>
		public EMAggregationStructureElementBelongsToProperty(EMAggregationStructureComponent upperStructure):
			base ("Gehoert_zu_" + upperStructure.Name, null)
		{
			m_upperStructure = upperStructure;
		}
		private EMAggregationStructureElement GetElement(object component)
		{
			EMAggregationStructureElement el = component as EMAggregationStructureElement;
			return el;
		}
		public override string DisplayName
		{
			get { return m_upperStructure.GetEntityName(EntityNameArgs.Default); }
		}
		public override string Name
		{
			get { return m_upperStructure.Name; }
		}
		public override bool CanResetValue(object component)
		{
			return false;
		}
		public override Type ComponentType
		{
			get { return typeof(EMAggregationStructureElement); }
		}
		public override string Category
		{
			get { return "Struktur"; }
		}
		public override object GetValue(object component)
		{
			var el = GetElement(component);
			if (el == null) { throw new ArgumentException("component ist kein EMAggregationStructureElement"); }

			var ele = (EMAggregationStructureElement)component;
			// Only the first key is used; if BelongsTo yields keys A and B, the grid shows A.
			var r = m_upperStructure.Reference.BelongsTo(GetElement(component).Key).Cast<object>().FirstOrDefault();
			if (r != null)
			{
				return r;
			}
			else
			{
				// DBNull stands for "belongs to nothing"; ShouldSerializeValue and ResetValue
				// depend on this marker.
				return DBNull.Value;
			}
		}
		public override bool IsReadOnly
		{
			// Writability follows the reference type: the property is editable only when the
			// reference implements IWritableReference, which SetValue casts to.
			get { return (m_upperStructure.Reference is IWritableReference) == false; }
		}
		public override Type PropertyType
		{
			get { return typeof(object); }
		}
		public override void ResetValue(object component)
		{
			// Resetting writes DBNull through SetValue and so clears the membership instead of
			// restoring a default.
			this.SetValue(component, DBNull.Value);
		}
		public override void SetValue(object component, object value)
		{
			var el = GetElement(component);
			if (el == null) { throw new ArgumentException("component ist kein EMAggregationStructureElement");}


			var ele = (EMAggregationStructureElement)component;

			var wr = m_upperStructure.Reference as IWritableReference;
			// The value is passed as a one-element array in Update mode, so it sets exactly one
			// parent key for the element.
			wr.SetReference(GetElement(component).Key, new object[]{value},ReferenceUpdateMode.Update);
		}
		public override bool ShouldSerializeValue(object component)
		{
			// A value is only serialized when the element actually belongs to an element of the
			// upper structure.
			return (GetValue(component) is DBNull)==false;
		}
		public override AttributeCollection Attributes
		{
			get
			{
				// LTPropertyAttribute is merged into the base attributes; Union drops it if an
				// equal attribute is already present.
				return new AttributeCollection(
					base.Attributes.Cast<Attribute>().Union(new Attribute[] { new LTPropertyAttribute() }).ToArray()
				);
			}
		}
	}
}
