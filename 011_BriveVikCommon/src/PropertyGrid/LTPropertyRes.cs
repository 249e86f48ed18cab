/*
 * Resource-backed LTProperty: the stored name and description are names of static properties on
 * the resource class that a DefaultResourceClass attribute names for the component type, or for
 * the nearest base type carrying one.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace BriveVik.Common.PropertyGrid
{
	public class LTPropertyRes : LTProperty
	{
		public LTPropertyRes()
		{
		}
		public LTPropertyRes(string sNameResource)
			: base(sNameResource, null)
		{
		}
		public LTPropertyRes(string sNameResource, string sDescriptionResource)
			: base(sNameResource, sDescriptionResource)
		{
		}

		/// <summary>
		/// Example: for a Derived type without DefaultResourceClass whose Base has one, no class
		/// name is found at first, so the call recurses to Base and reads the static property
		/// there. A type with no base type ends the search with null.
		/// </summary>
		public static string GetResource(Type componentType, string resourceName)
		{
			// vorzeitig aussteigen
			if (string.IsNullOrEmpty(resourceName))
			{
				return null;
			}

			string					sRes		= GetResourceNamespace(componentType);
			if (!string.IsNullOrEmpty(sRes))
			{
				try
				{
					Type	tRes	= Type.GetType(sRes);
					// An unresolved class name is retried with the component type's assembly name
					// appended. A still-unresolved type makes GetProperty throw, and the empty
					// catch turns that into a step up to the base type.
					if (tRes == null && componentType != null)
					{
						// Problem: ggf. zugehörige Assembly nur dynamisch (in der LR-Runtime) geladen
						sRes	= string.Format("{0},{1}", sRes, componentType.Assembly.FullName);
						tRes	= Type.GetType(sRes);
					}

					PropertyInfo	pi	= tRes.GetProperty(resourceName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
					if (pi != null)
					{
						string	sProp	= (string)pi.GetValue(null, new object[0]);
						return sProp;
					}
				}
				catch
				{
				}
			}

			if (componentType == null || componentType.BaseType == null)
			{
				return null;
			}

			return GetResource(componentType.BaseType, resourceName);
		}
		public static string GetResourceNamespace(Type componentType)
		{
			if (componentType == null)
			{
				return null;
			}

			// inherit is false here; base types are searched by GetResource's recursion instead.
			if (componentType.IsDefined(typeof(DefaultResourceClass), false))
			{
				DefaultResourceClass c	= componentType.GetCustomAttributes(typeof(DefaultResourceClass), false)[0] as DefaultResourceClass;
				if (c == null)
				{
					return null;
				}
				return c.ClassName;
			}

			return null;
		}

		public override string GetUserDisplayName(Type componentType)
		{
			string	userDisplayName	= GetResource(componentType, this.UserDisplayName);

			// Resource or empty
			if (string.IsNullOrEmpty(userDisplayName))
			{
				// An unresolved key such as "NameRes" shows as "**** NameRes", whereas an
				// unresolved description returns null.
				return "**** " + base.GetUserDisplayName(componentType);
			}

			return userDisplayName;
		}
		public override string GetUserDisplayDescription(Type componentType)
		{
			string sDescription	= GetResource(componentType, UserDisplayDescription);
			return sDescription;
		}

		override public string Category
		{
			get
			{
				return base.Category;
			}
			set
			{
				base.Category = value;
			}
		}
	}
}
