/*
 * Northern arrow component that adds exclusive and uniform visibility group names and reports only
 * real changes to them. Both names are persisted as XML attributes, written ahead of the base
 * content and read back before it.
 */
using System.ComponentModel;
using System.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Help;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.Easymap.Controls.WindowlessComponents.Interfaces;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors;

#nullable enable
namespace BriveVik.Easymap.Controls.WindowlessComponents;

[LTHelp("Nordpfeil")]
[Editor(typeof(EMNorthernArrowEditor), typeof(WinformsPropertyPageEditor))]
public class EMNorthernArrow : NorthernArrow, IVisibilityGroup
{
  public const string? DefaultVisibilityGroup = null;
  private string? _GroupExclusive;
  private string? _GroupUniform;

  /// <summary>
  /// The caption is the base default plus " 1".
  /// </summary>
  public EMNorthernArrow() => Caption = $"{Caption} 1";

  public string? GroupExclusive
  {
    get => _GroupExclusive;
    set
    {
      string? before = _GroupExclusive;
      _GroupExclusive = value;
      // No event fires when the new name equals the old one; ordinal string comparison decides.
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
    _GroupExclusive = reader1.GetAttribute("GroupExclusive");
    _GroupUniform = reader1.GetAttribute("GroupUniform");
    // Base reading is handed to the helper only after the attributes are taken, since they live on
    // the start element.
    reader1.ReadElements(new XmlReaderDelegate(base.ReadXml));
  }

  public override void WriteXml(XmlWriter writer)
  {
    LTXmlWriterHelper writer1 = new LTXmlWriterHelper(writer);
    // XmlWriter requires attributes before element content, hence this order.
    writer1.WriteAttributeString("GroupExclusive", _GroupExclusive);
    writer1.WriteAttributeString("GroupUniform", _GroupUniform);
    writer1.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
  }
}
