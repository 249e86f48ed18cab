using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using BriveVik.Data.Aggregation;
using BriveVik.Maps.Analysis.Common;

using BriveVik.Maps.Layout.Styles;


using BriveVik.Classify;

using BriveVik.Common;
using BriveVik.Common.Collections;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.TypeEditors;
using BriveVik.Common.PropertyGrid;
using static BriveVik.Common.Resources;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Xml;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;

using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;

using BriveVik.GeocoderService.Models;
using BriveVik.Maps.Analysis.Layers;

namespace BriveVik.Maps.Analysis.Mapbased.EinfacheLinienfaerbungImpl
{
   #region Lokalisierung

   [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), System.Diagnostics.DebuggerNonUserCodeAttribute(), System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
   class EinfacheLinienfaerbungImpl_Resources
   {

      private static global::System.Resources.ResourceManager resourceMan;

      private static global::System.Globalization.CultureInfo resourceCulture;

      [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
      internal EinfacheLinienfaerbungImpl_Resources()
      {
      }

      /// <summary>
      ///   Returns the cached ResourceManager instance used by this class.
      /// </summary>
      [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
      internal static global::System.Resources.ResourceManager ResourceManager
      {
         get
         {
            if ((resourceMan == null))
            {
               global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Maps.Analysis.Mapbased.EinfacheLinienfaerbungImpl.EinfacheLinienfaerbungImpl_Resources", typeof(EinfacheLinienfaerbungImpl_Resources).Assembly);
               resourceMan = temp;
            }
            return resourceMan;
         }
      }

      /// <summary>
      ///   Overrides the current thread's CurrentUICulture property for all
      ///   resource lookups using this strongly typed resource class.
      /// </summary>
      [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
      internal static global::System.Globalization.CultureInfo Culture
      {
         get
         {
            return resourceCulture;
         }
         set
         {
            resourceCulture = value;
         }
      }

      /// <summary>
      ///   Looks up a localized string similar to Anfang.
      /// </summary>
      internal static string Anfang
      {
         get
         {
            return ResourceManager.GetString("Anfang", resourceCulture);
         }
      }

      /// <summary>
      ///   Looks up a localized string similar to Darstellung.
      /// </summary>
      internal static string Darstellung
      {
         get
         {
            return ResourceManager.GetString("Darstellung", resourceCulture);
         }
      }

      /// <summary>
      ///   Looks up a localized string similar to Ende.
      /// </summary>
      internal static string Ende
      {
         get
         {
            return ResourceManager.GetString("Ende", resourceCulture);
         }
      }

      internal static string Linienverbindung
      {
         get
         {
            return ResourceManager.GetString("Linienverbindung", resourceCulture);
         }
      }

      internal static string Strichlierungsende
      {
         get
         {
            return ResourceManager.GetString("Strichlierungsende", resourceCulture);
         }
      }
   }

   #endregion

   [DefaultResourceClass(typeof(EinfacheLinienfaerbungImpl_Resources))]
   public class EinfacheLinienfaerbungProperties : IXmlSerializable,
      INotifyPropertyChanging, INotifyPropertyChanged
   {
      static EinfacheLinienfaerbungProperties()
      {
         LtPropertySpecTypeDescriptionProvider.Register(typeof(EinfacheLinienfaerbungProperties));
      }

      public WindowlessComponent ReferenceComponent { get; set; }

      #region LineCapStart

      /// <summary>
      /// Der Linienenden-Typ am Anfang jeder gezeichneten Linie.
      /// </summary>
		[CategoryRes("Darstellung", 9)]
      [LTPropertyRes("Anfang", Order = 10), Editor(typeof(LineCapEditor), typeof(LTTypeEditor)), TypeConverter(typeof(NotEditableTypeConverter))]
      public LineCap LineCapStart
      {
         get
         {
            return m_lineCapStart;
         }
         set
         {
            if (m_lineCapStart == value)
               return;

            RaisePropertyChanging("LineCapStart");
            m_lineCapStart = value;
            RaisePropertyChanged("LineCapStart");
         }
      }
      #endregion

      #region LineCapEnd

      /// <summary>
      /// Der Linienenden-Typ am Ende jede gezeichneten Linie.
      /// </summary>
		[CategoryRes("Darstellung", 9)]
      [LTPropertyRes("Ende", Order = 11), Editor(typeof(LineCapEditor), typeof(LTTypeEditor)), TypeConverter(typeof(NotEditableTypeConverter))]
      public LineCap LineCapEnd
      {
         get
         {
            return m_lineCapEnd;
         }
         set
         {
            if (m_lineCapEnd == value)
               return;

            RaisePropertyChanging("LineCapEnd");
            m_lineCapEnd = value;
            RaisePropertyChanged("LineCapEnd");
         }
      }
      #endregion

      public bool ShowExtendedProperties { get; set; }

      #region LineJoin

      /// <summary>
      /// Die Form der Knicke im Linienverlauf.
      /// </summary>
		[CategoryRes("Darstellung", 9)]
      [LTPropertyRes("Linienverbindung", Order = 12, Condition = "ShowExtendedProperties")]
		[TypeConverter(typeof(LineJoinTypeConverter)), Editor(typeof(LineJoinEditor), typeof(LTTypeEditor))]
      public LineJoin LineJoin
      {
         get
         {
            return m_lineJoin;
         }
         set
         {
            if (m_lineJoin == value)
               return;

            RaisePropertyChanging("LineJoin");
            m_lineJoin = value;
            RaisePropertyChanged("LineJoin");
         }
      }
      #endregion

      #region DashCap

      /// <summary>
      /// Die Enden der Striche bei gestrichelten Linien.
      /// </summary>
		[CategoryRes("Darstellung", 9)]
      [LTPropertyRes("Strichlierungsende", Order = 13, Condition = "ShowExtendedProperties")]
      [TypeConverter(typeof(DashStyleTypeConverter)), Editor(typeof(DashStyleEditor), typeof(LTTypeEditor))]
      public DashCap DashCap
      {
         get
         {
            return m_dashCap;
         }
         set
         {
            if (m_dashCap == value)
               return;

            RaisePropertyChanging("DashCap");
            m_dashCap = value;
            RaisePropertyChanged("DashCap");
         }
      }
      #endregion

      #region IO-Funktionen

      #region ReadXml
      public XmlSchema GetSchema()
      {
         return null;
      }

      public void ReadXml(XmlReader reader)
      {
			LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);
			this.LineCapStart = rh.GetEnumValue("LineCapStart", this.LineCapStart);
			this.LineCapEnd = rh.GetEnumValue("LineCapEnd", this.LineCapEnd);
			this.LineJoin = rh.GetEnumValue("LineJoin", this.LineJoin);
			this.DashCap = rh.GetEnumValue("DashCap", this.DashCap);
			rh.ReadElements(null);
      }
      #endregion

      #region WriteXml
      public void WriteXml(XmlWriter writer)
      {
			LTXmlWriterHelper wh = new LTXmlWriterHelper(writer);
			wh.WriteEnumValue<LineCap>("LineCapStart", this.LineCapStart);
			wh.WriteEnumValue<LineCap>("LineCapEnd", this.LineCapEnd);
			wh.WriteEnumValue<LineJoin>("LineJoin", this.LineJoin);
			wh.WriteEnumValue<DashCap>("DashCap", this.DashCap);
      }
      #endregion

      #endregion

      #region Member

      #region Members: Darstellung
      LineCap m_lineCapStart = LineCap.Round;
      LineCap m_lineCapEnd = LineCap.Round;
      LineJoin m_lineJoin = LineJoin.Round;
      DashCap m_dashCap = DashCap.Round;
      #endregion

      #endregion

      #region INotifyPropertyChanging Member
      protected void RaisePropertyChanging(string propName)
      {
         if (this.PropertyChanging != null)
         {
            this.PropertyChanging(this, new PropertyChangingEventArgs(propName));
         }
      }

      public event PropertyChangingEventHandler PropertyChanging;
      #endregion

      #region INotifyPropertyChanged Member
      protected void RaisePropertyChanged(string propName)
      {
         if (this.PropertyChanged != null)
         {
            this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
         }
      }

      public event PropertyChangedEventHandler PropertyChanged;
      #endregion
   }
}
