/*
 * Lets a property grid pick a key from the elements of one layer of the edited object's structure.
 * The converter finds the structure through context.Instance as IStructureBound and asks the
 * derived class for the layer (BaseLayer or RootLayer). It lists the element keys that are not
 * null as standard values and maps keys to and from text. The editor shows the same keys,
 * formatted, in a drop-down list and returns the raw key that was clicked. ValueIsString decides
 * whether a key is handed out as itself or as its text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using BriveVik.Drawing.Design;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.Data;
using BriveVik.Maps.Aggregation.UI.TypeConverters;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.UI.TypeEditors
{
  /// <summary>
  /// Schlüsselauswahl aus den Elementen einer Ebene der Struktur des bearbeiteten Objekts
  /// (<see cref="IStructureBound"/>): die Ableitungen bestimmen die Ebene.
  /// </summary>
  public abstract class ZugeordnetZuConverterBase : TypeConverter
  {
    /// <summary>Ebene, aus der die Schlüssel kommen.</summary>
    protected abstract IGeographicStructure GetLayer(AggregationStructure ast);

    /// <summary>TRUE, wenn der Wert als Text (statt als Schlüsselobjekt) gespeichert wird.</summary>
    protected virtual bool ValueIsString
    {
      get { return false; }
    }

    internal static AggregationStructure GetStruktur(ITypeDescriptorContext context)
    {
      // Without a context, or with an instance that is not IStructureBound, there is no structure,
      // and the members below fall back to empty results or plain text.
      var sb = context == null ? null : context.Instance as IStructureBound;
      return sb == null ? null : sb.Struktur;
    }

    internal IEnumerable<ILayerElement> GetElements(ITypeDescriptorContext context)
    {
      var ast = GetStruktur(context);
      var layer = ast == null ? null : GetLayer(ast);
      if (layer == null || layer.Elements == null)
        return Enumerable.Empty<ILayerElement>();
      // Elements whose key is null or DBNull are left out, so they can neither be listed nor
      // matched.
      return layer.Elements.Cast<ILayerElement>().Where(el => el.Key != null && !(el.Key is DBNull));
    }

    internal string Format(ITypeDescriptorContext context, object key)
    {
      if (key == null || key is DBNull)
        return string.Empty;
      var ast = GetStruktur(context);
      var layer = ast == null ? null : GetLayer(ast);
      var agg = layer as AggregationStructure;
      // Only a layer that is itself an AggregationStructure is formatted by
      // AggregateKeyTypeConverter; other layers, and a missing structure, use Convert.ToString.
      return agg != null ? AggregateKeyTypeConverter.FormatKey(agg, key) : Convert.ToString(key);
    }

    /// <summary>
    /// Returns true even when the layer has no elements; the list is then empty.
    /// </summary>
    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return GetStruktur(context) != null;
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      var keys = GetElements(context).Select(el => ValueIsString ? (object)Convert.ToString(el.Key) : el.Key).ToArray();
      return new StandardValuesCollection(keys);
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string))
        return Format(context, value);
      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
    {
      var s = value as string;
      if (s == null)
        return base.ConvertFrom(context, culture, value);
      // An empty text clears the value: null for text-valued keys, DBNull for key objects.
      if (s.Length == 0)
        return ValueIsString ? null : (object)DBNull.Value;
      foreach (var el in GetElements(context))
      {
        // Either the formatted text or the raw key text is accepted, so both a shown entry and a
        // typed key find the element; the first match in layer order wins.
        if (Format(context, el.Key) == s || Convert.ToString(el.Key) == s)
          return ValueIsString ? (object)Convert.ToString(el.Key) : el.Key;
      }
      // Text that matches no element is rejected instead of being stored as a new key.
      throw new FormatException(s);
    }
  }

  /// <summary>Distrikt der Basisebene der Struktur.</summary>
  public class ZugeordnetZuBasisConverter : ZugeordnetZuConverterBase
  {
    protected override IGeographicStructure GetLayer(AggregationStructure ast)
    {
      return ast.BaseLayer;
    }
  }

  /// <summary>Grundbaustein (Element der Wurzelebene) der Struktur; der Wert ist der Schlüssel als Text.</summary>
  public class ZugeordnetZuRootConverter : ZugeordnetZuConverterBase
  {
    protected override IGeographicStructure GetLayer(AggregationStructure ast)
    {
      return ast.RootLayer;
    }

    protected override bool ValueIsString
    {
      get { return true; }
    }
  }

  /// <summary>
  /// Auswahlliste der Werte eines <see cref="ZugeordnetZuConverterBase"/>.
  /// </summary>
  public abstract class ZugeordnetZuEditorBase : LTTypeEditor
  {
    protected abstract ZugeordnetZuConverterBase CreateConverter();

    public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return LTTypeEditorEditStyle.DropDown;
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      // Without the Windows Forms editor service, the value is returned unchanged.
      var edSvc = provider == null ? null : provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
      if (edSvc == null)
        return value;
      var cnv = CreateConverter();
      var values = cnv.GetStandardValues(context).Cast<object>().ToList();
      using (var list = new ListBox())
      {
        list.BorderStyle = BorderStyle.None;
        list.IntegralHeight = true;
        // Sized for 1 to 12 rows: 30 keys give 12 rows plus 4 pixels, and an empty list still gets
        // 1 row.
        list.Height = Math.Min(12, Math.Max(1, values.Count)) * list.ItemHeight + 4;
        foreach (var v in values)
          list.Items.Add(cnv.ConvertToString(context, v));
        string current = cnv.ConvertToString(context, value);
        // IndexOf gives -1 when the current value is not among the keys, which leaves nothing
        // selected.
        list.SelectedIndex = list.Items.IndexOf(current);
        // A click closes the drop-down; DropDownControl returns only after it has closed.
        list.Click += (s, e) => edSvc.CloseDropDown();
        edSvc.DropDownControl(list);
        if (list.SelectedIndex < 0)
          return value;
        // Items were added in the order of values, so the selected index picks the raw key rather
        // than its text.
        return values[list.SelectedIndex];
      }
    }
  }

  public class ZugeordnetZuBasisEditor : ZugeordnetZuEditorBase
  {
    protected override ZugeordnetZuConverterBase CreateConverter()
    {
      return new ZugeordnetZuBasisConverter();
    }
  }

  public class ZugeordnetZuRootEditor : ZugeordnetZuEditorBase
  {
    protected override ZugeordnetZuConverterBase CreateConverter()
    {
      return new ZugeordnetZuRootConverter();
    }
  }
}
