using System;
using System.ComponentModel;
using System.Reflection;

namespace BriveVik.Maps.Analysis.Common
{
	/// <summary>
	/// Display name taken from a static string property of a resource class, read when the
	/// property grid asks for it (so the current UI culture applies).
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Class, AllowMultiple = false)]
	public class LocalizedDisplayNameAttribute : DisplayNameAttribute
	{
		private readonly Type m_resourceType;
		private readonly string m_resourceName;

		public LocalizedDisplayNameAttribute(Type resourceType, string resourceName)
		{
			m_resourceType = resourceType;
			m_resourceName = resourceName;
		}

		public override string DisplayName
		{
			get { return LocalizedResourceReader.Read(m_resourceType, m_resourceName); }
		}
	}

	/// <summary>
	/// Description taken from a static string property of a resource class.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Class, AllowMultiple = false)]
	public class LocalizedDescriptionAttribute : DescriptionAttribute
	{
		private readonly Type m_resourceType;
		private readonly string m_resourceName;

		public LocalizedDescriptionAttribute(Type resourceType, string resourceName)
		{
			m_resourceType = resourceType;
			m_resourceName = resourceName;
		}

		public override string Description
		{
			get { return LocalizedResourceReader.Read(m_resourceType, m_resourceName); }
		}
	}

	internal static class LocalizedResourceReader
	{
		/// <summary>
		/// The value of the static (also non-public) string property; the name itself when the
		/// class has no such property.
		/// </summary>
		public static string Read(Type resourceType, string resourceName)
		{
			PropertyInfo pi = resourceType?.GetProperty(resourceName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			if (pi == null)
				return resourceName;
			return pi.GetValue(null, null) as string ?? resourceName;
		}
	}
}
