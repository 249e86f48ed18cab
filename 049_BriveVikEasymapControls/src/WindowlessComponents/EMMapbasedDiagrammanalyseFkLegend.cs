using System.Xml;
using System.ComponentModel;

using BriveVik.Common.Xml;
using BriveVik.Common.Help;
using BriveVik.Common.ComponentModel;



using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased;

using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.Easymap.Controls.WindowlessComponents.Interfaces;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
  /// <summary>
  /// Colour legend for map-based diagram analysis with two visibility group ids added to the base
  /// legend. It stores both ids as XML attributes on its own element, ahead of the base content.
  /// </summary>
  [LTHelp("Farblegende")]
  [Editor(typeof(EMAnalysisLegendEditor), typeof(BriveVik.Common.Winforms.ComponentModel.WinformsPropertyPageEditor))]
  public class EMMapbasedDiagrammanalyseFkLegend : MapbasedDiagrammanalyseFkLegend, IVisibilityGroup
  {
    /// <summary>
    /// Null means no group is set. ReadXml passes this value as the fallback for both group
    /// attributes.
    /// </summary>
    public const string DefaultVisibilityGroup = null;

    #region IVisibilityGroup
    /// <summary>
    /// ReadXml writes these backing fields directly, so loading a file raises no change
    /// notifications.
    /// </summary>
    string _GroupExclusive;
    string _GroupUniform;
    #endregion

    /// <summary>
    /// Erzeugt die zur Editierung des Components passenden Hinweise in der HelpLine der PropertyGrid.
    /// </summary>
    protected override string GetObjectEditHints()
    {
      // Passing the instance lets the hint text follow the concrete legend type, not the shared
      // base.
      return AnalysisLegendPropertyPageHelper.TypeUseDescription(this);
    }

    /// <summary>
    /// Wird beim Aufruf von Init im base genutzt, um den Text für die Beschriftung zu generieren.
    /// </summary>
    /// <returns>Den Legendenkopf.</returns>
    protected override TextElement CreateHeaderElement()
    {
      // The header comes from the shared helper, so every legend in this file builds the same kind
      // of header element.
      return AnalysisLegendPropertyPageHelper.CreateEMHeaderElement();
    }



    #region IVisibilityGroup

    /// <summary>
    /// Exklusiver Darstellungsmodus. Wenn eine Id gesetzt ist und die VisibleGroupId an der Layout
    /// ist gleich, wird dieser Layer dargestellt. Andernfalls nicht.
    /// Default NULLL.
    /// </summary>
    public string GroupExclusive
    {
      get { return _GroupExclusive; }
      set
      {
        // The old value is kept so the change event can report both the previous and the new id.
        var temp = _GroupExclusive;
        _GroupExclusive = value;
        // String == compares by value. Assigning an equal string raises nothing, but null and an
        // empty string count as different values and do raise an event.
        if (_GroupExclusive != temp)
          RaisePropertyChanged(ChangeCategory.Geometry, nameof(GroupExclusive), temp, _GroupExclusive);
      }
    }

    /// <summary>
    /// Uniformer Darstellungsmodus. Der Layer wird nur dargestellt, wenn der Id nicht in der Liste der zu
    /// versteckenden Id's enthalten ist.
    /// Ausnahme: Wenn die VisibleGoup null oder leerr ist, wird der Layer immer dargestellt.
    ///           Dieses Verhalten ist abweichend von der Map.
    /// Besser nichts setzten, wenn das Verhalten der Map nicht erwünscht ist.
    /// </summary>
    public string GroupUniform
    {
      // Same pattern as GroupExclusive. The old value is captured before the field is overwritten.
      get { return _GroupUniform; }
      set
      {
        var temp = _GroupUniform;
        _GroupUniform = value;
        // The change is reported in the Geometry category, the same as GroupExclusive, so
        // listeners handle both ids alike.
        if (_GroupUniform != temp)
          RaisePropertyChanged(ChangeCategory.Geometry, nameof(GroupUniform), temp, _GroupUniform);
      }
    }
    #endregion


    #region  XML IO
    public override void ReadXml(XmlReader reader)
    {
      LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
      // The fields are assigned directly, not through the properties, so reading raises no
      // Geometry change events for these ids.
      _GroupExclusive = helper.GetAttribute(nameof(GroupExclusive), DefaultVisibilityGroup);
      _GroupUniform = helper.GetAttribute(nameof(GroupUniform), DefaultVisibilityGroup);

      // The group attributes are taken while the reader is still on this element. Only afterwards
      // does the base class read the child elements, because attributes of this element are out of
      // reach once the reader has moved into its content.
      helper.ReadElements(base.ReadXml);
    }

    public override void WriteXml(XmlWriter writer)
    {
      // A new helper wraps the writer given by the caller, so this method writes into the stream
      // the caller already has open.
      LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

      // XmlWriter needs attributes before any child content. Both group ids therefore go out
      // before the base class writes its part. The null default here is the same value as
      // DefaultVisibilityGroup used when reading.
      helper.WriteAttributeString(nameof(GroupExclusive), _GroupExclusive, null);
      helper.WriteAttributeString(nameof(GroupUniform), _GroupUniform, null);
      // The base content must come last. Moving it above the attribute calls would put attributes
      // after element content.
      helper.WriteBaseClass(base.WriteXml);
    }
    #endregion
  }

  /// <summary>
  /// Size legend for map-based diagram analysis with the same two visibility group ids and the
  /// shared header and edit hints.
  /// </summary>
  [LTHelp("Groessenlegende")]
  [Editor(typeof(EMAnalysisLegendEditor), typeof(BriveVik.Common.Winforms.ComponentModel.WinformsPropertyPageEditor))]
  public class EMMapbasedDiagrammanalyseSizeLegend : MapbasedDiagrammanalyseSizeLegend, IVisibilityGroup
  {
    /// <summary>
    /// Null means no group is set for this legend.
    /// </summary>
    public const string DefaultVisibilityGroup = null;

    #region IVisibilityGroup
    string _GroupExclusive;
    string _GroupUniform;
    #endregion

    /// <summary>
    /// Erzeugt die zur Editierung des Components passenden Hinweise in der HelpLine der PropertyGrid.
    /// </summary>
    protected override string GetObjectEditHints()
    {
      // The hint text is built from this instance, so it can differ per legend type.
      return AnalysisLegendPropertyPageHelper.TypeUseDescription(this);
    }

    /// <summary>
    /// Wird beim Aufruf von Init im base genutzt, um den Text für die Beschriftung zu generieren.
    /// </summary>
    /// <returns>Den Legendenkopf.</returns>
    protected override TextElement CreateHeaderElement()
    {
      // The header element is created by the shared helper, like in the other legends here.
      return AnalysisLegendPropertyPageHelper.CreateEMHeaderElement();
    }



    #region IVisibilityGroup

    /// <summary>
    /// Exklusiver Darstellungsmodus. Wenn eine Id gesetzt ist und die VisibleGroupId an der Layout
    /// ist gleich, wird dieser Layer dargestellt. Andernfalls nicht.
    /// Default NULLL.
    /// </summary>
    public string GroupExclusive
    {
      get { return _GroupExclusive; }
      set
      {
        var temp = _GroupExclusive;
        _GroupExclusive = value;
        // Raises only on a real change. Setting the same id twice leaves listeners undisturbed.
        if (_GroupExclusive != temp)
          RaisePropertyChanged(ChangeCategory.Geometry, nameof(GroupExclusive), temp, _GroupExclusive);
      }
    }

    /// <summary>
    /// Uniformer Darstellungsmodus. Der Layer wird nur dargestellt, wenn der Id nicht in der Liste der zu
    /// versteckenden Id's enthalten ist.
    /// Ausnahme: Wenn die VisibleGoup null oder leerr ist, wird der Layer immer dargestellt.
    ///           Dieses Verhalten ist abweichend von der Map.
    /// Besser nichts setzten, wenn das Verhalten der Map nicht erwünscht ist.
    /// </summary>
    public string GroupUniform
    {
      get { return _GroupUniform; }
      set
      {
        var temp = _GroupUniform;
        _GroupUniform = value;
        // Null and an empty string count as different values here and raise a Geometry change.
        if (_GroupUniform != temp)
          RaisePropertyChanged(ChangeCategory.Geometry, nameof(GroupUniform), temp, _GroupUniform);
      }
    }
    #endregion
  }

  /// <summary>
  /// Colour legend for simple area colouring with visibility group ids. It shares the "Farblegende"
  /// help key with the other colour legends.
  /// </summary>
  [LTHelp("Farblegende")]
  [Editor(typeof(EMAnalysisLegendEditor), typeof(BriveVik.Common.Winforms.ComponentModel.WinformsPropertyPageEditor))]
  public class EMEinfacheFlaechenfarbungFkLegend :
              EinfacheFlaechenfarbungFkLegend, IVisibilityGroup
  {
    /// <summary>
    /// Null means no group is set.
    /// </summary>
    public const string DefaultVisibilityGroup = null;

    #region IVisibilityGroup
    string _GroupExclusive;
    string _GroupUniform;
    #endregion

    /// <summary>
    /// Erzeugt die zur Editierung des Components passenden Hinweise in der HelpLine der PropertyGrid.
    /// </summary>
    protected override string GetObjectEditHints()
    {
      return AnalysisLegendPropertyPageHelper.TypeUseDescription(this);
    }

    /// <summary>
    /// Wird beim Aufruf von Init im base genutzt, um den Text für die Beschriftung zu generieren.
    /// </summary>
    /// <returns>Den Legendenkopf.</returns>
    protected override TextElement CreateHeaderElement()
    {
      return AnalysisLegendPropertyPageHelper.CreateEMHeaderElement();
    }



    #region IVisibilityGroup

    /// <summary>
    /// Exklusiver Darstellungsmodus. Wenn eine Id gesetzt ist und die VisibleGroupId an der Layout
    /// ist gleich, wird dieser Layer dargestellt. Andernfalls nicht.
    /// Default NULLL.
    /// </summary>
    public string GroupExclusive
    {
      get { return _GroupExclusive; }
      set
      {
        var temp = _GroupExclusive;
        _GroupExclusive = value;
        // The comparison runs after the assignment against the saved old value, so the event
        // carries both values.
        if (_GroupExclusive != temp)
          RaisePropertyChanged(ChangeCategory.Geometry, nameof(GroupExclusive), temp, _GroupExclusive);
      }
    }

    /// <summary>
    /// Uniformer Darstellungsmodus. Der Layer wird nur dargestellt, wenn der Id nicht in der Liste der zu
    /// versteckenden Id's enthalten ist.
    /// Ausnahme: Wenn die VisibleGoup null oder leerr ist, wird der Layer immer dargestellt.
    ///           Dieses Verhalten ist abweichend von der Map.
    /// Besser nichts setzten, wenn das Verhalten der Map nicht erwünscht ist.
    /// </summary>
    public string GroupUniform
    {
      get { return _GroupUniform; }
      set
      {
        var temp = _GroupUniform;
        _GroupUniform = value;
        // A value that differs from the stored id is reported as a Geometry change.
        if (_GroupUniform != temp)
          RaisePropertyChanged(ChangeCategory.Geometry, nameof(GroupUniform), temp, _GroupUniform);
      }
    }
    #endregion
  }

  /// <summary>
  /// Colour legend for multi area colouring with visibility group ids, shared header and edit
  /// hints.
  /// </summary>
  [LTHelp("Farblegende")]
  [Editor(typeof(EMAnalysisLegendEditor), typeof(BriveVik.Common.Winforms.ComponentModel.WinformsPropertyPageEditor))]
  public class EMMultiFlaechenfarbungFkLegend :
              MultiFlaechenfarbungFkLegend, IVisibilityGroup
  {
    /// <summary>
    /// Null means no group is set.
    /// </summary>
    public const string DefaultVisibilityGroup = null;

    #region IVisibilityGroup
    string _GroupExclusive;
    string _GroupUniform;
    #endregion

    /// <summary>
    /// Erzeugt die zur Editierung des Components passenden Hinweise in der HelpLine der PropertyGrid.
    /// </summary>
    protected override string GetObjectEditHints()
    {
      return AnalysisLegendPropertyPageHelper.TypeUseDescription(this);
    }

    /// <summary>
    /// Wird beim Aufruf von Init im base genutzt, um den Text für die Beschriftung zu generieren.
    /// </summary>
    /// <returns>Den Legendenkopf.</returns>
    protected override TextElement CreateHeaderElement()
    {
      return AnalysisLegendPropertyPageHelper.CreateEMHeaderElement();
    }



    #region IVisibilityGroup

    /// <summary>
    /// Exklusiver Darstellungsmodus. Wenn eine Id gesetzt ist und die VisibleGroupId an der Layout
    /// ist gleich, wird dieser Layer dargestellt. Andernfalls nicht.
    /// Default NULLL.
    /// </summary>
    public string GroupExclusive
    {
      get { return _GroupExclusive; }
      set
      {
        var temp = _GroupExclusive;
        _GroupExclusive = value;
        // Only a changed id raises the Geometry event, and it reports both the old and the new
        // value.
        if (_GroupExclusive != temp)
          RaisePropertyChanged(ChangeCategory.Geometry, nameof(GroupExclusive), temp, _GroupExclusive);
      }
    }

    /// <summary>
    /// Uniformer Darstellungsmodus. Der Layer wird nur dargestellt, wenn der Id nicht in der Liste der zu
    /// versteckenden Id's enthalten ist.
    /// Ausnahme: Wenn die VisibleGoup null oder leerr ist, wird der Layer immer dargestellt.
    ///           Dieses Verhalten ist abweichend von der Map.
    /// Besser nichts setzten, wenn das Verhalten der Map nicht erwünscht ist.
    /// </summary>
    public string GroupUniform
    {
      get { return _GroupUniform; }
      set
      {
        var temp = _GroupUniform;
        _GroupUniform = value;
        // Unchanged ids raise nothing, even when the new string is a different instance with equal
        // text.
        if (_GroupUniform != temp)
          RaisePropertyChanged(ChangeCategory.Geometry, nameof(GroupUniform), temp, _GroupUniform);
      }
    }
    #endregion
  }

  /// <summary>
  /// Size legend for multi area colouring with visibility group ids, shared header and edit hints.
  /// </summary>
  [LTHelp("Groessenlegende")]
  [Editor(typeof(EMAnalysisLegendEditor), typeof(BriveVik.Common.Winforms.ComponentModel.WinformsPropertyPageEditor))]
  public class EMMultiFlaechenfarbungSizeLegend :
              MultiFlaechenfarbungSizeLegend, IVisibilityGroup
  {
    /// <summary>
    /// Null means no group is set.
    /// </summary>
    public const string DefaultVisibilityGroup = null;

    #region IVisibilityGroup
    string _GroupExclusive;
    string _GroupUniform;
    #endregion

    /// <summary>
    /// Erzeugt die zur Editierung des Components passenden Hinweise in der HelpLine der PropertyGrid.
    /// </summary>
    protected override string GetObjectEditHints()
    {
      return AnalysisLegendPropertyPageHelper.TypeUseDescription(this);
    }

    /// <summary>
    /// Wird beim Aufruf von Init im base genutzt, um den Text für die Beschriftung zu generieren.
    /// </summary>
    /// <returns>Den Legendenkopf.</returns>
    protected override TextElement CreateHeaderElement()
    {
      return AnalysisLegendPropertyPageHelper.CreateEMHeaderElement();
    }



    #region IVisibilityGroup

    /// <summary>
    /// Exklusiver Darstellungsmodus. Wenn eine Id gesetzt ist und die VisibleGroupId an der Layout
    /// ist gleich, wird dieser Layer dargestellt. Andernfalls nicht.
    /// Default NULLL.
    /// </summary>
    public string GroupExclusive
    {
      get { return _GroupExclusive; }
      set
      {
        var temp = _GroupExclusive;
        _GroupExclusive = value;
        // Raises a Geometry change with the old and new ids only when the value differs.
        if (_GroupExclusive != temp)
          RaisePropertyChanged(ChangeCategory.Geometry, nameof(GroupExclusive), temp, _GroupExclusive);
      }
    }

    /// <summary>
    /// Uniformer Darstellungsmodus. Der Layer wird nur dargestellt, wenn der Id nicht in der Liste der zu
    /// versteckenden Id's enthalten ist.
    /// Ausnahme: Wenn die VisibleGoup null oder leerr ist, wird der Layer immer dargestellt.
    ///           Dieses Verhalten ist abweichend von der Map.
    /// Besser nichts setzten, wenn das Verhalten der Map nicht erwünscht ist.
    /// </summary>
    public string GroupUniform
    {
      get { return _GroupUniform; }
      set
      {
        var temp = _GroupUniform;
        _GroupUniform = value;
        // Equal strings compare as unchanged, so re-applying the same group id is silent.
        if (_GroupUniform != temp)
          RaisePropertyChanged(ChangeCategory.Geometry, nameof(GroupUniform), temp, _GroupUniform);
      }
    }
    #endregion
  }

  /// <summary>
  /// Colour legend for map-based symbol analysis with visibility group ids, shared header and edit
  /// hints.
  /// </summary>
  [LTHelp("Farblegende")]
  [Editor(typeof(EMAnalysisLegendEditor), typeof(BriveVik.Common.Winforms.ComponentModel.WinformsPropertyPageEditor))]
  public class EMMapbasedSymbolanalyseFkLegend :
              MapbasedSymbolanalyseFkLegend, IVisibilityGroup
  {
    /// <summary>
    /// Null means no group is set.
    /// </summary>
    public const string DefaultVisibilityGroup = null;

    #region IVisibilityGroup
    string _GroupExclusive;
    string _GroupUniform;
    #endregion

    /// <summary>
    /// Erzeugt die zur Editierung des Components passenden Hinweise in der HelpLine der PropertyGrid.
    /// </summary>
    protected override string GetObjectEditHints()
    {
      return AnalysisLegendPropertyPageHelper.TypeUseDescription(this);
    }

    /// <summary>
    /// Wird beim Aufruf von Init im base genutzt, um den Text für die Beschriftung zu generieren.
    /// </summary>
    /// <returns>Den Legendenkopf.</returns>
    protected override TextElement CreateHeaderElement()
    {
      return AnalysisLegendPropertyPageHelper.CreateEMHeaderElement();
    }



    #region IVisibilityGroup

    /// <summary>
    /// Exklusiver Darstellungsmodus. Wenn eine Id gesetzt ist und die VisibleGroupId an der Layout
    /// ist gleich, wird dieser Layer dargestellt. Andernfalls nicht.
    /// Default NULLL.
    /// </summary>
    public string GroupExclusive
    {
      get { return _GroupExclusive; }
      set
      {
        var temp = _GroupExclusive;
        _GroupExclusive = value;
        // Only a changed id raises the Geometry event.
        if (_GroupExclusive != temp)
          RaisePropertyChanged(ChangeCategory.Geometry, nameof(GroupExclusive), temp, _GroupExclusive);
      }
    }

    /// <summary>
    /// Uniformer Darstellungsmodus. Der Layer wird nur dargestellt, wenn der Id nicht in der Liste der zu
    /// versteckenden Id's enthalten ist.
    /// Ausnahme: Wenn die VisibleGoup null oder leerr ist, wird der Layer immer dargestellt.
    ///           Dieses Verhalten ist abweichend von der Map.
    /// Besser nichts setzten, wenn das Verhalten der Map nicht erwünscht ist.
    /// </summary>
    public string GroupUniform
    {
      get { return _GroupUniform; }
      set
      {
        var temp = _GroupUniform;
        _GroupUniform = value;
        // Null and an empty string differ here, so switching between them raises a change.
        if (_GroupUniform != temp)
          RaisePropertyChanged(ChangeCategory.Geometry, nameof(GroupUniform), temp, _GroupUniform);
      }
    }
    #endregion
  }

  /// <summary>
  /// Shape legend for map-based symbol analysis with visibility group ids. It shares the
  /// "Formlegende" help key with the line style legend.
  /// </summary>
  [LTHelp("Formlegende")]
  [Editor(typeof(EMAnalysisLegendEditor), typeof(BriveVik.Common.Winforms.ComponentModel.WinformsPropertyPageEditor))]
  public class EMMapbasedSymbolanalyseFormLegend :
              MapbasedSymbolanalyseFormLegend, IVisibilityGroup
  {
    /// <summary>
    /// Null means no group is set.
    /// </summary>
    public const string DefaultVisibilityGroup = null;

    #region IVisibilityGroup
    string _GroupExclusive;
    string _GroupUniform;
    #endregion

    /// <summary>
    /// Erzeugt die zur Editierung des Components passenden Hinweise in der HelpLine der PropertyGrid.
    /// </summary>
    protected override string GetObjectEditHints()
    {
      return AnalysisLegendPropertyPageHelper.TypeUseDescription(this);
    }

    /// <summary>
    /// Wird beim Aufruf von Init im base genutzt, um den Text für die Beschriftung zu generieren.
    /// </summary>
    /// <returns>Den Legendenkopf.</returns>
    protected override TextElement CreateHeaderElement()
    {
      return AnalysisLegendPropertyPageHelper.CreateEMHeaderElement();
    }



    #region IVisibilityGroup

    /// <summary>
    /// Exklusiver Darstellungsmodus. Wenn eine Id gesetzt ist und die VisibleGroupId an der Layout
    /// ist gleich, wird dieser Layer dargestellt. Andernfalls nicht.
    /// Default NULLL.
    /// </summary>
    public string GroupExclusive
    {
      get { return _GroupExclusive; }
      set
      {
        var temp = _GroupExclusive;
        _GroupExclusive = value;
        // Only a changed id raises the Geometry event, with old and new values.
        if (_GroupExclusive != temp)
          RaisePropertyChanged(ChangeCategory.Geometry, nameof(GroupExclusive), temp, _GroupExclusive);
      }
    }

    /// <summary>
    /// Uniformer Darstellungsmodus. Der Layer wird nur dargestellt, wenn der Id nicht in der Liste der zu
    /// versteckenden Id's enthalten ist.
    /// Ausnahme: Wenn die VisibleGoup null oder leerr ist, wird der Layer immer dargestellt.
    ///           Dieses Verhalten ist abweichend von der Map.
    /// Besser nichts setzten, wenn das Verhalten der Map nicht erwünscht ist.
    /// </summary>
    public string GroupUniform
    {
      get { return _GroupUniform; }
      set
      {
        var temp = _GroupUniform;
        _GroupUniform = value;
        // Equal strings compare as unchanged and raise nothing.
        if (_GroupUniform != temp)
          RaisePropertyChanged(ChangeCategory.Geometry, nameof(GroupUniform), temp, _GroupUniform);
      }
    }
    #endregion
  }

  /// <summary>
  /// Size legend for map-based symbol analysis with visibility group ids. It reads the ids from XML
  /// attributes before the base content.
  /// </summary>
  [LTHelp("Groessenlegende")]
  [Editor(typeof(EMAnalysisLegendEditor), typeof(BriveVik.Common.Winforms.ComponentModel.WinformsPropertyPageEditor))]
  public class EMMapBasedSymbolanalyseSizeLegend :
              MapBasedSymbolanalyseSizeLegend, IVisibilityGroup
  {
    /// <summary>
    /// Null means no group is set. ReadXml passes it as the fallback for both group attributes.
    /// </summary>
    public const string DefaultVisibilityGroup = null;

    #region IVisibilityGroup
    string _GroupExclusive;
    string _GroupUniform;
    #endregion

    /// <summary>
    /// Erzeugt die zur Editierung des Components passenden Hinweise in der HelpLine der PropertyGrid.
    /// </summary>
    protected override string GetObjectEditHints()
    {
      return AnalysisLegendPropertyPageHelper.TypeUseDescription(this);
    }

    /// <summary>
    /// Wird beim Aufruf von Init im base genutzt, um den Text für die Beschriftung zu generieren.
    /// </summary>
    /// <returns>Den Legendenkopf.</returns>
    protected override TextElement CreateHeaderElement()
    {
      return AnalysisLegendPropertyPageHelper.CreateEMHeaderElement();
    }



    #region IVisibilityGroup

    /// <summary>
    /// Exklusiver Darstellungsmodus. Wenn eine Id gesetzt ist und die VisibleGroupId an der Layout
    /// ist gleich, wird dieser Layer dargestellt. Andernfalls nicht.
    /// Default NULLL.
    /// </summary>
    public string GroupExclusive
    {
      get { return _GroupExclusive; }
      set
      {
        var temp = _GroupExclusive;
        _GroupExclusive = value;
        // Only a changed id raises the Geometry event.
        if (_GroupExclusive != temp)
          RaisePropertyChanged(ChangeCategory.Geometry, nameof(GroupExclusive), temp, _GroupExclusive);
      }
    }

    /// <summary>
    /// Uniformer Darstellungsmodus. Der Layer wird nur dargestellt, wenn der Id nicht in der Liste der zu
    /// versteckenden Id's enthalten ist.
    /// Ausnahme: Wenn die VisibleGoup null oder leerr ist, wird der Layer immer dargestellt.
    ///           Dieses Verhalten ist abweichend von der Map.
    /// Besser nichts setzten, wenn das Verhalten der Map nicht erwünscht ist.
    /// </summary>
    public string GroupUniform
    {
      get { return _GroupUniform; }
      set
      {
        var temp = _GroupUniform;
        _GroupUniform = value;
        // Null and an empty string differ here, so switching between them raises a change.
        if (_GroupUniform != temp)
          RaisePropertyChanged(ChangeCategory.Geometry, nameof(GroupUniform), temp, _GroupUniform);
      }
    }
    #endregion

    #region  XML IO
    public override void ReadXml(XmlReader reader)
    {
      LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
      // The fields are assigned directly, so loading raises no Geometry change events for the
      // group ids.
      _GroupExclusive = helper.GetAttribute(nameof(GroupExclusive), DefaultVisibilityGroup);
      _GroupUniform = helper.GetAttribute(nameof(GroupUniform), DefaultVisibilityGroup);

      // The base content is read only after the attributes, while the reader is no longer on this
      // element's start tag.
      helper.ReadElements(base.ReadXml);
    }

    public override void WriteXml(XmlWriter writer)
    {
      LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

      // Attributes must be written before the base class writes its child content.
      helper.WriteAttributeString(nameof(GroupExclusive), _GroupExclusive, null);
      helper.WriteAttributeString(nameof(GroupUniform), _GroupUniform, null);
      helper.WriteBaseClass(base.WriteXml);
    }
    #endregion
  }


  /// <summary>
  /// Combined legend for map-based symbol analysis with visibility group ids, shared header and
  /// edit hints.
  /// </summary>
  [LTHelp("Kombilegende")]
  [Editor(typeof(EMAnalysisLegendEditor), typeof(BriveVik.Common.Winforms.ComponentModel.WinformsPropertyPageEditor))]
  public class EMMapbasedSymbolanalyseCombiLegend : MapbasedSymbolanalyseCombiLegend, IVisibilityGroup
  {
    /// <summary>
    /// Null means no group is set.
    /// </summary>
    public const string DefaultVisibilityGroup = null;

    #region IVisibilityGroup
    string _GroupExclusive;
    string _GroupUniform;
    #endregion

    /// <summary>
    /// Erzeugt die zur Editierung des Components passenden Hinweise in der HelpLine der PropertyGrid.
    /// </summary>
    protected override string GetObjectEditHints()
    {
      return AnalysisLegendPropertyPageHelper.TypeUseDescription(this);
    }

    /// <summary>
    /// Wird beim Aufruf von Init im base genutzt, um den Text für die Beschriftung zu generieren.
    /// </summary>
    /// <returns>Den Legendenkopf.</returns>
    protected override TextElement CreateHeaderElement()
    {
      return AnalysisLegendPropertyPageHelper.CreateEMHeaderElement();
    }



    #region IVisibilityGroup

    /// <summary>
    /// Exklusiver Darstellungsmodus. Wenn eine Id gesetzt ist und die VisibleGroupId an der Layout
    /// ist gleich, wird dieser Layer dargestellt. Andernfalls nicht.
    /// Default NULLL.
    /// </summary>
    public string GroupExclusive
    {
      get { return _GroupExclusive; }
      set
      {
        var temp = _GroupExclusive;
        _GroupExclusive = value;
        // Only a changed id raises the Geometry event, with old and new values.
        if (_GroupExclusive != temp)
          RaisePropertyChanged(ChangeCategory.Geometry, nameof(GroupExclusive), temp, _GroupExclusive);
      }
    }

    /// <summary>
    /// Uniformer Darstellungsmodus. Der Layer wird nur dargestellt, wenn der Id nicht in der Liste der zu
    /// versteckenden Id's enthalten ist.
    /// Ausnahme: Wenn die VisibleGoup null oder leerr ist, wird der Layer immer dargestellt.
    ///           Dieses Verhalten ist abweichend von der Map.
    /// Besser nichts setzten, wenn das Verhalten der Map nicht erwünscht ist.
    /// </summary>
    public string GroupUniform
    {
      get { return _GroupUniform; }
      set
      {
        var temp = _GroupUniform;
        _GroupUniform = value;
        // Equal strings compare as unchanged, so re-applying the same id is silent.
        if (_GroupUniform != temp)
          RaisePropertyChanged(ChangeCategory.Geometry, nameof(GroupUniform), temp, _GroupUniform);
      }
    }
    #endregion
  }

  /// <summary>
  /// Colour legend for simple line colouring with visibility group ids, shared header and edit
  /// hints.
  /// </summary>
  [LTHelp("Farblegende")]
  [Editor(typeof(EMAnalysisLegendEditor), typeof(BriveVik.Common.Winforms.ComponentModel.WinformsPropertyPageEditor))]
  public class EMEinfacheLinienfaerbungFkLegend :
              EinfacheLinienfaerbungFkLegend, IVisibilityGroup
  {
    /// <summary>
    /// Null means no group is set.
    /// </summary>
    public const string DefaultVisibilityGroup = null;

    #region IVisibilityGroup
    string _GroupExclusive;
    string _GroupUniform;
    #endregion

    /// <summary>
    /// Erzeugt die zur Editierung des Components passenden Hinweise in der HelpLine der PropertyGrid.
    /// </summary>
    protected override string GetObjectEditHints()
    {
      return AnalysisLegendPropertyPageHelper.TypeUseDescription(this);
    }

    /// <summary>
    /// Wird beim Aufruf von Init im base genutzt, um den Text für die Beschriftung zu generieren.
    /// </summary>
    /// <returns>Den Legendenkopf.</returns>
    protected override TextElement CreateHeaderElement()
    {
      return AnalysisLegendPropertyPageHelper.CreateEMHeaderElement();
    }



    #region IVisibilityGroup

    /// <summary>
    /// Exklusiver Darstellungsmodus. Wenn eine Id gesetzt ist und die VisibleGroupId an der Layout
    /// ist gleich, wird dieser Layer dargestellt. Andernfalls nicht.
    /// Default NULLL.
    /// </summary>
    public string GroupExclusive
    {
      get { return _GroupExclusive; }
      set
      {
        var temp = _GroupExclusive;
        _GroupExclusive = value;
        // Only a changed id raises the Geometry event.
        if (_GroupExclusive != temp)
          RaisePropertyChanged(ChangeCategory.Geometry, nameof(GroupExclusive), temp, _GroupExclusive);
      }
    }

    /// <summary>
    /// Uniformer Darstellungsmodus. Der Layer wird nur dargestellt, wenn der Id nicht in der Liste der zu
    /// versteckenden Id's enthalten ist.
    /// Ausnahme: Wenn die VisibleGoup null oder leerr ist, wird der Layer immer dargestellt.
    ///           Dieses Verhalten ist abweichend von der Map.
    /// Besser nichts setzten, wenn das Verhalten der Map nicht erwünscht ist.
    /// </summary>
    public string GroupUniform
    {
      get { return _GroupUniform; }
      set
      {
        var temp = _GroupUniform;
        _GroupUniform = value;
        // Null and an empty string differ here, so switching between them raises a change.
        if (_GroupUniform != temp)
          RaisePropertyChanged(ChangeCategory.Geometry, nameof(GroupUniform), temp, _GroupUniform);
      }
    }
    #endregion
  }

  /// <summary>
  /// Style legend for simple line colouring with visibility group ids, listed under the
  /// "Formlegende" help key.
  /// </summary>
  [LTHelp("Formlegende")]
  [Editor(typeof(EMAnalysisLegendEditor), typeof(BriveVik.Common.Winforms.ComponentModel.WinformsPropertyPageEditor))]
  public class EMEinfacheLinienfaerbungStyleLegend :
              EinfacheLinienfaerbungStyleLegend, IVisibilityGroup
  {
    /// <summary>
    /// Null means no group is set.
    /// </summary>
    public const string DefaultVisibilityGroup = null;

    #region IVisibilityGroup
    string _GroupExclusive;
    string _GroupUniform;
    #endregion

    /// <summary>
    /// Erzeugt die zur Editierung des Components passenden Hinweise in der HelpLine der PropertyGrid.
    /// </summary>
    protected override string GetObjectEditHints()
    {
      return AnalysisLegendPropertyPageHelper.TypeUseDescription(this);
    }

    /// <summary>
    /// Wird beim Aufruf von Init im base genutzt, um den Text für die Beschriftung zu generieren.
    /// </summary>
    /// <returns>Den Legendenkopf.</returns>
    protected override TextElement CreateHeaderElement()
    {
      return AnalysisLegendPropertyPageHelper.CreateEMHeaderElement();
    }



    #region IVisibilityGroup

    /// <summary>
    /// Exklusiver Darstellungsmodus. Wenn eine Id gesetzt ist und die VisibleGroupId an der Layout
    /// ist gleich, wird dieser Layer dargestellt. Andernfalls nicht.
    /// Default NULLL.
    /// </summary>
    public string GroupExclusive
    {
      get { return _GroupExclusive; }
      set
      {
        var temp = _GroupExclusive;
        _GroupExclusive = value;
        // Only a changed id raises the Geometry event, with old and new values.
        if (_GroupExclusive != temp)
          RaisePropertyChanged(ChangeCategory.Geometry, nameof(GroupExclusive), temp, _GroupExclusive);
      }
    }

    /// <summary>
    /// Uniformer Darstellungsmodus. Der Layer wird nur dargestellt, wenn der Id nicht in der Liste der zu
    /// versteckenden Id's enthalten ist.
    /// Ausnahme: Wenn die VisibleGoup null oder leerr ist, wird der Layer immer dargestellt.
    ///           Dieses Verhalten ist abweichend von der Map.
    /// Besser nichts setzten, wenn das Verhalten der Map nicht erwünscht ist.
    /// </summary>
    public string GroupUniform
    {
      get { return _GroupUniform; }
      set
      {
        var temp = _GroupUniform;
        _GroupUniform = value;
        // Equal strings compare as unchanged and raise nothing.
        if (_GroupUniform != temp)
          RaisePropertyChanged(ChangeCategory.Geometry, nameof(GroupUniform), temp, _GroupUniform);
      }
    }
    #endregion
  }
}
