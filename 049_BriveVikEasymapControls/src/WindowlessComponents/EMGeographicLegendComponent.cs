/*
 * Geographic legend component that adds two visibility group names, exclusive and uniform, and
 * uses its own header element type. Both names are persisted as XML attributes ahead of the base
 * content. Setters report real changes through RaisePropertyChanged, and ReadXml expects a fresh
 * instance with both names still unset.
 */
using System.ComponentModel;
using System.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Help;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends;
using BriveVik.Easymap.Controls.WindowlessComponents.GridHeaderElements;
using BriveVik.Easymap.Controls.WindowlessComponents.Interfaces;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors;

#nullable enable
namespace BriveVik.Easymap.Controls.WindowlessComponents;

[LTHelp("Grenzlegende")]
[Editor(typeof(EMGeographicLegendEditor), typeof(WinformsPropertyPageEditor))]
public class EMGeographicLegendComponent : GeographicLegendComponent, IVisibilityGroup
{
  public const string DefaultVisibilityGroup = null;
  private string? _GroupExclusive;
  private string? _GroupUniform;

  /// <summary>
  /// Appends " 1" to the default caption the base constructor set, so a base caption "Legend"
  /// becomes "Legend 1".
  /// </summary>
  public EMGeographicLegendComponent() => Caption = $"{Caption} 1";

  protected override TextElement CreateHeaderElement() => new EMGridHeaderTextElement();

  public string? GroupExclusive
  {
    get => _GroupExclusive;
    set
    {
      string? before = _GroupExclusive;
      _GroupExclusive = value;
      // Only a real change is raised: setting "A" over "A" raises nothing, while null to "A"
      // raises with before as null.
      if (_GroupExclusive != before) { RaisePropertyChanged(ChangeCategory.Mandatory, nameof (GroupExclusive), before, _GroupExclusive); }
    }
  }

  public string? GroupUniform
  {
    get => _GroupUniform;
    set
    {
      string? before = _GroupUniform;
      _GroupUniform = value;
      if (_GroupUniform != before) { RaisePropertyChanged(ChangeCategory.Mandatory, nameof (GroupUniform), before, _GroupUniform); }
    }
  }

  public override void ReadXml(XmlReader reader)
  {
    LTXmlReaderHelper reader1 = new LTXmlReaderHelper(reader);
    // The names are read from attributes before the base reads child elements, and the asserts
    // hold only when ReadXml runs on an object not yet loaded.
    TraceHelper.Assert((_GroupExclusive == null));
    _GroupExclusive = reader1.GetAttribute("GroupExclusive");
    TraceHelper.Assert((_GroupUniform == null));
    _GroupUniform = reader1.GetAttribute("GroupUniform");
    reader1.ReadElements(new XmlReaderDelegate(base.ReadXml));
  }

  public override void WriteXml(XmlWriter writer)
  {
    LTXmlWriterHelper writer1 = new LTXmlWriterHelper(writer);
    // Attributes go first because XmlWriter accepts attributes only before any element content is
    // written.
    writer1.WriteAttributeString("GroupExclusive", _GroupExclusive);
    writer1.WriteAttributeString("GroupUniform", _GroupUniform);
    writer1.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
  }
}
