using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// HierarchicalElements can be used as the Value of a KeyValuePair usually 
    /// retrieved from ILogicalLayer.GetRowMappingList. If there is such a Pair, their Name should zu used
    /// instead of the Value, otherwise you'll sometimes get tiny strings.
    /// </summary>
    public class HierarchicalNode
    {
      public object Key;
      public string Name;
      public bool DisplayKey;

      /// <summary>
      /// DisplayKey is true by default.
      /// </summary>
      public HierarchicalNode(object Key, string Name) : this(Key, Name, true)
      {
      }

      public HierarchicalNodeCollection Childs = new HierarchicalNodeCollection();

      public HierarchicalNode(Object Key, string Name, bool displayKey)
      {
        this.Key = Key;
        this.Name = Name;
        this.DisplayKey = displayKey;
      }
  }

  /// <summary>Stores HierarchicalNode objects.</summary> 
  public class HierarchicalNodeCollection : System.Collections.Generic.List<HierarchicalNode>
  {
  } // End of HierarchicalNodeCollection



  /// <summary>Stores HierarchicalNode objects.</summary> 
  public class HierarchicalRootNodeCollection : System.Collections.Generic.List<HierarchicalNode>
  {
    public HierarchicalRootNodeCollection() : base()
    {
    }

    /// <summary>
    /// A null node gives an empty collection instead of one holding a null entry.
    /// </summary>
    public HierarchicalRootNodeCollection(HierarchicalNode hn) : base()
    {
      if (hn != null)
        this.Add(hn);
    }

    /// <summary>
    /// One shared instance. Callers that add to it change it for everyone.
    /// </summary>
    public static HierarchicalRootNodeCollection Empty { get; } = new HierarchicalRootNodeCollection();
  }
}
