/*
 * Attribute that marks a property for a property grid and holds its display name, description,
 * category, order, a value-caching flag, a visibility condition and the name of a display-name
 * callback property. The static helpers detect the attribute on a PropertyInfo, either directly or
 * through a lazily built PropertyAttributeCache. They also turn a condition name into a
 * PropertyStates value by reading that property on the component through reflection.
 * RealizeCallbackUserDisplayName changes this attribute instance, and GetUserDisplayName returns
 * the changed name afterwards. Reflection failures in the condition and callback lookups are
 * traced, not thrown.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Reflection;
using BriveVik.Common.Logging;

namespace BriveVik.Common.PropertyGrid
{
	public class LTProperty : System.Attribute
	{
		private string					m_userDisplayName;			// non qualified userDisplayName
		private string					m_userDisplayDescription	= null;
		private string					m_category;						// ggf. Kategorie zur Sortierung
		private int						m_nOrder			= 0;
		private bool					m_bCacheValues		= false;		// Speichert die Werteliste einmalig während der Laufzeit (z.B. ComboBox-Values auf Netzlaufwerken etc.)
		/// <summary>
		/// Despite the bool wording, CheckCondition converts the named property's value with
		/// Convert.ToInt32. So true gives Show (1), false gives Hide (0), and an int or
		/// PropertyStates value of 2 gives ReadOnly.
		/// </summary>
		private string					m_condition;					// Name einer bool Property in der gleichen Klasse
		private string					m_callbackUserDisplayName	= null;

		/// <summary>
		/// Built on the first IsLtPropertyUseCache call, then shared by every caller.
		/// </summary>
		private static PropertyAttributeCache	s_ltPropCache	= null;

		// Ctor
		public LTProperty()
		{
		}
		// Ctor
		public LTProperty(string sName)
		{
			m_userDisplayName		= sName;
			// With only a name given, the name also serves as the description.
			m_userDisplayDescription	= sName;
		}
		// Ctor
		public LTProperty(string sName, string sDescription)
		{
			m_userDisplayName		= sName;
			m_userDisplayDescription	= sDescription;
		}
		// Ctor
		public LTProperty(string sName, string sDescription, string category)
			: this(sName, sDescription)
		{
			m_category			= category;
		}
		// Ctor
		public LTProperty(string sName, string sDescription, string category, string condition)
			: this(sName, sDescription, category)
		{
			m_condition			= condition;
		}

		// Internal Use
		public string UserDisplayName
		{
			get
			{
				return m_userDisplayName;
			}
			set
			{
				m_userDisplayName = value;
			}
		}
		// UserDisplay Method
		public virtual string GetUserDisplayName(Type componentType)
		{
			// Ignores componentType and returns the stored name; LTPropertyRes overrides this to
			// resolve the name as a resource.
			return UserDisplayName;
		}

		// Internal Use
		public string UserDisplayDescription
		{
			get
			{
				return m_userDisplayDescription;
			}
			set
			{
				m_userDisplayDescription = value;
			}
		}
		// Internal Use
		public virtual string GetUserDisplayDescription(Type componentType)
		{
			return UserDisplayDescription;
		}

		public virtual string Category
		{
			get
			{
				return m_category;
			}
			set
			{
				m_category = value;
			}
		}
		public int Order
		{
			get
			{
				return m_nOrder;
			}
			set
			{
				m_nOrder = value;
			}
		}
		public bool CacheValues
		{
			get
			{
				return m_bCacheValues;
			}
			set
			{
				m_bCacheValues = value;
			}
		}
		public string Condition
		{
			get
			{
				return m_condition;
			}
			set
			{
				m_condition = value;
			}
		}

		// Name der Callback-Funktion, mit der der Displayname einer Property dynamisch gerechnet werden kann
		public string CallbackUserDisplayName
		{
			get
			{
				return m_callbackUserDisplayName;
			}
			set
			{
				m_callbackUserDisplayName = value;
			}
		}
		/// <summary>
		/// Does nothing for a null component or an empty callback name. Otherwise the callback
		/// property's string value replaces UserDisplayName on this attribute instance, and a
		/// missing property only logs a warning.
		/// </summary>
		public void RealizeCallbackUserDisplayName(object component)
		{
			// Vorabcheck
			if (component == null)
			{
				return;
			}
			if (string.IsNullOrEmpty(this.CallbackUserDisplayName))
			{
				return;
			}

			try
			{
				PropertyInfo pi		= null;
				// Walks from the runtime type up through its base types, trying public and then
				// non-public instance properties, because a non-public lookup does not return
				// private properties declared on a base class.
				for(Type comp = component.GetType(); pi == null && comp != null; comp = comp.BaseType)
				{
					pi	= comp.GetProperty(this.CallbackUserDisplayName, BindingFlags.Public | BindingFlags.Instance);
					if (pi == null)
						pi	= comp.GetProperty(this.CallbackUserDisplayName, BindingFlags.NonPublic | BindingFlags.Instance);
					if(comp == comp.BaseType)
					{
						break;
					}
				}

				if (pi == null)
				{
					string	sMsg	= string.Format("Die Property-CallbackUserDisplay-Funktion \"{0}\" für das Objekt {1} (Typ;{2}) konnte nicht abgerufen werden.", this.CallbackUserDisplayName, component, component.GetType());
					Trace.TraceWarning(sMsg);
					return;
				}

				// A null or non-string value leaves the current display name unchanged.
				string	sVal			= pi.GetValue(component, null) as string;
				if (sVal != null)
				{
					this.UserDisplayName	= sVal;
				}
			}
			catch(Exception e)
			{
				TraceHelper.TraceError(e);
			}
		}

		/// <summary>
		/// inherit is true, so attributes on an overridden base property also count.
		/// </summary>
		public static bool IsLtProperty(PropertyInfo pi)
		{
			if (pi == null)
			{
				return false;
			}

			// den "normalen" Weg probieren
			{
				object[] attrs	= pi.GetCustomAttributes(typeof(LTProperty), true);
				if (attrs != null && attrs.Length > 0)
				{
					return true;
				}
			}

			// als Ressource
			{
				object[] attrs	= pi.GetCustomAttributes(typeof(LTPropertyRes), true);
				if (attrs != null && attrs.Length > 0)
				{
					return true;
				}
			}

			return false;
		}
		/// <summary>
		/// Only public properties are looked up by name; an unknown name gives false.
		/// </summary>
		public static bool IsLtProperty(Type t, string name)
		{
			PropertyInfo pi	= t.GetProperty(name);
			return pi != null ? IsLtProperty(pi) : false;
		}
		public static bool IsLtProperty(object obj, string name)
		{
			return IsLtProperty(obj.GetType(), name);
		}
		/// <summary>
		/// Delegates to a PropertyAttributeCache built with IsLtProperty(PropertyInfo) as its
		/// check.
		/// </summary>
		public static bool IsLtPropertyUseCache(PropertyInfo pi)
		{
			if (s_ltPropCache == null)
			{
				s_ltPropCache	= new PropertyAttributeCache(new PropertyAttributeCache.PropertyInfoCheck(LTProperty.IsLtProperty));
			}
			return s_ltPropCache.Check(pi);
		}

		//	Property Condition handling
		// Funktion überprüft ob eine boolsche Property des Objektes, mit dem Namen von "condition", auf true steht.
		// @return	a) Wenn "condition" == null oder empty --> Show
		//			b) Wenn die Property überprüft werden kann, wenn sie true ist --> Show, wenn false --> Hide
		//			c) Andernfalls		--> Show
		internal static PropertyStates CheckCondition(string condition, object component)
		{
			// default
			if (component == null)
			{
				return PropertyStates.Show;
			}
			if (string.IsNullOrEmpty(condition))
			{
				return PropertyStates.Show;
			}

			try
			{
				PropertyInfo pi		= null;
				Type comp		= component.GetType();
				bool bIsMethod	= false;
				// Same base-type walk as in RealizeCallbackUserDisplayName, so private condition
				// properties of base classes are found.
				for(; pi == null && comp != null; comp = comp.BaseType)
				{
					pi	= comp.GetProperty(condition, BindingFlags.Public | BindingFlags.Instance);
					if (pi == null)
						pi	= comp.GetProperty(condition, BindingFlags.NonPublic | BindingFlags.Instance);
					if(comp == comp.BaseType)
					{
						break;
					}
				}
					
				if (pi == null)
				{
					string	sMsg	= string.Format("Die Property-Condition \"{0}\" für das Objekt {1} (Typ;{2}) konnte nicht abgerufen werden.", condition, component, component.GetType());
					if (bIsMethod)
					{
						sMsg	+= " (Es gibt eine Methode mit diesem Namen. Erforderlich ist aber eine Property!)";
					}
					TraceHelper.Assert(false, sMsg, false);
					Trace.TraceWarning(sMsg);
					// A missing condition property asserts and warns, then shows the property
					// rather than hiding it.
					return PropertyStates.Show;
				}

				// Example: a bool condition returning false converts to 0 and yields Hide. A value
				// that cannot be converted, such as a non-numeric string, throws and is caught
				// below, yielding Show.
				int nVal				= Convert.ToInt32(pi.GetValue(component, null));
				// Values outside Hide..ReadOnly, such as 5, are reported and treated as Show.
				if (nVal < (int)PropertyStates.Hide || nVal > (int)PropertyStates.ReadOnly)
				{
					string	sMsg	= string.Format("Die Property-Condition \"{0}\" für das Objekt {1} (Typ;{2}) lieferte einen ungültigen Wert: {3}.", condition, component, component.GetType(), nVal);
					Trace.TraceWarning(sMsg);
					return PropertyStates.Show;
				}

				PropertyStates	ret	= (PropertyStates)nVal;
				return ret;
			}
			catch(Exception e)
			{
				TraceHelper.TraceError(e);
				return PropertyStates.Show;
			}
		}
		// @return	a) Wenn "condition" == null oder empty		--> Show
		//			b) Wenn die Condition überprüft werden kann --> entsprechend
		//			c) Andernfalls								--> Show
		public static PropertyStates CheckCondition(LTProperty prop, object component)
		{
			// default
			if (prop == null || component == null)
			{
				return PropertyStates.Show;
			}

			return CheckCondition(prop.Condition, component);
		}

		// Enum für Conditions

		public enum PropertyStates
		{
			/// <summary>
			/// The range check in CheckCondition and the mapping of false to 0 and true to 1 depend
			/// on these exact numbers.
			/// </summary>
			Hide = 0,
			Show = 1,
			ReadOnly = 2
		};
	}
}
