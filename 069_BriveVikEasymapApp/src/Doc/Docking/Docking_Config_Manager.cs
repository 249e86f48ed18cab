/*
 * Stores and restores named window layouts for a document. A DockingConfigEntry keeps the names of
 * the open docking contents, the active sheet name and the standard arrangement, while the docking
 * manager's own layout XML lives in a temp file reached through CreateReadStream and
 * CreateWriteStream. DockingConfigManager.Save fills an entry from the main form, Apply pushes an
 * entry back onto the form, and ReadXml/WriteXml embed the entries and their temp-file bytes in
 * the document XML. Disposing an entry deletes its temp file, and the manager disposes every entry
 * it owns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Easymap.Controls.Docking;
using BriveVik.Common.Xml;
using BriveVik.Common.Xml.Special;
using System.Xml.Serialization;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.Controls;
using System.Xml;
using BriveVik.Easymap.GlobalSettingsClasses;
using BriveVik.Common.Serialization;

namespace BriveVik.Easymap.App.Doc.Docking
{
    public class DockingConfigEntry : LTComponent
    {
        public DockingConfigEntry()
        {
            UsedContents = new List<string>();
        }

        #region public properties

        public List<string> UsedContents { get; private set; }
        public String CurrentSheetName { get; set; }
        public EMStandardAnordnung CurrentDefaultArrangement { get; set; }

        #endregion

        #region file wrapper

        /// <summary>
        /// Returns null while no layout has been written yet; callers must handle that case.
        /// </summary>
        public virtual Stream CreateReadStream()
        {
            if (String.IsNullOrEmpty(TmpPath))
            {
                return null;
            }
            return File.OpenRead(TmpPath);
        }

        /// <summary>
        /// The temp file is created and registered on first use; File.Create truncates it, so each
        /// write replaces the previous layout.
        /// </summary>
        public virtual Stream CreateWriteStream()
        {
            if (String.IsNullOrEmpty(TmpPath))
            {
                TmpPath = BriveVik.Common.IO.FileCopyManager.GenerateAndRegisterTempFile();
            }
            FileStream result = File.Create(TmpPath);
            return result;
        }

        /// <summary>
        /// Null or empty means no stored layout. WriteXml then omits the DockingConfig element, and
        /// Apply returns early.
        /// </summary>
        protected string TmpPath { get; set; }

        #endregion

        #region xml ser

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

            // Each attribute falls back to the current value when it is missing from the XML.
            this.CurrentSheetName = helper.GetAttribute("CurrentSheet", this.CurrentSheetName);
            this.CurrentDefaultArrangement = (EMStandardAnordnung)helper.GetAttribute("CurrentDefaultArrangement", this.CurrentDefaultArrangement);

            // These handlers collect the UsedContents and DockingConfig child elements;
            // ReadElements passes all other elements to base.ReadXml.
            var customUsedContents = new StringEnumerableSerializer();
            helper.AddCustomHandler("UsedContents", customUsedContents);
            var customDockingConfigData = new ByteArraySerializer();
            helper.AddCustomHandler("DockingConfig", customDockingConfigData);

            helper.ReadElements(base.ReadXml);

            // The list is replaced, not merged, with what was read.
            this.UsedContents.Clear();
            if (customUsedContents != null)
            {
                this.UsedContents.AddRange(customUsedContents.Values);
            }
            // The embedded layout bytes are copied into this entry's temp file, so a later Apply
            // can read them through CreateReadStream.
            if (customDockingConfigData != null && customDockingConfigData.Stream != null)
            {
                using (Stream target = this.CreateWriteStream())
                {
                    customDockingConfigData.Stream.CopyTo(target);
                }
            }
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            helper.WriteAttributeString("CurrentSheet", this.CurrentSheetName);
            // The enum is written as an attribute and cast back from the attribute value in
            // ReadXml.
            helper.WriteAttributeString("CurrentDefaultArrangement", this.CurrentDefaultArrangement);
            helper.WriteBaseClass(base.WriteXml);

            StringEnumerableSerializer customUsedContents = new StringEnumerableSerializer();
            customUsedContents.Values = this.UsedContents;
            helper.Write("UsedContents", customUsedContents, new LTXmlWriterHelper.WriteOptions { OmitTypeAttribute = true });

            ByteArraySerializer customDockingConfigData = new ByteArraySerializer();
            // The hint is built from the entry's Name; for example, an entry named Layout1 gives
            // DockingConfig_Layout1.xml.
            customDockingConfigData.FilenameHint = "DockingConfig_" + this.Name + ".xml";
            // Without a temp file, no DockingConfig element is written, and reading the XML back
            // leaves TmpPath unset.
            using (Stream s = this.CreateReadStream())
            {
                if (s != null)
                {
                    customDockingConfigData.Stream = s;
                    helper.Write("DockingConfig", customDockingConfigData, new LTXmlWriterHelper.WriteOptions { OmitTypeAttribute = true });
                }
            }
        }
        #endregion

        /// <summary>
        /// Failures when deleting the file are ignored. Clearing TmpPath makes a second Dispose do
        /// nothing and makes any later write create a new temp file.
        /// </summary>
        public override void Dispose()
        {
            if (!String.IsNullOrEmpty(TmpPath))
            {
                try
                {
                    File.Delete(TmpPath);
                }
                catch
                {
                }
                TmpPath = null;
            }
            base.Dispose();
        }
    }


    public class DockingConfigManager : LTComponent
    {
        internal DockingConfigManager(EMDocument doc)
        {
            this.Document = doc;
            this.Configurations = new SerializableList<DockingConfigEntry>();
            // The default entry is kept apart from the named Configurations and is never searched
            // by IsControlUsedInSavedConfigs.
            this.DefaultConfig = new DefaultDockingConfigEntry();
        }

        #region Public properties

        public EMDocument Document { get; private set; }
        public DefaultDockingConfigEntry DefaultConfig { get; private set; }
        public SerializableList<DockingConfigEntry> Configurations { get; private set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Checks by component Name against the UsedContents of every named configuration, stopping
        /// at the first match.
        /// </summary>
        public bool IsControlUsedInSavedConfigs(ILTComponent component)
        {
            if (component == null)
            {
                return false;
            }
            foreach (var s in this.Configurations)
            {
                if (s.UsedContents.Contains(component.Name))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A control that a saved layout still refers to only loses its UI, so Apply can rebuild it
        /// later through PrepareUI; any other control is deleted from the document.
        /// </summary>
        public void RemoveDockingControl(ILTComponent component)
        {
            if (IsControlUsedInSavedConfigs(component))
            {
                IControlUI uiItem = this.Document.ControlUIManager.FindByBoundControl(component.Name);
                uiItem.RemoveUI();
            }
            else
            {
                DocumentHelper.DeleteComponent(this.Document, component);
            }
        }

        public void Apply(IEMMainForm frm, DockingConfigEntry config)
        {
            if (frm == null)
            {
                throw new ArgumentNullException("100720131844: DockingConfigManager.Apply frm==null");
            }
            if (config == null)
            {
                throw new ArgumentNullException("100720131845: DockingConfigManager.Apply config==null");
            }

            // Contents whose controls are marked deleted are removed before the layout is loaded
            // and added back afterwards.
            var deletedContentsInOtherConfigs = new List<IDockingContent>();
            this.Document.StandardAnordnung = config.CurrentDefaultArrangement;

            // For a named layout, docking controls that no saved layout refers to are deleted
            // first. The default layout skips this step.
            if (!(config is DefaultDockingConfigEntry))
            {
                //reset docking control objects to default behaviour
                var dockingControlUIs = this.Document.ControlUIManager.Items.FindByTypeLocal(typeof(BriveVik.Easymap.App.ControlUI.DockingControlUI));
                foreach (DockingControlUI s in dockingControlUIs)
                {
                    if (s.Control != null && !IsControlUsedInSavedConfigs(s.Control))
                    {
                        DocumentHelper.DeleteComponent(this.Document, s.Control);
                    }
                }
            }

            //hide control objects
            foreach (string s in config.UsedContents)
            {
                // Contents are matched by unique name, the same names that Save records.
                IDockingContent dockingContent = frm.DockingManager.Contents.FindUniqueName(s);
                if (dockingContent != null)
                {
                    ILTComponent cmp = dockingContent.Control as ILTComponent;
                    if (cmp != null && cmp.Deleted)
                    {
                        frm.DockingManager.Contents.Remove(dockingContent);
                        deletedContentsInOtherConfigs.Add(dockingContent);
                    }
                }
                else
                {
                    //control might be deleted and need to be recreated
                    var uiItem = this.Document.ControlUIManager.FindByBoundControl(s);
                    // A content missing from the form has its UI rebuilt when its UI item exists
                    // and is not deleted.
                    if (uiItem != null && !uiItem.Deleted)
                    {
                        uiItem.PrepareUI();
                    }
                }
            }

            //load xml
            using (Stream inpStream = config.CreateReadStream())
            {
                // With no stored layout the method ends here, so the sheet switch, the re-adding
                // of removed contents and the notification do not happen.
                if (inpStream == null)
                {
                    return;
                }
                using (StreamReader sr = new StreamReader(inpStream))
                {
                    using (XmlTextReader reader2 = new XmlTextReader(sr) { WhitespaceHandling = WhitespaceHandling.None })
                    {
                        // IsStartElement moves the reader past the XML declaration written by Save
                        // to the first element before the docking manager reads it.
                        reader2.IsStartElement("DockingConfig");
                        frm.DockingManager.LoadConfigFromXml(reader2);
                    }
                }
            }

            if (!String.IsNullOrEmpty(config.CurrentSheetName))
            {
                // The stored sheet becomes active only if a node with that name exists and is a
                // MapView.
                var mvn = this.Document.NodeManager.Items.FindLocal(config.CurrentSheetName) as MapView;
                if (mvn != null)
                    this.Document.ActivePage = mvn;
            }

            foreach (IDockingContent s in deletedContentsInOtherConfigs)
            {
                frm.DockingManager.Contents.Add(s);
            }

            // The default entry is used once: applying it deletes its temp file and swaps in an
            // empty entry, which must be saved again before it can be reapplied.
            if (config is DefaultDockingConfigEntry)
            {
                //restore default dock content layout
                config.Dispose();
                DefaultConfig = new DefaultDockingConfigEntry();
            }

            this.Document.NotifyDockingConfigApplied();
        }

        public void Save(IEMMainForm frm, DockingConfigEntry config)
        {
            if (frm == null)
            {
                throw new ArgumentNullException("100720131842: DockingConfigManager.Save frm==null");
            }
            if (config == null)
            {
                throw new ArgumentNullException("100720131843: DockingConfigManager.Save config==null");
            }

            // UsedContents is rebuilt from every content currently on the form, which is what
            // Apply later matches by unique name.
            config.UsedContents.Clear();
            foreach (IDockingContent s in frm.DockingManager.Contents)
            {
                config.UsedContents.Add(s.UniqueName);
            }

            config.CurrentDefaultArrangement = this.Document.StandardAnordnung;
            // The sheet name is null when no page is active, and Apply then leaves the active page
            // unchanged.
            if (this.Document.ActivePage != null)
                config.CurrentSheetName = this.Document.ActivePage.Name;
            else
                config.CurrentSheetName = null;

            // This replaces any earlier layout in the entry's temp file; the writers are disposed
            // inner to outer, flushing everything into the file.
            using (Stream outp = config.CreateWriteStream())
            {
                using (StreamWriter sw = new StreamWriter(outp))
                {
                    using (LTXmlTextWriter writer = new LTXmlTextWriter(sw))
                    {
                        writer.WriteStartDocument();
                        frm.DockingManager.SaveConfigToXml(writer);
                    }
                }
            }
        }
        #endregion

        #region xml ser
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            // The existing DefaultConfig and Configurations objects are filled in place, not
            // replaced.
            helper.AddCustomHandler("DefaultConfig", this.DefaultConfig);
            helper.AddCustomHandler("Configurations", this.Configurations);

            helper.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            helper.WriteBaseClass(base.WriteXml);
            helper.Write("DefaultConfig", this.DefaultConfig, new LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true });

            helper.Write("Configurations", this.Configurations, new LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true });
            // After it is written, the default layout is discarded (its temp file deleted) and a
            // fresh empty entry takes its place.
            if (this.DefaultConfig != null)
            {
                this.DefaultConfig.Dispose();
                this.DefaultConfig = new DefaultDockingConfigEntry();
            }
        }

        #endregion

        /// <summary>
        /// Every entry is disposed so its temp file is deleted; Document is cleared last, after
        /// base.Dispose.
        /// </summary>
        public override void Dispose()
        {
            if (this.DefaultConfig != null)
            {
                this.DefaultConfig.Dispose();
                this.DefaultConfig = null;
            }
            foreach (var s in this.Configurations)
            {
                s.Dispose();
            }
            this.Configurations.Clear();
            base.Dispose();
            this.Document = null;
        }
    }
}
