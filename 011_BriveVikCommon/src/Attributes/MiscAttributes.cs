/*
 * Attributes that tag a form as the start page, give a type singular and plural captions, and name
 * the change action for a property; the static helpers find that action name and visibility by
 * reflection.
 */
using System;
using BriveVik.Common.PropertyGrid;
using System.Reflection;

namespace BriveVik.Common.Attributes
{


	/// <summary>
	/// An Attribute which marks a Form that shall be initially displayed
	/// Has to be applied to a single Form
	/// </summary>
	public class DefaultPage : System.Attribute
	{
		public DefaultPage() { }
	}

    /// <summary>
    /// Attached to properties; the static helpers below look it up with inherit set to true and
    /// read only the first instance found.
    /// </summary>
    public class PropertyChangeActionName : Attribute
    {
        string m_name;
        /// <summary>
        /// Stays false when the one-argument constructor is used, so such properties count as
        /// visible.
        /// </summary>
        bool m_bHiddenProperty;

        public PropertyChangeActionName( string name )
        {
            m_name = name;
        }

        public PropertyChangeActionName( string name, bool bShowChangeAction )
        {
            m_name = name;
            // Stored inverted: passing false for bShowChangeAction makes HiddenProperty true and
            // GetPropertyChangeActionVisible return false.
            m_bHiddenProperty = !bShowChangeAction;
        }

        public string Name
        {
            get
            {
                return m_name;
            }
        }

        public bool HiddenProperty
        {
            get
            {
                return m_bHiddenProperty;
            }
        }

        /// <summary>
        /// Ignores componentType here; overrides such as PropertyChangeActionNameRes use it to
        /// resolve the name per type.
        /// </summary>
        public virtual string GetName( Type componentType )
        {
            return Name;
        }

        /// <summary>
        /// Returns false for a null object, and true when the property is missing or carries no
        /// attribute on any type in the chain.
        /// </summary>
        static public bool GetPropertyChangeActionVisible( object obj, string property )
        {
            if( obj == null )
                return false;

            Type ot = obj.GetType();
            // Starts at the runtime type and moves to BaseType only while the property exists but
            // has no attribute at the current level.
            while( ot != null )
            {
                PropertyInfo pi = ot.GetProperty( property );
                if( pi == null )
                    break;

                object[] l = pi.GetCustomAttributes( typeof( PropertyChangeActionName ), true );
                if( l.Length == 0 )
                    ot = ot.BaseType;
                else
                {
                    // The first attribute found wins, so an attribute on the most derived level
                    // takes precedence over one on a base type.
                    return !((PropertyChangeActionName) l[0] ).HiddenProperty;
                }
            }
            return true;
        }

        /// <summary>
        /// Same walk as GetPropertyChangeActionVisible, but returns null where that method returns
        /// true, and for a null object.
        /// </summary>
        static public string GetPropertyChangeActionName( object obj, string property )
        {
            if( obj == null )
                return null;

            Type ot = obj.GetType();
            while( ot != null )
            {
                PropertyInfo pi = ot.GetProperty( property );
                if( pi == null )
                    break;

                object[] l = pi.GetCustomAttributes( typeof( PropertyChangeActionName ), true );
                if( l.Length == 0 )
                    ot = ot.BaseType;
                else
                {
                    // Passes the runtime type of obj, not the level where the attribute was found,
                    // so the lookup uses the concrete class.
                    return ((PropertyChangeActionName) l[0] ).GetName( obj.GetType() );
                }
            }
            return null;
        }
    }

    public class PropertyChangeActionNameRes : PropertyChangeActionName
    {
        public PropertyChangeActionNameRes( string resourceName )
            : base( resourceName )
        {
        }

        public override string GetName( Type componentType )
        {
            // The stored Name is used as a resource key, and the lookup is made against the
            // component's type.
            string r = LTPropertyResAttribute.GetResource( componentType, Name );
            // A null or empty lookup result gives the key prefixed with four asterisks, for
            // example "**** MyKey".
            if( string.IsNullOrEmpty( r ) )
                return "**** " + base.GetName( componentType );
            return r;
        }
    }

	/// <summary>
	///  Attribut, in dem das TypeCaption für einen Typ hinterlegt wird.
	///  Die Attributklasse nimmt als Parameter das Singular und Plural 
	///  des Typen an.
	/// </summary>
	[AttributeUsage( AttributeTargets.Class, AllowMultiple = false )]
	public class TypeCaptionAttribute : Attribute
	{
		private string m_CaptionSingular;
		private string m_CaptionPlural;

		public TypeCaptionAttribute( string captionSingular, string captionPlural )
		{
			m_CaptionSingular = captionSingular;
			m_CaptionPlural = captionPlural;
		}

		public string CaptionSingular
		{
			get { return m_CaptionSingular; }
		}
		public string CaptionPlural
		{
			get { return m_CaptionPlural; }
		}
	}

}
