/*
 * Header text for a Scale: when the parent is a Scale with a map and the Massstab option, it shows
 * 1:n, where n is the reciprocal of the map's visibility-check scale, smoothed with
 * MathEx.Glaetten and cut to an int, formatted with group separators; otherwise the base text is
 * used.
 */
using System;
using BriveVik.WindowlessComponents.Special.Special.Zoomautomatik;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration
  {
  public class ScaleHeaderElement : TextElement
    {
    public ScaleHeaderElement ()
      {
      }

    private Scale ScaleElement
      {
      get { return Parent as Scale; }
      }

    private GeographicArea Karte
      {
      get { return ScaleElement != null ? ScaleElement.Master : null; }
      }

    public override string GetDisplayText ()
      {
      if (Karte != null && ScaleElement.ScaleLabellingOptions == ScaleLabellingOptions.Massstab)
        {
        double measureVisiblityInterval = Karte.GetScaleForVisibilityIntervalCheck();
        int iTerm = (int) MathEx.Glaetten (1/measureVisiblityInterval, 3);

        return string.Format ("1:{0:#,###0}", iTerm);
        }

      return base.GetDisplayText ();
      }
    }
  }
