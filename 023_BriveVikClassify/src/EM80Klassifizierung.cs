/*
 * Loads a classification definition from XML into a Klassifizierung. Under a FLAECHENBEREICH root,
 * each class KLASSE1..KLASSEn brings its own bounds, colour, hatch pattern and label. Under a
 * FLAECHENFAERBUNG root, only a MIN/MAX range and two end colours are given, and the classes are
 * generated equidistantly. Both layouts build a colour gradient of support points that ApplyColors
 * receives at the end. The file and stream overloads only load the document and hand it on, and
 * failures end in false rather than an exception.
 */
namespace BriveVik.Classify
{
  using System;
  using System.Xml;
  using System.IO;
  using Drawing;

  public static class EM80Klassifizierung
  {
    /// <summary>
    /// Searches the raw text for the FLAECHENBEREICH tag without parsing XML; a missing or
    /// unreadable file gives false.
    /// </summary>
    public static bool ContainsEM80Klassifizierung(string filename)
    {
      try
      {
        var sr = new StreamReader(filename);
        var strAll = sr.ReadToEnd();
        sr.Close();

        return strAll.Contains("<FLAECHENBEREICH>");
      }
      catch
      {
        return false;
      }
    }

    private static int GetNodeValue(XmlNode nd, int def)
    {
      if (nd is null)
        return def;
      // XmlConvert parses culture-invariantly; text that is not an integer throws, which
      // ReadKlassifizierung turns into false.
      return XmlConvert.ToInt32(nd.InnerXml);
    }

    private static string GetNodeValue(XmlNode nd, string def, bool bTreatEmptyAsNull)
    {
      if (nd is null)
        return def;
      if (String.IsNullOrEmpty(nd.InnerXml))
        return def;

      return nd.InnerXml;
    }

    private static Color GetNodeValue(XmlNode nd, Color def)
    {
      if (nd is null)
        return def;
      // The alpha is forced to 0 here; callers replace it through Color.FromArgb with the ALPHA
      // value.
      return Color.FromArgb(0, ColorTranslator.FromHtml(nd.InnerXml));
    }

    private static int GetNodeAlphaValue(XmlNode nd, int def)
    {
      if (nd is null)
        return def;
      return ColorTranslator.FromHtml(nd.InnerXml).B;
    }

    /// <summary>
    /// Reads the text as an invariant double and converts it to tRequested, so "12.5" with Int32
    /// becomes 12, since Convert.ChangeType rounds halves to even.
    /// </summary>
    private static IComparable GetNodeValue(XmlNode nd, IComparable def, Type tRequested)
    {
      if (nd is null)
        return def;
      if (String.IsNullOrEmpty(nd.InnerXml))
        return def;
      if (nd.InnerXml == "...") // war so in der EM90-Klassifizierung
        return def;

      var d = XmlConvert.ToDouble(nd.InnerXml);
      return (IComparable)Convert.ChangeType(d, tRequested);
    }

    public static bool ReadKlassifizierung(string filename, Klassifizierung k)
    {
      try
      {
        var dom = new XmlDocument();
        // Without a resolver, external DTDs and entities referenced by the document are not
        // fetched while loading.
        dom.XmlResolver = null;
        dom.Load(filename);
        return ReadKlassifizierung(dom, k);
      }
      catch
      {
        return false;
      }
    }

    public static bool ReadKlassifizierung(Stream stream, Klassifizierung k)
    {
      try
      {
        var dom = new XmlDocument();
        dom.XmlResolver = null;
        dom.Load(stream);
        return ReadKlassifizierung(dom, k);
      }
      catch
      {
        return false;
      }
    }

    public static bool ReadKlassifizierung(XmlDocument dom, Klassifizierung k)
    {
      try
      {
        var is365 = true;
        // Both searches cover the whole document; if neither root exists, the next
        // SelectSingleNode throws and the method returns false.
        var nRootNode = dom.SelectSingleNode(@"//FLAECHENBEREICH");
        if (nRootNode is null)
        {
          nRootNode = dom.SelectSingleNode(@"//FLAECHENFAERBUNG");
          is365 = false;
        }

        var nKlassen = nRootNode.SelectSingleNode(@"KLASSEN");
        // A missing KLASSEN node gives zero classes, so both loops below do nothing.
        var nAnzKlassen = GetNodeValue(nKlassen, 0);

        var nFarbeRestklasse = nRootNode.SelectSingleNode(@"FARBEKEINEDATEN");
        k.Restklasse.farbe = BriveVik.Common.Graphics.PredefinedBrushes.Transparent;

        XmlNode? nBereichVon;
        XmlNode? nBereichBis;

        var bestpts = new Verlauf<Color>();

        var nAlpha = nRootNode.SelectSingleNode(@"ALPHA");
        var nAlphaValue = GetNodeAlphaValue(nAlpha, 0xff);

        if (is365)
        {
          nBereichVon = nRootNode.SelectSingleNode(@"BEREICHVON");
          nBereichBis = nRootNode.SelectSingleNode(@"BEREICHBIS");
        }
        else
        {
          nBereichVon = nRootNode.SelectSingleNode(@"MIN");
          nBereichBis = nRootNode.SelectSingleNode(@"MAX");
        }

        k.ForceMin = GetNodeValue(nBereichVon, null, k.DataType);
        k.ForcedMax = GetNodeValue(nBereichBis, null, k.DataType);

        if (is365)
        {
          // Nodes are collected before GenSchema; a missing KLASSEi yields null here, and the read
          // then fails on the first SelectSingleNode below.
          var lstKnodes = new System.Collections.Generic.List<XmlNode>();

          for (var i = 1; i <= nAnzKlassen; i++)
          {
            var knode = nRootNode.SelectSingleNode(@"KLASSE" + i.ToString());
            lstKnodes.Add(knode);
          }

          // GenSchema must create the classes before the indexer k[i] is used.
          k.GenSchema(nAnzKlassen);

          for (var i = 0; i < nAnzKlassen; i++)
          {
            var w = k[i];

            var knode = lstKnodes[i];
            var nColor = knode.SelectSingleNode(@"FARBE");
            var nMuster = knode.SelectSingleNode(@"MUSTER");
            var nVon = knode.SelectSingleNode(@"VALMIN");
            var nBis = knode.SelectSingleNode(@"VALMAX");
            var nBez = knode.SelectSingleNode(@"BEZEICHNUNG");

            var clrFarbe = Color.FromArgb(nAlphaValue, GetNodeValue(nColor, Color.Gray));

            var nMusterValue = GetNodeValue(nMuster, 0);

            // Support points spread evenly over 0..1, so five classes give 0, 0.25, 0.5, 0.75 and
            // 1; Math.Max keeps a single class at 0 instead of dividing by zero.
            bestpts.Add(new Stuetzpunkt<Color>((float)i / Math.Max(nAnzKlassen - 1, 1), clrFarbe));
            // MUSTER 0 means a solid fill; any other value n selects HatchStyle n-1 on a
            // transparent background, so MUSTER 1 gives HatchStyle 0.
            if (nMusterValue == 0)
              w.farbe = new Drawing.SolidBrush(clrFarbe);
            else
              w.farbe = new BriveVik.Drawing.Drawing2D.HatchBrush((BriveVik.Drawing.Drawing2D.HatchStyle)(nMusterValue - 1), clrFarbe, Color.Transparent);

            w.von = GetNodeValue(nVon, null, k.DataType);
            w.bis = GetNodeValue(nBis, null, k.DataType);

            // Only a present, non-empty BEZEICHNUNG replaces the label the class already has.
            String bez = GetNodeValue(nBez, null, true);
            if (bez is not null)
              w.bezeichnung = bez;
            w.FarbeExplizit = true;
          }
        }
        else
        {
          var nColorFrom = nRootNode.SelectSingleNode(@"FARBEVON");
          var nColorTo = nRootNode.SelectSingleNode(@"FARBEBIS");

          var clrFrom = Color.FromArgb(nAlphaValue, GetNodeValue(nColorFrom, Color.Gray));
          var clrTo = Color.FromArgb(nAlphaValue, GetNodeValue(nColorTo, Color.Gray));

          bestpts.Add(new Stuetzpunkt<Color>(0f, clrFrom));
          bestpts.Add(new Stuetzpunkt<Color>(1f, clrTo));

          k.GenAequidistant(nAnzKlassen, k.ForceMin, k.ForcedMax);
        }

        // Runs for both layouts, so every class ends with FarbeExplizit false; the colours read
        // above reach ApplyColors only through bestpts.
        for (var i = 0; i < nAnzKlassen; i++)
        {
          k[i].FarbeExplizit = false;
        }
        k.ApplyColors(bestpts);

        return true;
      }
      catch
      {
        return false;
      }
    }
  }
}
