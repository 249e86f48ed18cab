/*
 * Maps legend builder types to the kinds offered per edited feature, to display names, to XAML
 * icon content and to icon providers. Each per-type lookup compares the Type for exact equality
 * against the four builder classes and falls back to a fixed value for any other type.
 */
using System;
using System.Collections.Generic;
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Maps.Analysis.Properties;
using Resources = BriveVik.Maps.Analysis.Properties.Resources;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders
{
   public static class MetaInfos
   {
      /// <summary>
      /// Liefert eine Liste mit Typen von Legend Buildern, die die Analyse kann.
      /// </summary>
      public static IEnumerable<Type> GetLegendBuilderTypes( EditedFeature ef)
      {
         // MultiLineLegendBuilder is yielded for every feature. For Größe the sequence is
         // MultiLine then ChartSize; for any other value it is MultiLine, BostonGrid, Histogramm.
         // As an iterator, nothing runs until the result is enumerated.
         yield return typeof ( MultiLineLegendBuilder);
         if ( ef != EditedFeature.Größe)
            yield return typeof ( BostonGridBuilder);
         if ( ef != EditedFeature.Größe)
            yield return typeof ( HistogrammBuilder);
         if ( ef == EditedFeature.Größe)
            yield return typeof ( ChartSizeLegendBuilder);
      }

      /// <summary>
      /// Yields all four builder types regardless of feature, in the same relative order as the
      /// filtered overload.
      /// </summary>
      public static IEnumerable<Type> GetLegendBuilderTypes()
      {
         yield return typeof ( MultiLineLegendBuilder);
         yield return typeof ( BostonGridBuilder);
         yield return typeof ( HistogrammBuilder);
         yield return typeof ( ChartSizeLegendBuilder);
      }

      /// <summary>
      /// Types are compared exactly, so a subclass of a builder falls through to the fixed,
      /// non-localized fallback name.
      /// </summary>
      public static string GetDescription( Type t)
      {
         if ( t == typeof ( MultiLineLegendBuilder))
            return LegendBuilders_Resources.MultiLineLegendBuilder;
         if ( t == typeof ( BostonGridBuilder))
            return LegendBuilders_Resources.BostonGridBuilder;
         if ( t == typeof ( HistogrammBuilder))
            return LegendBuilders_Resources.HistogrammBuilder;
         if ( t == typeof ( ChartSizeLegendBuilder))
            return LegendBuilders_Resources.ChartSizeLegendBuilder;
         return "Unbenannt";
      }

      /// <summary>
      /// Unknown types get the common error resource rather than null.
      /// </summary>
      public static string GetXamlImageContent( Type t)
      {
         if ( t == typeof ( MultiLineLegendBuilder))
            return Resources.MultiLineLegendBuilderXaml;
         if ( t == typeof ( BostonGridBuilder))
            return Resources.BostonGridBuilderXaml;
         if ( t == typeof ( HistogrammBuilder))
            return Resources.HistogrammBuilderXaml;
         if ( t == typeof ( ChartSizeLegendBuilder))
            return Resources.ChartSizeLegendBuilderXaml;
         return BriveVik.Common.Resources.Error;
      }

      public static IIconProvider GetIconProvider( Type t)
      {
         // Content is null here only if a resource lookup itself returns null, because unknown
         // types already map to the error content.
         string content = GetXamlImageContent( t);
         return content == null ? null : new XamlImageIconProvider( content);
      }

      public static string GetXamlImageContent( EditedFeature ef)
      {
         switch ( ef)
         {
            case EditedFeature.Farbe:
               return Resources.FarblegendeXaml;
            case EditedFeature.Größe:
               return Resources.GroessenlegendeXaml;
            case EditedFeature.Symbol:
               return Resources.SymbollegendeXaml;
            case EditedFeature.Summenlinie:
               return Resources.KombinierteLegendeXaml;
            default:
               // Any value other than the four listed maps to null, so
               // GetIconProvider(EditedFeature) returns null for it too.
               return null;
         }
      }

      public static IIconProvider GetIconProvider( EditedFeature ef)
      {
         string content = GetXamlImageContent( ef);
         return content == null ? null : new XamlImageIconProvider( content);
      }

      /// <summary>
      /// Only ChartSizeLegendBuilder reports no sorting; every other type, including unknown ones,
      /// returns true.
      /// </summary>
      public static bool IsSortingSupported( Type t)
      {
         //aktuell nicht sortierbar
         if ( t == typeof ( ChartSizeLegendBuilder))
            return false;
         return true;
      }
   }
}
