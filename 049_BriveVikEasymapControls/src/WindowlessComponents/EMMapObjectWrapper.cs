/*
 * Wraps a layer element as a map component that is selectable only under a geographic layer that
 * allows it. When extended editing is allowed, it offers coordinate commands. Its description and
 * edit hints come from the element's own metadata when present, otherwise from the element's type.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Help;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Interfaces;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.MELRANIA.Element;
using BriveVik.Maps.Providers.Properties;
using BriveVik.Maps.Providers.MELRANIA.Winforms.UI.Commands;
using BriveVik.Easymap.Controls.WindowlessComponents.Commands.EMMapObjectWrapperCommands;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors;

#nullable enable
namespace BriveVik.Easymap.Controls.WindowlessComponents;
using AssemblyGlobalProperties = BriveVik.Maps.Providers.AssemblyGlobalProperties;

[DisallowUIChangeCaption]
[PreventNumbering]
[HideNode]
[LTHelp("Kartenelement")]
[Editor(typeof(EMMapObjectWrapperEditor), typeof(WinformsPropertyPageEditor))]
public class EMMapObjectWrapper : MapObjectWrapper
{
  public EditorPageModes EditorPageMode { get; set; } = EditorPageModes.Alle;

  /// <summary>
  /// Both constructors subscribe to CommandsRequested, and Dispose removes the handler before the
  /// base cleanup.
  /// </summary>
  public EMMapObjectWrapper() => CommandsRequested += OnCommandsRequested;

  public EMMapObjectWrapper(ILayerElement le) : base(le) => CommandsRequested += OnCommandsRequested;

  /// <summary>
  /// Registers the type with the property spec description provider once, before any instance is
  /// created.
  /// </summary>
  static EMMapObjectWrapper() => LtPropertySpecTypeDescriptionProvider.Register(typeof (EMMapObjectWrapper));

  public override void Dispose()
  {
    CommandsRequested -= OnCommandsRequested;
    base.Dispose();
  }

  #region implied Searchable

  public override bool CanSelect
  {
    get
    {
      // Selection needs a GeographicLayer parent with AllowSelectionTarget set; any other parent,
      // or none, yields false.
      if (Parent is GeographicLayer gl) { return gl.AllowSelectionTarget; }
      return false;
    }
  }
  #endregion

  public static bool ShowInternalCommands { get; set; }

  private void OnCommandsRequested(object? sender, CommandsRequestedArgs e)
  {
    bool enabled = ShowInternalCommands;
    enabled = AssemblyGlobalProperties.AllowExtendedEditing();
    // Without extended editing no commands are added at all.
    if (!enabled) {return;}
    e.Commands.Add(new CommandKoordinatenKopieren(this));
    e.Commands.Add(new CommandKoordinatenAnzeigen(this));
    e.Commands.Add(new CommandPolygonSpeichern(this));
    // The two area-based commands need the parent layer's GeographicArea, so they are skipped when
    // it is null.
    if (Parent is GeographicLayer glParent && glParent.GeographicArea is not null)
    {
      e.Commands.Add(new CommandMausKoordinatenKopieren(glParent.GeographicArea));
      e.Commands.Add(new CommandKartenausschnittKoordinatenKopieren(glParent.GeographicArea));
    }
    // Coordinate infos are offered only for a MelraniaAreaElement.
    if (m_element is MelraniaAreaElement c)
    {
      e.Commands.Add(new CommandShowCoordinateInfos(c));
    }
  }

  #region EditorEnhancements

  protected override string GetObjectDescription()
  {
    // Element-supplied metadata wins over the type checks. The checks then run in order, so an
    // element that is both area text and area gets the area text description.
    if (m_element is IEditingMetaDescription id)
    {
      return id.ObjectDescription;
    }
    if (m_element is IElementAreatext) { return WindowlessComponents_Resources.GebietsbeschriftungInDerKarte; }
    if (m_element is IElementArea) { return WindowlessComponents_Resources.Gebiet; }
    if (m_element is IElementAreasymbol) { return WindowlessComponents_Resources.Gebietssymbol; }
    return base.GetObjectDescription();
  }

  protected override string GetObjectEditHints()
  {
    if (m_element is IEditingMetaDescription id)
    {
      return id.EditHints;
    }
    // Area text returns an empty hint, which keeps the base hint from showing.
    if (m_element is IElementAreatext) { return string.Empty; }
    if (m_element is IElementBordertext || m_element is IElementBordertextPoint) { return WindowlessComponents_Resources.Description_Topogrenztext; }
    if (m_element is IElementDecoration) { return WindowlessComponents_Resources.Description_Dekoelement; }
    return base.GetObjectEditHints();
  }
  #endregion


  #region Commands

  private void OnCommandCopyContour(object? sender, EventArgs e)
  { }

  private void OnCommandShowContour(object? sender, EventArgs e)
  { }
  #endregion
}
