/*
 * Adds UserContainer resize settings to the GenericSurrogate property page and registers the type
 * with LtPropertySpecTypeDescriptionProvider in its static constructor. Each property casts the
 * base's m_wc to UserContainer on every access and forwards to it. ShowComment is forced to true.
 */
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Generic;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using System.ComponentModel;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    public class UserContainerSurrogateAllgemein : GenericSurrogate
    {
        static UserContainerSurrogateAllgemein()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(UserContainerSurrogateAllgemein));
        }

        public UserContainerSurrogateAllgemein(UserContainer uc)
            : base(uc)
        { }

        /// <summary>
        /// Overridden to return true unconditionally.
        /// </summary>
        protected override bool ShowComment
        {
            get { return true; }
        }


        [CategoryGroessenaenderung]
        [LTPropertyRes("Skalierungsverhalten"
            )]
        [TypeConverter(typeof(UserContainerResizeModeTypeConverter))]
        public UserContainerResizeMode ResizeMode
        {
            // The hard cast throws InvalidCastException if m_wc is not a UserContainer.
            get { return ((UserContainer)m_wc).ResizeMode; }
            set { ((UserContainer)m_wc).ResizeMode = value; }
        }

        [CategoryGroessenaenderung]
        [LTPropertyRes("Groessenaenderung"
            )]
        [TypeConverter(typeof(Common.Interfaces.ControlBehaviour.SizeModeTypeConverter))]
        public Common.Interfaces.ControlBehaviour.SizeMode SizeMode
        {
            // Reads and writes the element's _SizeMode member, not a member named SizeMode.
            get { return ((UserContainer)m_wc)._SizeMode; }
            set { ((UserContainer)m_wc)._SizeMode = value; }
        }
    }
}
