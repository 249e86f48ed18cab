/*
 * Raster tile layer whose HTTP clients get a bearer token from the WMTS settings and whose style
 * can be reloaded from its URL. After loading from XML in interactive sessions, a deferred step
 * re-applies the current settings and, unless the user edited the style, reloads it. That step
 * runs inside an undo container that is cancelled at the end. Reset forces a style reload, and
 * CanReset requires existing settings with a style URL.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Help;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.MELRANIA;
using BriveVik.Maps.Providers.Properties;
using BriveVik.Maps.Providers.OgcApi.PhysicalMap;
using BriveVik.Maps.Providers.OgcApi.Tiles.Provider;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.JSONStyle;
using BriveVik.WindowlessComponents.Special.Predefined;

#nullable enable
namespace BriveVik.Easymap.Controls.WindowlessComponents;

public class EMMapApiTilesRasterLayer : EMSpecialRasterLayer, IResetable
{
  public EMMapApiTilesRasterLayer() { }

  #region IResetable Members

  bool IResetable.Reset() => ReloadStyle(skipIfNotModified: false);

  bool IResetable.CanReset()
  {
    // With createTemp set to false only existing settings count, so a layer without stored
    // settings or without a style URL cannot be reset.
    var ws = GetWmtsSettings(createTemp: false);
    return ws is not null && ws.MapboxStyleUrl is not null;
  }
  #endregion


  protected override TileSetRasterProvider? CreateProvider()
  {
    var provider = base.CreateProvider();
    // Every HttpClient the provider initializes passes through the callback below to receive its
    // authorization header.
    provider!.InitializeHttpClient = Provider_InitializeHttpClient;
    return provider;
  }

  private void Provider_InitializeHttpClient(HttpClient httpClient)
  {
    var ws = GetWmtsSettings(createTemp: false);
    var bearerToken = ws?.BearerToken?.Invoke();
    // Without a token the client gets no Authorization header; a tiles URL containing "mapapi"
    // still triggers an assertion first.
    if (bearerToken is null)
    {
      if (ws?.TilesUrl?.Contains("mapapi") == true) TraceHelper.Assert(false, "Kein Bearer-Token, obwohl Kacheln von der Map-API angefragt werden");
      return;
    }
    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", bearerToken);
  }

  public override bool ShowUrlFormat => false;

  public override void ReadXml(XmlReader reader)
  {
    // Die Url im Xml dient zur Anzeige der zuletzt verwendeten Url. Ggfs. müssen Parameter aktualisiert werden (z.B. AccountUrl, ACCESS_TOKEN von der MAP-API.
    base.ReadXml(reader);
    // The sync is queued at drawing priority so it runs later rather than inside ReadXml;
    // non-interactive runs skip it entirely.
    if (GlobalConfig.UserInteractive) { Deferrer.EnqueueDeferredAction(SynchronizeWithMapApi, Deferrer.Priority.Zeichnen); }
  }

  private void SynchronizeWithMapApi()
  {
    var provider = this.GetService<BriveVik.Undo.UndoManager>();
    provider?.BeginContainer(WindowlessComponents_Resources.SyncSettings);
    var ws = GetWmtsSettings(createTemp: true);
    try
    {
      InitLayerWithWmtsSettings(ws!, this, this);
      // A style edited by the user is kept; otherwise it is replaced only when the download counts
      // as modified.
      if (!IsStyleEditedByUser) { ReloadStyle(skipIfNotModified: true); }
    }
    finally
    {
      // Runs on success and on exceptions, so CancelContainer pairs with BeginContainer on every
      // path.
      provider?.CancelContainer();
    }
  }

  /// <summary>
  /// Ersetzt den MapBox-Style in dem man über die URL den aktualisierten Style holt.
  /// </summary>
  /// <param name="skipIfNotModified">Gibt an, ob der Benutzerstyle nicht ersetzt wird, wenn der
  ///  heruntergeladene Style keine neuere Version ist. Die Überprüfung ist relativ grob, wird
  ///  durch die Spritesheets gemacht.</param>
  /// <returns></returns>
  private bool ReloadStyle(bool skipIfNotModified)
  {
    using var tokenSource = new CancellationTokenSource();
    var style = StyleGenerator;
    try
    {
      // Blocks on the async download; a null result or any exception leaves StyleGenerator
      // unchanged and returns false, and exceptions are reported first.
      var newStyle = CreateStyleGeneratorFromUrlAsync(tokenSource.Token, skipIfNotModified).ConfigureAwait(false).GetAwaiter().GetResult();
      if (newStyle is null) { return false; }
      StyleGenerator = newStyle;
    }
    catch (Exception exc)
    {
      TraceHelper.TraceAndReportError(exc, true, true);
      return false;
    }
    return true;
  }

  public override EditOptions GetEditOptions() => EditOptions.StyleFile | EditOptions.RasterTransparency;

  protected override string? GetObjectEditHints() => "Das Objekt wurde als Kartengrundlage eingefügt. Daher können manche Eigenschaften nicht bearbeitet werden.";
}
