using System;
using System.Net;
using System.ComponentModel.DataAnnotations;
using System.Xml;
using System.Text.RegularExpressions;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Projection;
using BriveVik.Maps.Providers.OgcApi.Tiles.Provider.Special;

namespace BriveVik.Maps.Providers.OgcApi.Tiles.Provider
{
  public class UserDefinedMercatorRasterProvider : TileSetRasterProvider
  {
    private string m_accessKey;
    private string m_userName;
    private string m_password;
    private string m_formatString = string.Empty;
    /// <summary>
    /// A null value marks the derived string as stale. The initial empty value is returned
    /// unchanged until FormatString or AccessKey resets it.
    /// </summary>
    private string m_usedFormatString = string.Empty;

    public UserDefinedMercatorRasterProvider(IDrawingFactory fact)
      : base(fact)
    {
      m_nMaxZoomLevel = 18;
      m_nMinZoomLevel = 0;

      FileExtension = ".png";
    }


    public override void Dispose()
    {
      base.Dispose();
      // The ProcessUrl hook is released after the base has disposed.
      ProcessUrl = null;
    }

    public IPreprocessImageUrlProvider ImageUrlProvider;    // Set with GetRealFormatString(), used in GetAdditionalCopyrightText()

    #region Properties

    public int MaxZoomlevel
    {
      get { return m_nMaxZoomLevel; }
      set
      {
        m_nMaxZoomLevel = value;
      }
    }

    public int MinZoomlevel
    {
      get { return m_nMinZoomLevel; }
      set
      {
        m_nMinZoomLevel = value;
      }
    }

    public string AccessKey
    {
      get { return m_accessKey; }
      set
      {
        if (m_accessKey == value)
          return;

        m_accessKey = value;
        // Marks the derived string stale so the next UsedFormatString applies the new key and
        // chooses the provider again.
        m_usedFormatString = null;
      }
    }

    public string CopyrightString { get; set; }

    public string UsageHintUrl { get; set; }

    public string ProviderWebsiteUrl { get; set; }

    /// <summary>User name for servers which need authentication. <see cref="GetTileAccessCredentials"/>, <see cref="Password"/>.</summary>
    public string UserName
    {
      get { return m_userName; }
      set
      {
        // An unchanged value returns early, so OnTileAccessCredentialsChanged fires only on a real
        // change.
        if (UserName == value)
          return;

        m_userName = value;
        OnTileAccessCredentialsChanged();
      }
    }

    public string Password
    {
      get { return m_password; }
      set
      {
        if (Password == value)
          return;

        m_password = value;
        OnTileAccessCredentialsChanged();
      }
    }

    public override NetworkCredential GetTileAccessCredentials()
    {
      // Credentials of its own are used only when both user name and password are non-empty.
      // Otherwise the base decides.
      if (string.IsNullOrEmpty(UserName) || string.IsNullOrEmpty(Password))
        return base.GetTileAccessCredentials();
      return new NetworkCredential(UserName, Password);
    }

    /// <summary>
    /// Normalizes placeholder spellings into the bracketed macros GetUrl replaces. For example,
    /// "tiles/{z}/{x}/{y}.png" becomes "tiles/[Z]/[X]/[Y].png", and the WMTS names {tileMatrix},
    /// {tileCol} and {tileRow} map to [Z], [X] and [Y]. A null url is returned as null.
    /// </summary>
    private static string CorrectMacros(string url)
    {
      if (url == null)
        return null;

      url = url.Replace("{x}", "[X]");
      url = url.Replace("{y}", "[Y]");
      url = url.Replace("{z}", "[Z]");
      url = url.Replace("{tileCol}", "[X]");
      url = url.Replace("{tileRow}", "[Y]");
      url = url.Replace("{tileMatrix}", "[Z]");
      url = url.Replace("[x]", "[X]");
      url = url.Replace("[y]", "[Y]");
      url = url.Replace("[z]", "[Z]");
      url = url.Replace("[q]", "[Q]");
      // The pattern matches "xin" followed by any number of "v" in any case, so [xinv], [XINV] and
      // [xin] all become [XInv]. The two regexes below follow the same rule for [YInv] and for
      // [Key].
      var regex = new Regex(@"\[(?i)xinv*(?-i)\]");
      url = regex.Replace(url, "[XInv]");
      var regex1 = new Regex(@"\[(?i)yinv*(?-i)\]");
      url = regex1.Replace(url, "[YInv]");
      var regex2 = new Regex(@"\[(?i)key*(?-i)\]");
      url = regex2.Replace(url, "[Key]");

      return url;
    }

    public string GetAdditionalCopyrightText(GetTilesArgs e)
    {
      if (ImageUrlProvider == null)
        return null;

      PointF pt = e.CoveredArea.ToRectangle(SpatialReference.LatLonWGS84).GetCenter();
      Zoom zoomlevel = CalcZoomlevel(e);
      string copyrightText = ImageUrlProvider.GetCopyright(zoomlevel.Tile, pt.Y, pt.X);
      return copyrightText;
    }

    private string GetRealFormatString(string url)
    {
      if (!string.IsNullOrWhiteSpace(AccessKey))
        url = url.Replace("[Key]", AccessKey);

      // Resets the provider first, so a provider from an earlier template is not kept when no
      // registered provider claims the new URL. The first provider in registry order that accepts
      // the URL wins.
      ImageUrlProvider = null;
      foreach (var provider in PreprocessImageUrlProviderRegistry.RegisteredPreprocessImageUrlProviders)
      {
        if (provider.WouldHandleUrl(url))
        {
          ImageUrlProvider = provider;
          return provider.GetImageUrl(url, this);
        }
      }

      return url;
    }

    /// <summary>This string is used to derive the actual image URLs by replacing certain macros. Supported
    /// macros include {x}, {y}, {z} and corresponding uppercase versions.</summary>
    public string FormatString
    {
      get { return m_formatString; }
      set
      {
        if (value == null)
          throw new ArgumentNullException();

        // The macros are corrected first, then the derived string is invalidated and cached tiles
        // from the old template are dropped. CheckEnablePbfSupport runs last, so it derives and
        // inspects the new template.
        m_formatString = CorrectMacros(value);

        m_usedFormatString = null;
        ClearCache();
        CheckEnablePbfSupport();
      }
    }

    public string UsedFormatString
    {
      get
      {
        if (m_usedFormatString != null)
          return m_usedFormatString;

        // A null or empty template is returned without being cached, so the provider lookup never
        // runs for it.
        if (string.IsNullOrEmpty(m_formatString))
          return m_formatString;

        m_usedFormatString = GetRealFormatString(m_formatString);
        return m_usedFormatString;
      }
    }

    #endregion

    private int GetTileCount(int zoomlevel)
    {
      // Gives the number of tiles along one axis at a zoom level. For example, zoom 3 gives 2^3 =
      // 8.
      return (int)Math.Pow(2, zoomlevel);
    }

    #region Public functions

    /// <summary>
    /// Applied last in GetUrlTemplate, after the access key has been inserted.
    /// </summary>
    public Func<string, string> ProcessUrl { get; set; }

    /// <summary>
    /// Worked example with tx = 3, ty = 5 and zoom 3: [X] becomes 3, [Y] becomes 5, [Z] becomes 3
    /// and [Z_F2] becomes "03". [XInv] becomes 8 - 3 - 1 = 4 and [YInv] becomes 8 - 5 - 1 = 2. [Q0]
    /// takes only the last character of the quadkey.
    /// </summary>
    public override string GetUrl(int tx, int ty, int zoomLevel)
    {
      string strUrlTemplate = GetUrlTemplate();

      strUrlTemplate = strUrlTemplate.Replace("[X]", tx.ToString());
      strUrlTemplate = strUrlTemplate.Replace("[Y]", ty.ToString());
      strUrlTemplate = strUrlTemplate.Replace("[Z]", zoomLevel.ToString());
      strUrlTemplate = strUrlTemplate.Replace("[Z_F2]", zoomLevel.ToString("00"));

      string quadkey = TileToQuadKey(tx, ty, zoomLevel);
      strUrlTemplate = strUrlTemplate.Replace("[Q]", quadkey);
      strUrlTemplate = strUrlTemplate.Replace("[Q0]", quadkey.Right(1));

      strUrlTemplate = strUrlTemplate.Replace("[XInv]", (GetTileCount(zoomLevel) - tx - 1).ToString());
      strUrlTemplate = strUrlTemplate.Replace("[YInv]", (GetTileCount(zoomLevel) - ty - 1).ToString());

      strUrlTemplate = HandleMinMaxMacros(strUrlTemplate, tx, ty, zoomLevel);
      strUrlTemplate = HandleRandomMacro(strUrlTemplate);

      return strUrlTemplate;
    }

    public override string GetUrlTemplate()
    {
      string strUrlTemplate = UsedFormatString;

      // The key is inserted here as well, so any [Key] still left in the derived string is filled.
      if (!string.IsNullOrWhiteSpace(AccessKey))
        strUrlTemplate = strUrlTemplate.Replace("[Key]", AccessKey);

      if (ProcessUrl != null)
        strUrlTemplate = ProcessUrl(strUrlTemplate);

      return strUrlTemplate;
    }

    #endregion

    #region Miscellaneous functions

    /// <summary>
    /// Fills in the tile's WGS84 bounds: longitudes come from the northwest and southeast X values
    /// and latitudes from the southeast and northwest Y values. XmlConvert writes them in invariant
    /// form with a decimal point. The native-projection block runs only when [NativeXMin] is
    /// present, so the other Native macros are filled only in that case.
    /// </summary>
    private string HandleMinMaxMacros(string url, int tx, int ty, int zoomLevel)
    {
      ImageCorners degreeTileCorners = GetTileCorners(tx, ty, zoomLevel).ToImageCornersLatLonWgs84();

      url = url.Replace("[LonMin]", XmlConvert.ToString(degreeTileCorners.NorthWest.X));
      url = url.Replace("[LonMax]", XmlConvert.ToString(degreeTileCorners.SouthEast.X));

      url = url.Replace("[LatMin]", XmlConvert.ToString(degreeTileCorners.SouthEast.Y));
      url = url.Replace("[LatMax]", XmlConvert.ToString(degreeTileCorners.NorthWest.Y));

      url = url.Replace("[LonCenter]", XmlConvert.ToString(degreeTileCorners.Center.X));
      url = url.Replace("[LatCenter]", XmlConvert.ToString(degreeTileCorners.Center.Y));

      if (url.Contains("[NativeXMin]"))
      {
        ImageCorners nativeTileCorners = TileSystem.GetProjectionTileCorners(zoomLevel, tx, ty);

        url = url.Replace("[NativeXMin]", XmlConvert.ToString(nativeTileCorners.SouthWest.X));
        url = url.Replace("[NativeXMax]", XmlConvert.ToString(nativeTileCorners.NorthEast.X));

        url = url.Replace("[NativeYMin]", XmlConvert.ToString(nativeTileCorners.SouthWest.Y));
        url = url.Replace("[NativeYMax]", XmlConvert.ToString(nativeTileCorners.NorthEast.Y));

        url = url.Replace("[NativeXCenter]", XmlConvert.ToString(nativeTileCorners.Center.X));
        url = url.Replace("[NativeYCenter]", XmlConvert.ToString(nativeTileCorners.Center.Y));
      }
      return url;
    }

    private string HandleRandomMacro(string url)
    {
      // Replaces the first [Rnd(...)] macro, and every identical copy of its text, with one random
      // value. "a,b" with b >= a gives a through b - 1, so [Rnd(1,4)] yields 1, 2 or 3. A single
      // number n gives 0 through n - 1. A single lowercase letter gives 'a' through that letter,
      // so [Rnd(c)] yields a, b or c, and uppercase letters work the same way. Any other content
      // is replaced with an empty string.
      Match match = Regex.Match(url, @"\[Rnd\((.*?)\)\]");
      if (match.Groups.Count <= 1)
        return url;

      string strMatch = match.Groups[0].Value;
      string strReplace = string.Empty;
      if (match.Groups[1].Value.Contains(","))
      {
        string[] values = match.Groups[1].Value.Split(',');

        if (values.Length == 2 && int.TryParse(values[0], out int from) && int.TryParse(values[1], out int to) && to >= from)
        {
          strReplace = (s_rnd.Next(to - from) + from).ToString();
        }
      }
      else if (int.TryParse(match.Groups[1].Value, out int to))
      {
        strReplace = s_rnd.Next(to).ToString();
      }
      else if (match.Groups[1].Value.Length == 1)
      {
        char firstChar = match.Groups[1].Value[0];
        if (Char.IsLower(firstChar))
        {
          var len = firstChar - 'a';
          strReplace = char.ConvertFromUtf32(97 + s_rnd.Next(len + 1));
        }
        else if (Char.IsUpper(firstChar))
        {
          var len = firstChar - 'A';
          strReplace = char.ConvertFromUtf32(65 + (ushort)s_rnd.Next(len + 1));
        }
      }

      url = url.Replace(strMatch, strReplace);
      return url;
    }

    #endregion


    #region Zoom logic

    protected override bool UseTempReplacementImageFromOtherZoomLevels()
    {
      // We only use zoomed images on older tile providers. We can not zoom vector tiles, if we want that, we will have to implement zooming
      // in tiles, and we can not use zoomed out tiles, both in the Mapbox format and also in WMTS, zoom levels are in discrete steps, it is
      // not allowed to use an old level for display. It is possible in formats like the encoded polylines of Google maps.
      return (_tileFormat != TileFormats.Vector);
    }
    #endregion

    #region Get remote image

    /// <summary>
    /// The text is lowercased first, so the checks ignore case. A null or empty template counts as
    /// not vector.
    /// </summary>
    private static bool CheckIsPbf(string s)
    {
      if (string.IsNullOrEmpty(s))
        return false;
      s = s.ToLower();
      if (s.EndsWith(".pbf"))
        return true;
      if (s.Contains("f=pbf"))    // ESRI image server parameter
        return true;
      if (s.Contains("f=mvt"))    // ESRI image server parameter
        return true;
      if (s.Contains("map.imagetype=application/x-protobuf"))
        return true;
      if (s.Contains("map.imagetype=mvt"))
        return true;
      if (s.Contains("mapbox-vector-tile"))
        return true;
      return false;
    }

    /// <summary>
    /// The check runs on GetUrlTemplate, so it sees the template after key insertion and after
    /// ProcessUrl.
    /// </summary>
    private void CheckEnablePbfSupport()
    {
      string url = GetUrlTemplate();
      bool isPbf = CheckIsPbf(url);
      TileFormat = isPbf ? TileFormats.Vector : TileFormats.Raster;
    }

    /// <summary>
    /// One Random object, shared by every instance, supplies the [Rnd(...)] values.
    /// </summary>
    private static System.Random s_rnd = new System.Random();
    #endregion
  }

}
