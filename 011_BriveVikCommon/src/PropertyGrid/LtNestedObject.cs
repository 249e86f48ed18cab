using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace BriveVik.Common.PropertyGrid
{
	/// <summary>
	/// Marks a property whose object's own properties are merged into the owning component in the
	/// property grid.
	/// </summary>
	public class LtNestedObject : System.Attribute
	{
		private	bool			m_bFollow				= true;
		private string			m_overriddenCategory	= null;
		private Type[]			m_attributesFilter		= null;
		/// <summary>
		/// Set by LtNestedObjectRes to mark OverriddenCategory as a resource name rather than
		/// literal text.
		/// </summary>
		protected bool			m_bCategoryIsResource	= false;

		// Erlaubt auf einfache Weise, abhängig von einer Eigenschaft eine andere Eigenschaft ein- bzw. auszublenden
		private string			m_condition				= null;

		/// <summary>
		/// Created lazily without locking, so concurrent first calls may each build a cache.
		/// </summary>
		private static PropertyAttributeCache	s_ltNestedPropCache = null;

		// ctor
		public LtNestedObject()
		{
		}
		public LtNestedObject(Type[] attributesFilter)
		{
			this.m_attributesFilter	= attributesFilter;
		}
		// @follow	Legt fest, ob der Inhalt des als Eigenschaft angegebenen Objektes in die Komponente mit aufgenommen werden soll oder nicht
		public LtNestedObject(bool follow)
		{
			m_bFollow	= follow;
		}
		// @follow	Legt fest, ob der Inhalt des als Eigenschaft angegebenene Objektes in die Komponente mit aufgenommen werden soll oder nicht
		// @overriddenCategory	Ist es erforderlich, die Kategorie einer "übernommenen" Eigenschaft zu ändern, geben Sie dies bitte hier an
		public LtNestedObject(bool follow, string overriddenCategory)
		{
			m_bFollow				= follow;
			m_overriddenCategory	= overriddenCategory;
		}
		// @overriddenCategory	Ist es erforderlich, die Kategorie einer "übernommenen" Eigenschaft zu ändern, geben Sie dies bitte hier an
		public LtNestedObject(string overriddenCategory)
		{
			m_overriddenCategory	= overriddenCategory;
		}

		//	Ist es erforderlich, die Kategorie einer "übernommenen" Eigenschaft zu ändern, kann dies hier eingestellt werden.
		public string OverriddenCategory
		{
			get
			{
				return m_overriddenCategory;
			}
			set
			{
				m_overriddenCategory = value;
			}
		}

		// Legt fest, ob die Eigenschaft des referenzierten Objektes in einem Objekt mit aufgenommen werden sollen oder nicht
		public bool Follow
		{
			get
			{
				return m_bFollow;
			}
			set
			{
				m_bFollow = value;
			}
		}

		// @condition	Name einer bool-Property in dem zu überwachenden Objekt
		public string Condition
		{
			get
			{
				return this.m_condition;
			}
			set
			{
				this.m_condition = value;
			}
		}

		//	es werden nur Eigenschadten zugelassen (mit Attributen des Typs 'Type'), die nicht in der 'AttributesFilter'-Liste bekannt sind
		//		die Eigenschaft wird aufgenommen, wenn es Attribute gibt und sie unbekannt sind
		//		wenn keine Attribute gegeben sind, dann wird die Eigenschaft gewährt.
		public Attribute[] AttributesFilter
		{
			get
			{
				// Null means no filtering; types that cannot be created as attributes are left out
				// of the array without notice.
				if (this.m_attributesFilter == null || m_attributesFilter.Length == 0)
				{
					return null;
				}

				List<Attribute> af	= new List<Attribute>();

				foreach(Type t in m_attributesFilter)
				{
					try
					{
						Attribute	attr	= Activator.CreateInstance(t) as Attribute;
						af.Add(attr);
					}
					catch
					{
					}
				}

				return af.ToArray();
			}
		}

		/// <summary>
		/// Returns true to hide. With no filter nothing is hidden, and a property with no
		/// attributes at all is always hidden.
		/// </summary>
		internal bool HideProperty(PropertyDescriptor pd)
		{
			// kein Filterung
			if (this.m_attributesFilter == null || m_attributesFilter.Length == 0)
			{
				return false;
			}

			// kein Attribute
			if (pd.Attributes == null || pd.Attributes.Count == 0)
			{
				return true;
			}

			foreach(Attribute attr in pd.Attributes)
			{
				foreach(Type t in m_attributesFilter)
				{
					// One attribute assignable to any filter type is enough to keep the property.
					if (t.IsAssignableFrom(attr.GetType()))
					{
						return false;
					}
				}
			}

			return true;
		}

		// Ist die Eigenschaft mit LtNestedObject bzw. LtNestedObjectRes markiert?
		public static bool IsLtNestedProperty(PropertyInfo pi)
		{
			if (pi == null)
			{
				return false;
			}

			object[] attrs	= pi.GetCustomAttributes(typeof(LtNestedObject), true);
			if (attrs != null && attrs.Length > 0)
			{
				return true;
			}

			attrs	= pi.GetCustomAttributes(typeof(LtNestedObjectRes), true);
			if (attrs != null && attrs.Length > 0)
			{
				return true;
			}

			return false;
		}
		// Ist die Eigenschaft mit LtNestedObject bzw. LtNestedObjectRes markiert?
		public static bool IsLtNestedProperty(PropertyDescriptor pd)
		{
			if (pd == null)
			{
				return false;
			}

			foreach(Attribute attr in pd.Attributes)
			{
				if (attr is LtNestedObject || attr is LtNestedObjectRes)
				{
					return true;
				}
			}

			return false;
		}
		/// <summary>
		/// Caches IsLtNestedProperty(PropertyInfo) results per property to avoid repeated attribute
		/// reflection.
		/// </summary>
		public static bool IsLtNestedPropertyUseCache(PropertyInfo pi)
		{
			if (s_ltNestedPropCache == null)
			{
				s_ltNestedPropCache = new PropertyAttributeCache(new PropertyAttributeCache.PropertyInfoCheck(IsLtNestedProperty));
			}
			return s_ltNestedPropCache.Check(pi);
		}

		public static LTProperty.PropertyStates CheckCondition(LtNestedObject prop, object component)
		{
			// default
			if (prop == null || component == null)
			{
				return LTProperty.PropertyStates.Show;
			}

			// A null attribute or component shows the property; otherwise the same rules as
			// LTProperty.CheckCondition apply.
			return LTProperty.CheckCondition(prop.Condition, component);
		}
	}
}
