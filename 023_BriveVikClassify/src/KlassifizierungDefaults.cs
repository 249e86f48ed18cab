/*
 * Holds defaults for new classifications: colours, sizes, a class limit and a label template. Each
 * instance copies the static _Default values when created, and Current is the shared instance. The
 * static constructor calls AssemblyGlobalProperties.Initialize, which runs that class's static
 * constructor and, with it, the configured Initializer type if one is set.
 */
namespace BriveVik.Classify
{
  using System;
  using BriveVik.Drawing;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Text.RegularExpressions;

  public class KlassifizierungDefaults
  {
    public static Color _DefaultColorFrom = Color.FromArgb(0xee, 0xee, 0x3e);
    public static Color _DefaultColorTo = Color.FromArgb(0xec, 0x2d, 0x2d);
    public static Color _DefaultColorRest = Color.LightGray;
    public static double _DefaultSizeCmFrom = 0.1;
    public static double _DefaultSizeCmTo = 0.5;
    public static double _DefaultLineWidthCmFrom = 0.1;
    public static double _DefaultLineWidthCmTo = 0.4;
    public static double _DefaultSizeCmRest = 0;
    public static double _DefaultSizeCmUniform = 0.25;
    public static int _DefaultMaxKlassen = 100;
    /// <summary>
    /// Built once from the Klasse resource; with a resource text of Class, the template is "Class
    /// [n]".
    /// </summary>
    public static string _DefaultWerteklassenBez = String.Format("{0} [n]", Klassifizierung_Resources.Klasse);

    public Color ColorFrom = _DefaultColorFrom;
    public Color ColorTo = _DefaultColorTo;
    public Color ColorRest = _DefaultColorRest;
    public double SizeCmFrom = _DefaultSizeCmFrom;
    public double SizeCmTo = _DefaultSizeCmTo;
    public double LineWidthCmFrom = _DefaultLineWidthCmFrom;
    public double LineWidthCmTo = _DefaultLineWidthCmTo;
    public double SizeCmRest = _DefaultSizeCmRest;
    public double SizeCmUniform = _DefaultSizeCmUniform;
    public int MaxKlassen = _DefaultMaxKlassen;

    public Dictionary<Type, object> CustomDefaults = new Dictionary<Type, object>();
    public string DefaultWerteklasseBez = _DefaultWerteklassenBez;

    /// <summary>
    /// n is zero-based and the label is one-based: n = 0 with "Class [n]" gives "Class 1".
    /// </summary>
    public string GetDefaultWerteklasseBez(int n)
    {
      var s = DefaultWerteklasseBez;
      return s.Replace("[n]", (n + 1).ToString());
    }

    /// <summary>
    /// The template becomes an anchored pattern with [n] standing for one or more digits. "Class
    /// [n]" gives ^Class [0-9]+$, which matches "Class 12" but not "Class 12a"; null gives false.
    /// </summary>
    public bool IsDefaultWerteklasseBez(String? s)
    {
      if (s is null)
        return false;

      var sRegex = DefaultWerteklasseBez.Replace("[n]", "[0-9]+");
      sRegex = "^" + sRegex + "$";

      var r = new Regex(sRegex);
      return r.IsMatch(s);
    }

    public static KlassifizierungDefaults Current = new KlassifizierungDefaults();

    static KlassifizierungDefaults()
    {
      //little trick to ensure, that this code is executed in any case first
      AssemblyGlobalProperties.Initialize();
    }
  }
}
