using System;
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Xml;

namespace BriveVik.WindowlessComponents.Special.Predefined
{
    /// <summary>
    /// Basisklasse für Komponenten, die nur auf die direkte Bildschirmausgabe
    /// angelegt werden. Die Komponente bietet keinerlei Layoutunterstützung.
    /// 
    /// </summary>
    /// <remarks>
    /// Komponenten, die von der Klasse vererben, werden automatisch vom Typ
    /// <see cref="ITemporaryComponent"/>, d.h. es kann nicht direkt durch den Bearbeiter
    /// auf sie zugegriffen werden. Sie werden zur Runtime erzeugt bzw. wider aufgelöst.
    /// </remarks>
    [HideNode]
    [PreventReorder]
    [PreventChangeVisible]
    public abstract class VirtualChildComponent : WindowlessComponent, ITemporaryComponent, IVirtualChild
    {
        /// <summary>
        /// Children are made at runtime and never saved, and they draw nothing themselves. The
        /// abstract key and index are what identify them for lookup and ordering.
        /// </summary>
        protected abstract object GetVirtualChildKey();

        protected abstract int GetVirtualChildIndex();

        public VirtualChildComponent()
        {

        }

        /// <summary>
        /// The controllers, layout and drawing stay empty, so this base class adds no behaviour of
        /// its own to a child.
        /// </summary>
        protected override void CreateCustomSignatureScalingController()
        {
        }

        protected override void CreateCustomVisibilityController()
        {
        }

        protected override void InitLayout()
        {
        }

        protected override bool ShouldNormalizeCaption
        {
            get
            {
                return false;
            }
        }
        public override bool CanDrag
        {
            get
            {
                return false;
            }
        }

        protected override void internalDrawContent(PaintArgs e)
        {
        }

        protected override bool ClipAtLocation
        {
            get
            {
                return false;
            }
        }

        public override void WriteXml(XmlWriter writer)
        {
            // The check only applies when debug features are enabled. Otherwise writing falls
            // through to the base class.
            if (GlobalConfig.DebugFeatures)
            {
                /* Um die Serialisierung des Gesamtdrucks zu ermöglichen,
                 * dürfen die dynamischen Objekte nicht auf Platte geschrieben
                 * werden.
                 */
                throw new NotSupportedException("3842647876: Objekte dieses Typs dürfen nicht serialisiert werden.");
            }

            base.WriteXml(writer);
        }

        public override void ReadXml(XmlReader reader)
        {
            // As with writing, the check only throws when debug features are enabled.
            if (GlobalConfig.DebugFeatures)
            {
                /* Um die Serialisierung des Gesamtdrucks zu ermöglichen,
                 * dürfen die dynamischen Objekte nicht von Platte gelesen
                 * werden.
                 */
                throw new NotSupportedException("3842647877: Objekte dieses Typs dürfen nicht serialisiert werden.");
            }

            LTXmlReaderHelper r = new LTXmlReaderHelper(reader);

            r.ReadElements(base.ReadXml);
        }

        public object Key
        {
            get
            {
                return this.GetVirtualChildKey();
            }
        }

        public int Index
        {
            get
            {
                return this.GetVirtualChildIndex();
            }
        }
    }
 }
