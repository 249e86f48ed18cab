/*
 * Extension methods that let a style editor work on a MelraniaLogicalLayer by turning its text,
 * symbol, border and area-fill definitions into IStyle objects through StyleFactory, and writing
 * edited styles back. StyleTypes is read as a set of bit flags, so one call can cover several
 * kinds of definition. GetStyles and SetStyles form a round trip. GetStyles leaves out text and
 * symbol definitions that fail IsUserVisible, and SetStyles adds those back after the edited list,
 * so they survive an edit they never appeared in.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BriveVik.BrinoVik;
using BriveVik.Maps.Layout.Styles;

using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.Maps.Providers.MELRANIA.PropertyPages;
using BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles;
using BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles.Commands;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Maps.Providers.MELRANIA
{
  public static class LogicalLayerEditExtensions
  {
    /// <summary>
    /// Text and symbol definitions with ID 0 are hidden from the editor. Border definitions count
    /// as visible whatever their ID.
    /// </summary>
    static bool IsUserVisible(IDarstellung d)
    {
      return (d.ID > 0) || (d is MGrenzdarstellung);
    }

    /// <summary>
    /// A lazy iterator that yields in a fixed group order: text, symbol, border, then area fill.
    /// Each flag is tested on its own, so passing several flags returns several groups.
    /// </summary>
    public static IEnumerable<IStyle> GetStyles(this MelraniaLogicalLayer logicalLayer, StyleTypes styleTypes)
    {
      StyleFactory _f = new StyleFactory(logicalLayer);

      if((styleTypes & StyleTypes.Textdarstellungen) == StyleTypes.Textdarstellungen)
      {
        // Text styles are ordered by font size and symbol styles by symbol size. Border styles are
        // neither filtered nor sorted.
        foreach(var _td in logicalLayer.Textdarstellungen.Where(IsUserVisible).OrderBy(DarstellungenSortieren.CmpTdByFontsize))
        {
          yield return _f.CreateStyle(_td);
        }
      }

      if((styleTypes & StyleTypes.Symboldarstellungen) == StyleTypes.Symboldarstellungen)
      {
        foreach(var _sd in logicalLayer.Symboldarstellungen.Where(IsUserVisible).OrderBy(DarstellungenSortieren.CmpSdBySymbolsize))
        {
          yield return _f.CreateStyle(_sd);
        }
      }

      if((styleTypes & StyleTypes.Grenzdarstellungen) == StyleTypes.Grenzdarstellungen)
      {
        foreach(var _gd in logicalLayer.Grenzdarstellungen)
        {
          yield return _f.CreateStyle(_gd);
        }
      }

      if((styleTypes & StyleTypes.AreaFillPseudoDarstellungen) == StyleTypes.AreaFillPseudoDarstellungen)
      {
        // Only area layers produce the single area-fill pseudo style. On any other layer this flag
        // yields nothing.
        var _tmpLayer = logicalLayer as MelraniaAreaLayer;
        if(_tmpLayer != null)
        {
          AreaFillPseudoDarstellung _pseudoDarstellung = AreaFillPseudoStyleExtensions.Create(_tmpLayer);
          yield return new AreaFillPseudoStyle(_pseudoDarstellung);
        }
      }
    }


    /// <summary>
    /// Only the first matching flag takes effect, and text wins over symbol when both are set. The
    /// new ID is one above the template's current maximum; for example, a maximum of 7 gives ID 8.
    /// </summary>
    public static IStyle CreateNewStyle(this MelraniaLogicalLayer logicalLayer, StyleTypes styleTypes)
    {
      StyleFactory _f = new StyleFactory(logicalLayer);

      if((styleTypes & StyleTypes.Textdarstellungen) == StyleTypes.Textdarstellungen)
      {
        MTextdarstellung _darstellung = new MTextdarstellung();
        _darstellung.Legendentext = "<Neu>";
        _darstellung.ID = (ushort)(logicalLayer.Template.GetMaxTextdarstellungID() + 1);
        _darstellung.Schriftart = new BriveVik.Drawing.Font("Arial", 12);
        _darstellung.Hg = BriveVik.Drawing.Color.Transparent;
        return _f.CreateStyle(_darstellung);
      }
      else if((styleTypes & StyleTypes.Symboldarstellungen) == StyleTypes.Symboldarstellungen)
      {
        MSymboldarstellung _darstellung = new MSymboldarstellung();
        _darstellung.Legendentext = "<Neu>";
        _darstellung.ID = (ushort)(logicalLayer.Template.GetMaxSymboldarstellungID() + 1);
        _darstellung.SymbolNumber = 1;
        _darstellung.Size = 12;
        _darstellung.Hg = BriveVik.Drawing.Color.Gray;
        _darstellung.Vg = BriveVik.Drawing.Color.Black;
        return _f.CreateStyle(_darstellung);
      }

      // Reached when the flags contain neither Textdarstellungen nor Symboldarstellungen.
      throw new NotSupportedException("Die Erzeugung neuer Stile dieses Typs wird nicht unterstützt.");
    }

    /// <summary>
    /// Uses exact equality rather than a bit test, so a combined flag value returns false here even
    /// though CreateNewStyle would accept it.
    /// </summary>
    public static bool SupportsCreateNewStyle(StyleTypes styleTypes)
    {
      return (styleTypes == StyleTypes.Textdarstellungen) || (styleTypes == StyleTypes.Symboldarstellungen);
    }

    public static bool SupportsDeleteStyle(StyleTypes styleTypes)
    {
      return (styleTypes == StyleTypes.Textdarstellungen) || (styleTypes == StyleTypes.Symboldarstellungen);
    }

    /// <summary>
    /// Replaces the layer's definition lists with the ones carried by the styles. WantModTemplate
    /// is called before any list is assigned.
    /// </summary>
    public static void SetStyles(this MelraniaLogicalLayer logicalLayer, IEnumerable<IStyle> styles, StyleTypes styleTypes)
    {
      logicalLayer.WantModTemplate();
      if((styleTypes & StyleTypes.Textdarstellungen) == StyleTypes.Textdarstellungen)
      {
        // ToList takes this snapshot immediately, before the list is reassigned below; a lazy
        // query would instead read the new list.
        List<MTextdarstellung> _tdsUserHidden = logicalLayer.Textdarstellungen.Where(_td => !IsUserVisible(_td)).OrderBy(DarstellungenSortieren.CmpTdByFontsize).ToList();       //must be saved before writing back the following styles

        // Pairs each TextualStyle with its definition so HAlign can later be applied by the
        // definition's ID. This query is lazy and runs again in the loop below.
        var _tdsUserVisible = styles.OfType<TextualStyle>().Select(_t => { return new { TextualStyle = _t, TD = _t.Textdarstellung }; });
        var _tds = _tdsUserVisible.Select(_t => _t.TD);

        // Edited visible definitions come first, and the hidden ones are appended in font-size
        // order.
        _tds = _tds.Concat(_tdsUserHidden);
        logicalLayer.Textdarstellungen = _tds.ToList();

        MelraniaAreatextLayer _logicalLayerAreatextLayer = logicalLayer as MelraniaAreatextLayer;
        if(_logicalLayerAreatextLayer != null)
        {
          foreach(var _t in _tdsUserVisible)
          {
            MultiStringAlignments.SetForTextdarstellungByAreatexts(_logicalLayerAreatextLayer, _t.TD.ID, _t.TextualStyle.HAlign);
          }
        }
        // Only the first TextualStyle's EditableTextShadow is written back. If there are no text
        // styles, or that shadow is null, nothing is written.
        EditableTextShadow _editableTextShadow = styles.OfType<TextualStyle>().Select(_s => _s.EditableTextShadow).FirstOrDefault();
        if(_editableTextShadow != null)
        {
          _editableTextShadow.WriteBack(logicalLayer);
        }
      }

      if((styleTypes & StyleTypes.Symboldarstellungen) == StyleTypes.Symboldarstellungen)
      {
        List<MSymboldarstellung> _sdsUserHidden = logicalLayer.Symboldarstellungen.Where(_sd => !IsUserVisible(_sd)).OrderBy(DarstellungenSortieren.CmpSdBySymbolsize).ToList();      //must be saved before writing back the following styles

        var _sds = styles.OfType<PunctiformStyle>().Select(_s => _s.Symboldarstellung);

        _sds = _sds.Concat(_sdsUserHidden);
        logicalLayer.Symboldarstellungen = _sds.ToList();

        // As for text, only the first PunctiformStyle's shadow is written back.
        EditableTextShadow _editableTextShadow = styles.OfType<PunctiformStyle>().Select(_s => _s.EditableTextShadow).FirstOrDefault();
        if(_editableTextShadow != null)
        {
          _editableTextShadow.WriteBack(logicalLayer);
        }
      }

      if((styleTypes & StyleTypes.Grenzdarstellungen) == StyleTypes.Grenzdarstellungen)
      {
        // Border definitions are replaced wholesale, with nothing preserved, matching GetStyles,
        // which returns all of them. Legend visibility is then set per border ID.
        var _gds = styles.OfType<LinearStyle>().Select(_s => _s.Grenzdarstellung);
        logicalLayer.Grenzdarstellungen = _gds.ToList();
        foreach(var _ls in styles.OfType<LinearStyle>())
        {
          logicalLayer.SetGrenzdarstellungLegendVisibility(_ls.Grenzdarstellung.m_wID, _ls.VisibleInLegends);
        }
      }

      if((styleTypes & StyleTypes.AreaFillPseudoDarstellungen) == StyleTypes.AreaFillPseudoDarstellungen)
      {
        var _tmpLayer = logicalLayer as MelraniaAreaLayer;
        if(_tmpLayer != null)
        {
          // The first AreaFillPseudoStyle is applied to the area layer when it carries a
          // definition.
          AreaFillPseudoStyle _afds = styles.OfType<AreaFillPseudoStyle>().FirstOrDefault();
          if(_afds.AreaFillPseudoDarstellung != null)
          {
            AreaFillPseudoStyleExtensions.Apply(_afds.AreaFillPseudoDarstellung, _tmpLayer);
          }
        }
      }
    }

    /// <summary>
    /// Throws ArgumentException for a style that is not a BaseStyle or that has no definition. Text
    /// and symbol styles can be deleted only when the template reports their ID unused. Border and
    /// area-fill styles can never be deleted, and any other definition type can.
    /// </summary>
    public static bool CanDeleteStyle(this MelraniaLogicalLayer logicalLayer, IStyle style)
    {
      IDarstellung _darstellung = (style as BaseStyle)?.Darstellung;
      if(_darstellung == null)
      {
        throw new ArgumentException("Kein Melrania-Stil.");
      }

      logicalLayer.WantModTemplate();

      MTextdarstellung _textdarstellung = _darstellung as MTextdarstellung;
      if(_textdarstellung != null)
      {
        bool _isUsed = logicalLayer.Template.IsTextdarstellungUsed(_textdarstellung.ID);
        return !_isUsed;
      }
      MSymboldarstellung _symboldarstellung = _darstellung as MSymboldarstellung;
      if(_symboldarstellung != null)
      {
        bool _isUsed = logicalLayer.Template.IsSymboldarstellungUsed(_symboldarstellung.ID);
        return !_isUsed;
      }
      MGrenzdarstellung _grenzdarstellung = _darstellung as MGrenzdarstellung;
      if(_grenzdarstellung != null)
      {
        return false;
      }
      AreaFillPseudoDarstellung _fillpseudoDarstellung = _darstellung as AreaFillPseudoDarstellung;
      if(_fillpseudoDarstellung != null)
      {
        return false;
      }

      return true;
    }

    public static bool SupportsMetricStyles(MelraniaLogicalLayer logicalLayer)
    {
      // Only layers implementing ILogicalBorderLayer support metric styles.
      return logicalLayer is ILogicalBorderLayer;
    }

    /// <summary>
    /// Only point styles get a command; every other style yields an empty sequence. The delegate
    /// calls GetStyles only when it is invoked, so the command sees the layer's text styles as they
    /// are at that moment.
    /// </summary>
    public static IEnumerable<Command> GetEditCommandsForStyle(this MelraniaLogicalLayer logicalLayer, IStyle style)
    {
      PunctiformStyle _pointStyle = style as PunctiformStyle;
      if(_pointStyle != null)
      {
        CommandGroesseAnpassenAnText _commandGroesseAnpassenAnText = new CommandGroesseAnpassenAnText(_pointStyle);
        _commandGroesseAnpassenAnText.RequestTextualStylesFunc = () => { return logicalLayer.GetStyles(StyleTypes.Textdarstellungen).OfType<TextualStyle>(); };
        yield return _commandGroesseAnpassenAnText;
      }
    }
  }
}
