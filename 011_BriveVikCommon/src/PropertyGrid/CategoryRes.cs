using System;
using System.ComponentModel;
using System.Reflection;
using BriveVik.Common.Logging;

namespace BriveVik.Common.PropertyGrid
{
	/// <summary>
	/// Category attribute whose text is looked up as a resource on first use, then stored in the
	/// base field so later reads skip the lookup.
	/// </summary>
	public class CategoryRes : CategoryAttribute
	{
		// Verhindert bei jeden Zugriff auf Category den Zugriff auf Resources
		internal bool	m_bResourceResolved	= false;		// es wurde bereits versucht, die resource zu lösen
		internal Type	m_tReolvedForType	= null;			// Typ für den zuletzt eine Ressource aufgelöst wurde

		private string	m_sResourceName		= null;			// loc resource name
		private int		m_nLeadingTabs		= 0;

		public CategoryRes(Type tClass, string resMember)
			: base(Convert(tClass, resMember))
		{
			// The type/member constructor resolves immediately, so GetCategory never looks it up
			// again.
			m_bResourceResolved	= true;
		}
		public CategoryRes(string resource)
			: base(resource)
		{
			m_sResourceName = resource;
		}
		public CategoryRes(string resource, int nLeadingTabs)
			: base(resource)
		{
			m_sResourceName		= resource;
			m_nLeadingTabs		= nLeadingTabs;
		}
		public	string GetCategory(Type componentType)
		{
			// bereits gelöst
			if (m_bResourceResolved)
				return this.Category;

			// Ressource lösen
			string category		= LTPropertyRes.GetResource(componentType, this.Category);
			// A failed lookup is marked with a "**** " prefix and is not cached, so the next call
			// tries again.
			if (string.IsNullOrEmpty(category))
				return "**** " + this.Category;
			// Leading tabs change the sort order in the property grid without being visible.
			if (m_nLeadingTabs > 0)
				category = new string('\t', m_nLeadingTabs) + category;

			// nun noch einmal übernehmen, ohne den teueren Resource-Zugriff
			if (!string.IsNullOrEmpty(category))
			{
				// Writes the base class's private field through reflection; if the field is
				// missing or the write fails, the resolved text is returned but not cached.
				FieldInfo	fi	= typeof(CategoryAttribute).GetField("categoryValue", BindingFlags.Instance | BindingFlags.NonPublic);
				if (fi != null)
				{
					try
					{
						fi.SetValue(this, category);
						m_bResourceResolved	= true;
						m_tReolvedForType	= componentType;
					}
					catch(Exception e)
					{
						TraceHelper.TraceError(e);
					}
				}
			}

			return category;
		}
		public int LeadingTabs
		{
			get
			{
				return m_nLeadingTabs;
			}
		}
		private static string Convert(Type tClass, string resMember)
		{
			try
			{
				// Only non-public static properties are found; anything else makes pi null and
				// falls into the "**** " fallback.
				PropertyInfo	pi		= tClass.GetProperty(resMember, BindingFlags.NonPublic | BindingFlags.Static);
				string			sVal	= pi.GetValue(null, null).ToString();
				return sVal;
			}
			catch(Exception e)
			{
				TraceHelper.TraceError(e);
				return "**** " + resMember;
			}
		}
	}
}
