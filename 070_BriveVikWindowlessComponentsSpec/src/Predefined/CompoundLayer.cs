using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using BriveVik.WindowlessComponents.Special.Properties;
using BriveVik.Common;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;
using System.Collections;
using BriveVik.Common.Xml;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Serialization;
using BriveVik.Common.Logging;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Winforms.ComponentModel;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;

namespace BriveVik.WindowlessComponents.Special.Predefined
{
    /// <summary>Basisklasse für Ebenengruppen.</summary>
    [Ordereable, FixedLocation()]
    public abstract class CompoundLayerBase : WindowlessContainer, IUseMirroredCoordinates, IGeoProjectionSupport, ICustomZOrderBlock
    {
        /// <summary>Konstruktor der Klasse.</summary>
        public CompoundLayerBase()
        {
            // Both add and remove are routed to OnChildsChanged, so any change to the member list
            // refreshes the context-dependent logical layer of the enclosing geographic area.
            this.Childs.ItemAdded += this.ChildsAdded;
            this.Childs.ItemRemoved += this.ChildsRemoved;
        }

        /// <summary>Entsorgt die Ressourcen dieser Klasse.</summary>
        public override void Dispose()
        {
            base.Dispose();
        }

        protected override void CreateCustomSignatureScalingController()
        {
        }

        protected override bool ClipAtLocation => false;

        /// <summary>Bestimmt das übergeordnete Geographische Gebiet.</summary>
        public GeographicArea GeographicArea
        {
            get 
            {
                // Walks up the parent chain, starting with this object itself, and returns null
                // when no ancestor is a GeographicArea.
                WindowlessComponent iter = this;
                while (iter != null && !(iter is GeographicArea))
                {
                    iter = iter.Parent;
                }
                return iter as GeographicArea;
            }
        }

        /// <summary>Ermittelt den Bereich des Objektes aus den Bereichen der enthaltenen Objekte.</summary>
        public override ParallelogramF Location
        {
            get
            {
                // With no members the stored base location is used, so an empty group keeps
                // whatever extent was last assigned.
                if(null == this.Childs || 0==this.Childs.Count)
                    return base.Location;
                // The extent is the union of the members' bounding boxes; members at (0,0)-(10,10)
                // and (20,5)-(30,15) give (0,0)-(30,15). The result is axis-aligned, so any member
                // rotation is lost.
                RectangleF result = RectangleF.EmptyGstv;
                foreach (WindowlessComponent wc in this.Childs)
                {
                    result.Insert(wc.Location.Bounds);
                }
                return new ParallelogramF(result);
            }
            set
            {
                // The setter only stores the value; while members exist the getter ignores it, so
                // moving the group does not move the members.
                base.Location = value;
            }
        }
        
        /// <summary>Ruft den Größenänderungsmodus ab. (nicht verwendet)</summary>
        public override SizeMode SizeMode
        {
            get
            {
                return SizeMode.None;
            }
        }

        /// <summary>Ruft den Verschiebemodus ab. (nicht verwendet)</summary>
        public override MoveMode MoveMode
        {
            get
            {
                return MoveMode.None;
            }
        }                

        /// <summary>Ruft einen Wert ab, der angibt, ob das Objekt den Fokus erhalten kann. (Overriden)</summary>
        public override bool CanFocus
        {
            get
            {
                return false;
            }
        }

        /// <summary>Ruft ab, ob das Steuerelement auswählbar ist. (overriden)</summary>
        public override bool CanSelect
        {
            get
            {
                return false;
            }
        }

        /// <summary>true - versteckt die Selection.</summary>
        public override bool HideSelection
        {
            get
            {
                return true;
            }
        }

        protected override bool UseMouseHitBorder => false;

        /// <summary>Prüft, ob der Container in das angegebene Layoutcontainer eingefügt werden kann.</summary>
        /// <param name="container">Der Container, für den die Prüfung durchgeführt werden soll.</param>
        /// <returns>true - der Container kann eingefügt werde, false - nicht.</returns>
        public override bool CanInsertInto(WindowlessContainer container)
        {
            // A group can be inserted only where every member can be inserted; an empty group is
            // accepted everywhere.
            foreach(WindowlessComponent wc in this.Childs)
            {
                if(!wc.CanInsertInto(container))
                    return false;
            }
            return true;
        }

        /// <summary>Informiert die im Container enthaltenen Geolayer-Objekte, dass sich deren Parent-Grandparent-Relation geändert hat.</summary>
        /// <param name="oldParent">Der bisherige Vaterkontainer.</param>
        /// <param name="newParent">Der neue Vaterkontainer.</param>
        protected override void OnParentChanged(WindowlessContainer oldParent, WindowlessContainer newParent)
        {
            base.OnParentChanged(oldParent, newParent);

            if(null == this.Childs)
            {
                return;
            }

            // Only direct GeographicLayer members are told that their grandparent changed; deeper
            // members are not visited here.
            foreach(GeographicLayer gl in this.Childs.OfType<GeographicLayer>())
            {
                gl.InformGrandparentsChanged();
            }
        }

        /// <summary>Maßnahmen bei Hinzufügen.</summary>
        /// <param name="sender">Der Absender.</param>
        /// <param name="e">Die Eventargs.</param>
        private void ChildsAdded(object sender, ItemAddedEventArgs e)
        {
            this.OnChildsChanged();
        }

        /// <summary>Maßnahmen beim Entfernen.</summary>
        /// <param name="sender">Der Absender.</param>
        /// <param name="e">Die Eventargs.</param>
        private void ChildsRemoved(object sender, ItemRemovedEventArgs e)
        {
            this.OnChildsChanged();
        }

        /// <summary>Informiert das Geographische Gebiet, dass die Childliste verändert wurde.</summary>
        protected virtual void OnChildsChanged()
        {
            // Goes through the GeographicArea property, which is null when the group is not below
            // a geographic area (yet, while a factory fills it before inserting it): then there is none to inform.
            GeographicArea?.UpdateContextDependentLogicalLayer(this);
        }

        /// <summary>Liest das Xml des Objektes.</summary>
        /// <param name="reader">Der XmlReader.</param>
        public override void ReadXml(XmlReader reader)
        {            
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            helper.ReadElements(base.ReadXml);
            // Reading replaces the member list without the add and remove handlers having a
            // complete picture, so the refresh is triggered once after all elements are read.
            this.OnChildsChanged();
        }

        /// <summary>Schreibt den XML-Code des Objektes.</summary>
        /// <param name="writer">Der XmlWriter.</param>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            helper.WriteBaseClass(base.WriteXml);
        }

        /// <summary>Unterstützt die Projektion in verschiedene MapTargets.</summary>
        protected virtual bool InternalSupportsProjecting()
        {
            // Items that do not implement IGeoProjectionSupport are skipped. The first supporting
            // item that refuses ends the loop with false, and an empty group reports true.
            bool result=true;
            foreach(object item in this.Items)
            {
                if(item is IGeoProjectionSupport)
                    result = ((IGeoProjectionSupport)item).SupportsProjecting;

                if(!result)
                    return false;
            }
            return result;
        }        

        bool IGeoProjectionSupport.SupportsProjecting
        {
            get { return this.InternalSupportsProjecting(); }
        }

        /// <summary>Projektion in die angegebene SpatialReference durchführen.</summary>
        /// <param name="e">Die Argumente der Projektion.</param>
        protected virtual void InternalProjectTo(GeoProjectionArgs e)
        {
            // The request goes to every supporting item in list order; items without projection
            // support stay unprojected.
            foreach(object item in this.Items)
            {
                if(item is IGeoProjectionSupport)
                    ((IGeoProjectionSupport)item).ProjectTo(e);
            }
        }

        void IGeoProjectionSupport.ProjectTo(GeoProjectionArgs e)
        {
            this.InternalProjectTo(e);
        }

        /// <summary>Liefert den ZOrder-Block, auf dem das Objekt gezeichnet werden soll.</summary>
        protected virtual int InternalGetZOrderBlock()
        {
            // Default block for groups; the light variant takes the lowest block among its members
            // instead.
            return 1500;
        }

        int ICustomZOrderBlock.GetZOrderBlock()
        {
            return this.InternalGetZOrderBlock();
        }
    }    

    /// <summary>Erweiterungsmethoden für CompoundLayer</summary>
    public static class CompoundLayerExtensions
    {
        /// <summary>Liefert alle Geographic Layers bestimmter Ebenengruppen.</summary>
        /// <param name="cl">Die Ebenengruppe.</param>
        public static IEnumerable<GeographicLayer> GetGeographicLayers(this CompoundLayer cl)
        {
            // Only direct members are returned; nested groups are not searched.
            return cl.Childs.Cast<WindowlessComponent>().Where(_c => _c is GeographicLayer).Cast<GeographicLayer>();
        }
    }
}
