/*
 * Holds a type description and a resource description supplied by the caller and returns them
 * unchanged through the interface properties. Two instances are equal when both strings match
 * exactly, with null matching only null. The hash code combines both strings so that equal
 * instances hash alike.
 */
using System;

namespace BriveVik.Common.Interfaces.ExternalResources
{
    /// <summary>
    /// Used for generic external resources.
    /// </summary>
    public class ExternalGenericResource : IExternalResource
    {
        string m_typeDescription;
        string m_description;

        /// <summary>
        /// Create a new generic external resource.
        /// </summary>
        public ExternalGenericResource(string typeDescription,string resourceDescription)
        {
            m_description=resourceDescription;
            m_typeDescription=typeDescription;
        }

        #region IExternalResource Members

        /// <see cref="IExternalResource.TypeDescription"/>
        public string TypeDescription
        {
            get
            {
                return m_typeDescription;
            }
        }

        /// <see cref="IExternalResource.ResourceDescription"/>
        public string ResourceDescription
        {
            get
            {
                return m_description;
            }
        }

        #endregion

        /// <see cref="Object.GetHashCode"/>
        public override int GetHashCode()
        {
            // XOR with null counted as 0; since XOR is symmetric, swapping the two strings gives
            // the same hash, and Equals still tells such instances apart.
            return (m_description == null ? 0 : m_description.GetHashCode())^(m_typeDescription == null ? 0 : m_typeDescription.GetHashCode());
        }

        /// <see cref="Object.Equals"/>
        public override bool Equals(object obj)
        {
            // Any object that is not an ExternalGenericResource, such as an ExternalFileResource,
            // compares unequal.
            ExternalGenericResource oth=obj as ExternalGenericResource;
            if (oth == null)
                return false;
            // The static object.Equals tolerates nulls, and string equality here is
            // case-sensitive, unlike the file resource comparison.
            return object.Equals(m_typeDescription, oth.m_typeDescription) && object.Equals(this.m_description, oth.m_description);
        }
    }
}
