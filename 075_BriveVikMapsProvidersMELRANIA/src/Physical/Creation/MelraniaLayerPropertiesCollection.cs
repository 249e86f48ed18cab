/*
 * Holds the export settings for each MELRANIA layer, shown in a property grid, and a read-only
 * collection that ties these settings together. Each MelraniaLayerProperties is built from a
 * logical layer, from a layer plus a target type, or from an existing MGeoEbene, and Apply writes
 * its names back to an ebene. Setting Ebenentyp proposes a border type and insert block, then
 * raises EbenentypChanged. The collection gives every entry callbacks that check border-type
 * uniqueness and key-length bounds against its siblings, and it forwards their type changes as one
 * event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections;

using BriveVik.BrinoVik;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Creation;
using BriveVik.Common;
using BriveVik.Common.TypeConverter;
using BriveVik.Maps.Providers.MELRANIA.Physical.Internal;
using Physical_Creation_Resources = BriveVik.Maps.Providers.MELRANIA.Physical.Creation.Physical_Creation_Resources;
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Creation
{
   internal class MelraniaCreationException : Exception
   {
      public MelraniaCreationException()
      {
      }

      public MelraniaCreationException(string message)
         : base(message)
      {
      }

      /// <summary>
      /// The message goes through String.Format, so placeholders in formatMessage must match args.
      /// </summary>
      public MelraniaCreationException(string formatMessage, params Object[] args)
         : base(String.Format(formatMessage, args))
      {
      }
   }


   [DefaultResourceClass(typeof(Physical_Creation_Resources))]
   public class MelraniaLayerProperties
   {
      public enum TopoTypes { Linienfoermig, Flaechig }
      class TopoTypesConverter : KlartextTypeConverter
      {
         /// <summary>
         /// Values and display texts are paired by position, so both arrays must keep the same
         /// order.
         /// </summary>
         public TopoTypesConverter() : base(
            new Object[] { TopoTypes.Linienfoermig, TopoTypes.Flaechig },
            new String[] { "Linien", "Flächen" })
         { }
      }


      public ILogicalLayer Layer { private set; get; }
      string m_toString;

      public bool IsEbeneFlaechig { private set; get; }
      public bool EditInfoMode { set; get; }
      /// <summary>
      /// The Condition strings in the attributes refer to this and the other Show members by name,
      /// so renaming one breaks its attribute.
      /// </summary>
      private bool IsEditable { get { return Layer != null; } }



      [LTPropertyRes("Ebene", Order = 1, Condition = "IsEditable"), CategoryRes("Exportoptionen", 8)]
      public string InfoContainedLayers { private set; get; }
      public void SetInfoContainedLayers(string s) { InfoContainedLayers = s; }



      /// <summary>
      /// Gives 2 when there is no layer or in edit info mode, and 1 otherwise; ShowTopoType
      /// requires 1.
      /// </summary>
      int ShowEbenentyp { get { return Layer == null || EditInfoMode ? 2 : 1; } }
      public event EventHandler EbenentypChanged;
      EbenentypEx m_ebenentyp;
      [LTPropertyRes("ExportEbenentyp", Order = 2, Condition = "ShowEbenentyp"), CategoryRes("Exportoptionen", 8), RefreshProperties(RefreshProperties.All)]
      public EbenentypEx Ebenentyp
      {
         get { return m_ebenentyp; }
         // Grenztyp is proposed before InsertBlock because the default insert block depends on it.
         // The event fires last, so handlers see both values already updated. The constructors set
         // IsEbeneFlaechig before Ebenentyp so that this default uses the right flag.
         set
         {
            m_ebenentyp = value;
            GrenztypVorschlagen();
            InsertBlock = MGeoEbene.GetDefaultInsertBlock(IsEbeneFlaechig, Grenztyp);
            if (EbenentypChanged != null) EbenentypChanged(this, EventArgs.Empty);
         }
      }
      bool ShowTopoType { get { return ShowEbenentyp == 1 && Ebenentyp == EbenentypEx.Topoebene && IsEbeneFlaechig; } }
      [LTPropertyRes("ExportTopotype", Order = 3, Condition = "ShowTopoType"), CategoryRes("Exportoptionen", 8), TypeConverter(typeof(TopoTypesConverter))]
      public TopoTypes TopoType { get; set; }



      /// <summary>
      /// Gives 0 for area layers, 1 outside edit info mode and 2 inside it.
      /// </summary>
      int ShowGrenztyp { get { return Ebenentyp == EbenentypEx.Gebietsebene ? 0 : (!EditInfoMode ? 1 : 2); } }
      ushort m_grenztyp;
      [LTPropertyRes("Grenztyp", Order = 4, Condition = "ShowGrenztyp"), CategoryRes("Exportoptionen", 8)]
      public ushort Grenztyp
      {
         get { return m_grenztyp; }
         set
         {
            // The callback is null until a collection assigns it, so a standalone instance accepts
            // any value.
            if (IsGrenztypBenutzt != null && IsGrenztypBenutzt(this, value))
               throw new ArgumentException("Dieser Grenztyp wird schon von einer anderen Ebene verwendet.");

            m_grenztyp = value;
         }
      }
      /// <summary>
      /// Assigned by the collection after construction; during construction no uniqueness check
      /// runs.
      /// </summary>
      internal Func<MelraniaLayerProperties, ushort, bool> IsGrenztypBenutzt { set; get; }

      void GrenztypVorschlagen()
      {
         // Area layers always use border type 0; it is stored directly, bypassing the duplicate
         // check in the setter, so several area layers can share it.
         if (Ebenentyp == EbenentypEx.Gebietsebene)
         {
            m_grenztyp = 0;
            return;
         }

         if (Layer == null) return; // if we are editing final info, don't carefully select grenztype, because the message "grenztype already in use" could be annoing






         // The helper's value is forced into a range per type: free layers get at least 20000,
         // masks 8000–8999, all others 9000–9999. For example, 500 becomes 20000 for a free layer
         // and 9000 for a topo layer, while 12000 becomes 9999 for a topo layer.
         bool bIsMaske = Ebenentyp == EbenentypEx.Gebietsgrenzenmaske;
         ushort gt = MelraniaGrenztypHelper.GetGrenztyp(Layer.ToString(), bIsMaske);
         if (Ebenentyp == EbenentypEx.Freieebene)
            gt = Math.Max(gt, (ushort)20000);
         else if (Ebenentyp == EbenentypEx.Gebietsgrenzenmaske)
            gt = Math.Max(Math.Min(gt, (ushort)8999), (ushort)8000);
         else
            gt = Math.Max(Math.Min(gt, (ushort)9999), (ushort)9000);

         // Counts up until no sibling uses the value; if 9000 and 9001 are taken, the result is
         // 9002. The counting can leave the clamped range: if 9999 is taken, the result is 10000.
         if (IsGrenztypBenutzt != null)
            for (; IsGrenztypBenutzt(this, gt); gt++) ;



         // Goes through the setter, so the value is checked again against the siblings.
         Grenztyp = gt;
      }






      /// <summary>
      /// Gives 2 for area layers and 0 for all other types.
      /// </summary>
      int ShowSchluessellaenge { get { return Ebenentyp == EbenentypEx.Gebietsebene ? 2 : 0; } }
      internal Func<MelraniaLayerProperties, Tuple<int, int>> GetStructureDefinedMinMaxSchlüssellänge { set; get; }
      /// <summary>
      /// Bounds start unlimited, then take the collection's bounds from the neighbouring area
      /// layers. A bound layer then replaces the lower bound with its own minimum instead of
      /// combining the two; the upper bound is kept.
      /// </summary>
      bool IsSchluessellaengeValid(ushort n, out int nMin, out int nMax)
      {
         nMin = 0;
         nMax = int.MaxValue;

         if (GetStructureDefinedMinMaxSchlüssellänge != null)
         {
            var t = GetStructureDefinedMinMaxSchlüssellänge(this);
            nMin = t.Item1;
            nMax = t.Item2;
         }







         if (Layer != null) nMin = MelraniaBasedPhysicalLayerCreator.GetMinimumSchlüssellänge(Layer);



         return n >= nMin && n <= nMax;
      }
      /// <summary>
      /// Starts at 1 until a constructor sets the layer's default.
      /// </summary>
      ushort m_nSchlüssellänge = 1;
      [LTPropertyRes("Schluessellaenge", Order = 5, Condition = "ShowSchluessellaenge"), CategoryRes("Exportoptionen", 8)]
      public ushort Schluessellaenge
      {
         get { return m_nSchlüssellänge; }
         set
         {
            int nMin, nMax;
            if (ShowSchluessellaenge == 1 && !IsSchluessellaengeValid(value, out nMin, out nMax))
               throw new ArgumentException(String.Format("Ungültige Schlüssellänge. Muss zwischen {0} und {1} liegen.", nMin, nMax));

            m_nSchlüssellänge = value;
         }
      }






      [LTPropertyRes("SingName", Order = 1), CategoryRes("Beschreibung", 6)]
      public string SingName { set; get; }

      [LTPropertyRes("PlurName", Order = 2), CategoryRes("Beschreibung", 6)]
      public string PlurName { set; get; }

      [LTPropertyRes("GrenzName", Order = 3), CategoryRes("Beschreibung", 6)]
      public string GrenzName { set; get; }

      [LTPropertyRes("KurzName", Order = 4), CategoryRes("Beschreibung", 6)]
      public string KurzName { set; get; }






      /// <summary>
      /// Also decides whether Apply writes InsertBlock.
      /// </summary>
      bool ShowInsertBlock
      {
         get
         {
            return Ebenentyp != EbenentypEx.Gebietsebene &&
                   Ebenentyp != EbenentypEx.Gebietsgrenzenmaske &&
                   !EditInfoMode;
         }
      }
      [LTPropertyRes("Einfuegeposition", Order = 1, Condition = "ShowInsertBlock"), CategoryRes("InfosEinfuegen", 6), TypeConverter(typeof(EbeneInsertBlocksConverter))]
      public EbeneInsertBlocks InsertBlock { get; set; }


      bool ShowExportBordertextPoints { get { return !EditInfoMode && Ebenentyp == EbenentypEx.Topoebene; } }
      [LTPropertyRes("GrenzbeschriftungenExportieren", Order = 5, Condition = "ShowExportBordertextPoints"), CategoryRes("Exportoptionen", 8)]
      public bool ExportBordertextPoints { set; get; }

      /// <summary>
      /// Area-text and border-text layers get no entry; the collection leaves them out.
      /// </summary>
      public static bool Skip(ILogicalLayer layer)
      {
         if (layer is ILogicalAreatextLayer) return true;
         if (layer is ILogicalBordertextLayer) return true;

         return false;
      }

      /// <summary>
      /// The names are always copied, but the insert block only when it is visible for the current
      /// type and mode.
      /// </summary>
      public void Apply(MGeoEbeneExt ebene)
      {
         ebene.SetPlurName(PlurName);
         ebene.SetSingName(SingName);
         ebene.SetGrenzName(GrenzName);
         ebene.SetKurzName(KurzName);
         if (ShowInsertBlock)
            ebene.SetInsertBlock(InsertBlock);
      }

      /// <summary>
      /// Registers the type descriptor provider once, before any instance exists, so that the
      /// LTPropertyRes attributes and Condition members take effect in the grid.
      /// </summary>
      static MelraniaLayerProperties()
      {
         LtPropertySpecTypeDescriptionProvider.Register(typeof(MelraniaLayerProperties));
      }



      /// <summary>
      /// Leaves the names, IsEbeneFlaechig and m_toString unset, so ToString returns null for such
      /// an instance.
      /// </summary>
      public MelraniaLayerProperties(ILogicalLayer layer, EbenentypEx ebenentyp)
      {
         Layer = layer;
         Ebenentyp = ebenentyp;
         ExportBordertextPoints = true;
         Schluessellaenge = MelraniaBasedPhysicalLayerCreator.GetDefaultSchlüssellänge(layer);
      }







      public MelraniaLayerProperties(ILogicalLayer layer)
      {
         Layer = layer;

         IsEbeneFlaechig = layer is ILogicalAreaLayer;
         Ebenentyp = CreationHelper.GetDefaultZieltyp(layer);
         Schluessellaenge = MelraniaBasedPhysicalLayerCreator.GetDefaultSchlüssellänge(layer);

         // The display text prefers the name of an existing physical layer over the logical
         // layer's text.
         IPhysicalLayer pl = Layer.PhysicalLayer;
         m_toString = pl == null ? Layer.ToString() : pl.Name;

         MelraniaLogicalLayer lll = layer as MelraniaLogicalLayer;
         if (lll != null)
         {
            // Init overwrites the key length, border type, names and insert block with the values
            // of the layer's existing ebene.
            Init(lll.Ebene);
            // The entity names replace those from Init only when ShowEntityNameProps is positive.
            if (lll.ShowEntityNameProps > 0)
            {
               SingName = lll.Singularname;
               PlurName = lll.Pluralname;
               KurzName = lll.Shortname;
               GrenzName = lll.Grenzname;
            }
         }
         else
         {
            SingName = layer.GetEntityName(EntityNameArgs.Singular);
            PlurName = layer.GetEntityName(EntityNameArgs.Plural);
            if (IsEbeneFlaechig)
            {
               // For example, PlurName "Gemeinden" gives "Gemeinden-Grenzen".
               GrenzName = String.Format("{0}-{1}", PlurName, "Grenzen");
            }
            else
            {
               GrenzName = PlurName;
            }
            // Names shorter than 8 characters stay unchanged; longer ones keep 7 characters plus a
            // dot, so "Landkreise" becomes "Landkre.".
            KurzName = PlurName.Length < 8 ? PlurName : PlurName.Substring(0, 7) + '.';
            InsertBlock = MGeoEbene.GetDefaultInsertBlock(IsEbeneFlaechig, Grenztyp);
         }
         TopoType = IsEbeneFlaechig ? TopoTypes.Flaechig : TopoTypes.Linienfoermig;
         ExportBordertextPoints = true;
      }

      /// <summary>
      /// Layer stays null, so only an area type gets a proposed border type; Init then overwrites
      /// the values with those stored in the ebene.
      /// </summary>
      public MelraniaLayerProperties(MGeoEbene ebene)
      {
         IsEbeneFlaechig = ebene.IsEbeneFlaechig();
         Ebenentyp = (EbenentypEx)ebene.GetEbenentyp();
         TopoType = IsEbeneFlaechig ? TopoTypes.Flaechig : TopoTypes.Linienfoermig;
         Init(ebene);
         m_toString = ebene.GetDisplayName();
      }

      /// <summary>
      /// The Grenztyp setter throws here if a callback is assigned and a sibling already uses the
      /// stored value.
      /// </summary>
      public void Init(MGeoEbene ebene)
      {
         Schluessellaenge = ebene.GetStellenGesamt();
         SingName = ebene.GetSingName();
         PlurName = ebene.GetPlurName();
         GrenzName = ebene.GetGrenzName();
         KurzName = ebene.GetKurzName();
         Grenztyp = ebene.GetGrenztyp();
         InsertBlock = ebene.GetInsertBlock();
         IsEbeneFlaechig = ebene.IsEbeneFlaechig();
      }



      public override string ToString()
      {
         return m_toString;
      }
   }

   /// <summary>
   /// The static ToLayerProperties helpers run before the instance exists, so the callbacks and
   /// event handlers are attached afterwards in each constructor body.
   /// </summary>
   public class MelraniaLayerPropertiesCollection : ReadOnlyCollection<MelraniaLayerProperties>
   {
      static IList<MelraniaLayerProperties> ToLayerProperties(IEnumerable<IPhysicalLayerCreator> plcs)
      {
         List<MelraniaLayerProperties> res = new List<MelraniaLayerProperties>();

         foreach (IPhysicalLayerCreator plc in plcs)
         {
            if (MelraniaLayerProperties.Skip(plc.LogicalLayer)) continue;

            // The collection is not yet wired at this point, so the proposed border types are not
            // checked for duplicates among the entries.
            MelraniaLayerProperties llp = new MelraniaLayerProperties(plc.LogicalLayer);

            MelraniaBasedPhysicalLayerCreator lcl = plc as MelraniaBasedPhysicalLayerCreator;
            if (lcl != null)
            {
               llp.SetInfoContainedLayers(lcl.InfoContainedLayers);
               llp.ExportBordertextPoints = lcl.ExportBordertextPoints;
            }

            res.Add(llp);
         }

         return res;
      }

      public MelraniaLayerPropertiesCollection(IEnumerable<IPhysicalLayerCreator> init)
         : base(ToLayerProperties(init))
      {
         foreach (MelraniaLayerProperties llp in this)
         {
            llp.IsGrenztypBenutzt = IsGrenztypeBenutzt;
            llp.GetStructureDefinedMinMaxSchlüssellänge = GetMinMaxSchlüssellänge;
            llp.EbenentypChanged += OnEbenentypChanged;
         }
      }

      static IList<MelraniaLayerProperties> ToLayerProperties(IEnumerable<MGeoEbene> ebenen)
      {
         List<MelraniaLayerProperties> res = new List<MelraniaLayerProperties>();

         foreach (MGeoEbene ebene in ebenen)
         {
            MelraniaLayerProperties llp = new MelraniaLayerProperties(ebene);
            res.Add(llp);
         }

         return res;
      }
      public MelraniaLayerPropertiesCollection(IEnumerable<MGeoEbene> init)
         : base(ToLayerProperties(init))
      {
         foreach (MelraniaLayerProperties llp in this)
         {
            llp.IsGrenztypBenutzt = IsGrenztypeBenutzt;
            llp.GetStructureDefinedMinMaxSchlüssellänge = GetMinMaxSchlüssellänge;
            llp.EbenentypChanged += OnEbenentypChanged;
         }
      }

      /// <summary>
      /// Searches first by reference equality of the layer, then by an equal physical layer, and
      /// returns null if neither matches. Entries built from an MGeoEbene have a null Layer, so a
      /// null argument matches the first such entry.
      /// </summary>
      public MelraniaLayerProperties this[ILogicalLayer ll]
      {
         get
         {
            foreach (MelraniaLayerProperties llp in this)
               if (llp.Layer == ll)
                  return llp;

            foreach (MelraniaLayerProperties llp in this)
               if (llp.Layer != null && ll.PhysicalLayer != null && Object.Equals(llp.Layer.PhysicalLayer, ll.PhysicalLayer))
                  return llp;

            return null;
         }
      }

      public EbenentypEx GetZieltyp(IPhysicalLayerCreator lc)
      {
         MelraniaLayerProperties llp = this[lc.LogicalLayer];

         if (llp != null) return llp.Ebenentyp;
         // With no entry, it builds a temporary instance only to read its default type; that
         // instance is not added to the collection.
         return new MelraniaLayerProperties(lc.LogicalLayer).Ebenentyp;
      }


      private bool IsGrenztypeBenutzt(MelraniaLayerProperties sender, ushort gt)
      {
         // The sender is excluded so that its own current value never counts as a conflict.
         foreach (MelraniaLayerProperties llp in this)
            if (llp != sender && llp.Grenztyp == gt) return true;

         return false;
      }

      /// <summary>
      /// Only sibling area layers count: shorter keys raise the minimum to the longest shorter key
      /// plus 1, longer keys lower the maximum to the shortest longer key minus 1, and equal
      /// lengths are ignored. With siblings at 2 and 6 and the sender at 4, the result is (3, 5).
      /// </summary>
      private Tuple<int, int> GetMinMaxSchlüssellänge(MelraniaLayerProperties sender)
      {
         int n = sender.Schluessellaenge;
         int nMin = 0;
         int nMax = Int32.MaxValue;

         foreach (MelraniaLayerProperties llp in this)
         {
            if (llp != sender && llp.Ebenentyp == EbenentypEx.Gebietsebene)
            {
               if (llp.Schluessellaenge < n) nMin = Math.Max(nMin, llp.Schluessellaenge + 1);
               if (llp.Schluessellaenge > n) nMax = Math.Min(nMax, llp.Schluessellaenge - 1);
            }
         }

         return new Tuple<int, int>(nMin, nMax);
      }

      public event EventHandler SomeEbenentypChanged;
      /// <summary>
      /// Passes on the original sender, so subscribers can tell which entry changed.
      /// </summary>
      void OnEbenentypChanged(object sender, EventArgs e)
      {
         if (SomeEbenentypChanged != null)
            SomeEbenentypChanged(sender, e);
      }

   }
}
