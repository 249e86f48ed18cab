/*
 * Adds two group-name strings for visibility control to the base user container, and refuses to
 * take a Lupe while the container sits inside a GeographicArea. The group values raise a change
 * notification only when they actually change. XML round-trips them as attributes, written and
 * read before the base class content.
 */
using System.IO;
using BriveVik.Common.Help;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using 

BriveVik.Common.Logging;
using 

BriveVik.Drawing;
using 

BriveVik.Drawing.Drawing2D;
using 

BriveVik.WindowlessComponents;
using 

BriveVik.Common;
using 

BriveVik.Geometry;
using BriveVik.Common.Utilities;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
    [LTHelp("Gruppe")]
    [System.ComponentModel.Editor(
        typeof(
            PropertyPageEditors.EMUserContainerEditor), 
        typeof (BriveVik.Common.Winforms.ComponentModel.WinformsPropertyPageEditor)      
        )]
    public class EMUserContainer : BriveVik.WindowlessComponents.Special.Predefined.UserContainer,
        System.Xml.Serialization.IXmlSerializable,
        Interfaces.IVisibilityGroup
    {
        // property name of group visibility properties
        public const string DefaultVisibilityGroup = null;
        /// <summary>
        /// Exclusive group name; null means no group, matching DefaultVisibilityGroup.
        /// </summary>
        private string _GroupExclusive;
        private string _GroupUniform;

        /// <summary>
        /// Runs once per type before the first instance, so the property grid description provider
        /// is already registered when any instance is inspected.
        /// </summary>
        static EMUserContainer()
        {
            // ensure enhanced property grid features for derived types
            LtPropertySpecTypeDescriptionProvider.Register(typeof(EMUserContainer));
        }
        
        public EMUserContainer()
        {
            // Builds on whatever caption the base constructor set, e.g. a base caption "Gruppe"
            // becomes "Gruppe 1".
            Caption = Caption + " 1"; // make the caption more unique
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public override bool CanInsertObject(object obj)
        {
            if (obj == null)
                return false;
            var factory = obj as BriveVik.WindowlessComponents.Special.Special.ElementFactory
                ;
            if (factory != null)
            {
                // A factory that would create a Lupe is refused whenever any ancestor is a
                // GeographicArea; every other object, including other factories, falls through to
                // the base rules.
                if (this.FindTypedParent<BriveVik.WindowlessComponents.Special.Predefined.GeographicArea>() != null
                    && TypeHelpers.MatchType(factory.GetInnerType(), typeof (BriveVik.WindowlessComponents.Special.Predefined.Lupe))
                    )
                    return false;
            }
            return base.CanInsertObject(obj);
        }

        // Group properties for visibility control (no helps to prevent the visibility dialog been opend
        public string GroupExclusive
        {
            get { return _GroupExclusive; }
            set
            {
                string oldVal = this._GroupExclusive;
                _GroupExclusive = value;
                // Compares before notifying, so assigning the same string, or null over null,
                // raises no PropertyChanged and no undo or change entry.
                if (_GroupExclusive != oldVal)
                    RaisePropertyChanged(BriveVik.Common.ComponentModel.ChangeCategory.PropertyChanged, "GroupExclusive", oldVal, _GroupExclusive);
            }
        }

        public string GroupUniform
        {
            get { return _GroupUniform; }
            set
            {
                string oldVal = this._GroupUniform;
                _GroupUniform = value;
                if (_GroupUniform != oldVal)
                    RaisePropertyChanged(BriveVik.Common.ComponentModel.ChangeCategory.PropertyChanged, "GroupUniform", oldVal, _GroupUniform);
            }
        }

        public override void ReadXml(System.Xml.XmlReader reader)
        {
            var h = new LTXmlReaderHelper(reader);
            // The asserts expect a freshly constructed instance; attributes are read first because
            // the reader is still on the start element, before ReadElements moves into the
            // children.
            TraceHelper.Assert(_GroupExclusive == null);
            _GroupExclusive = h.GetAttribute("GroupExclusive");
            TraceHelper.Assert(_GroupUniform == null);
            _GroupUniform = h.GetAttribute("GroupUniform");
            h.ReadElements(base.ReadXml);
        }

        /// <summary>
        /// Attributes must come before WriteBaseClass, since once child content is written no more
        /// attributes can be added to the element.
        /// </summary>
        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            var helper = new LTXmlWriterHelper(writer);
            helper.WriteAttributeString("GroupExclusive", _GroupExclusive);
            helper.WriteAttributeString("GroupUniform", _GroupUniform);
            helper.WriteBaseClass(base.WriteXml);
        }
    }
}
