/*
 * Adds an areal colorize rule to a style generator's editable templates. On execute it builds an
 * area template that fills with Brush, is filtered by an expression made from ElementKeyField and
 * ElementKeys, and is named RuleName. The new template is placed ahead of the existing areal
 * templates. StyleGenerator must also implement IEditSupport, and ServiceProvider must supply an
 * IScriptingContextProvider; otherwise execution does nothing. OnUpdate derives the enabled and
 * visible state from part of these conditions.
 */
using System;
using System.Linq;
using BriveVik.Common.CommandSupport;
using LtW = BriveVik.Drawing;
using BriveVik.Data.Common.Scripting;
using BriveVik.Maps.Layout.Styles.StyleSet.Scripting;
using System.Text;
using LtWs = BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Surrogates;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates;
using BriveVik.Common.Logging;
using System.Globalization;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Maps.Layout.Styles.StyleSet.Commands
{
   /// <summary/>
   public class CommandAddColorizeRule : Command, IServiceProviderSite
   {
      /// <summary/>
      public CommandAddColorizeRule() : base(Styles_Resources.AddColorizeRule)
      {
      }

      /// <summary/>
      public IStyleGenerator StyleGenerator { get; set; }

      /// <summary/>
      public IServiceProvider ServiceProvider { get; set; }

      /// <summary/>
      public bool ThrowIfInvalidExpression { get; set; } = true;

      /// <summary/>
      public LtW::Brush Brush { get; set; }

      /// <summary/>
      public string ElementKeyField { get; set; }

      /// <summary/>
      public string[] ElementKeys { get; set; }

      /// <summary/>
      public Type ElementKeyFieldType { get; set; }

      /// <summary/>
      public string RuleName { get; set; }

      /// <summary/>
      private IScriptingContextProvider GetScriptingContextProvider()
      {
         // Yields null when ServiceProvider is unset or lacks the service. The assert reports that
         // case, but callers still check for null, as OnExecute and OnUpdate do.
         var result = ServiceProvider?.GetService<IScriptingContextProvider>();
         TraceHelper.Assert(result != null, "Kein IScriptingContextProvider ermittelbar.");
         return result;
      }

      /// <summary/>
      private string GetFilterExpression()
      {
         // Without both a field and a key list, no filter is built and the rule gets a null
         // FilterExpression.
         if (ElementKeyField == null || ElementKeys == null)
            return null;

         var fieldType = RenderScriptingContextExpressionHelper.FieldTypes.String;
         // Any type other than string, including a null ElementKeyFieldType, is formatted as a
         // numeric field.
         if (ElementKeyFieldType != typeof(string))
         {
            fieldType = RenderScriptingContextExpressionHelper.FieldTypes.Double;
         }
         StringBuilder builder = new StringBuilder();
         // The function name follows the UI language: "Enthält" for German, "In" otherwise. With
         // keys {"A","B"} in English the result is =In(<field access>,"A;B"). An empty key array
         // gives an empty quoted string.
         var functionName = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de" ? "Enthält" : "In";
         builder.Append("=" + functionName);
         builder.Append("(");
         var fieldAccess = RenderScriptingContextExpressionHelper.FormatFieldAccess(ElementKeyField, fieldType);
         builder.Append(fieldAccess);
         builder.Append(",\"");
         var isFirstValue = true;
         foreach (var elementKey in ElementKeys)
         {
            if (!isFirstValue)
            {
               builder.Append(";");
            }
            isFirstValue = false;
            builder.Append(elementKey);
         }
         builder.Append("\")");
         return builder.ToString();
      }


      /// <summary/>
      protected override void OnExecute(CommandExecuteArgs executeArgs)
      {
         var editSupport = StyleGenerator as IEditSupport;
         var scriptingContextProvider = GetScriptingContextProvider();
         if (editSupport == null || scriptingContextProvider == null)
         {
            return;
         }
         // Snapshot of the current areal templates, taken before the new one is added.
         var oldStyles = editSupport.GetEditableStyleTemplates(StyleTypes.Areal, executeArgs.ExecutionContext).ToArray();

         var newStyle = new AreaStyleTemplate();
         var surrogate = new LtWs.AreaStyleTemplateSurrogate(newStyle, ServiceProvider);
         // The flag is copied to the surrogate before any expression is assigned through it.
         surrogate.ThrowIfInvalidExpression = ThrowIfInvalidExpression;
         newStyle.Unit = Units.Meter;
         surrogate.Fill = Brush;
         surrogate.FilterExpression = GetFilterExpression();
         newStyle.Name = RuleName;
         newStyle.MultiMatchBehaviour = MultiMatchBehaviour.Break;
         // Union yields the new template first, then the existing ones in their order, with
         // repeats dropped. The whole array is then handed back through SetEditableStyleTemplates.
         var newStyles = new[] { newStyle }.Union(oldStyles).ToArray();

         editSupport.SetEditableStyleTemplates(newStyles);
      }

      /// <summary/>
      protected override void OnUpdate(CommandUpdateArgs updateArgs)
      {
         // Visible needs only a generator. Enabled also needs a scripting context provider.
         // IEditSupport is not checked here, so an enabled command can still return early in
         // OnExecute.
         Enabled = StyleGenerator != null && GetScriptingContextProvider() != null;
         Visible = StyleGenerator != null;
      }
   }


}
