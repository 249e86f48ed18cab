/*
 * Builds the insertable-expression tree for a type and a context object, filtered by
 * TextMakroToolStripOptions flags. Data-source columns come first when requested. Then come the
 * LtPropertySpecPropertyDescriptor entries that ScriptingTypeDescriptionProvider reports for the
 * type, which include methods exposed as descriptors. Class-typed members recurse into their
 * current values, either at once or, with delayedExpand, through a FillItems callback run later.
 * Only at root level can fixed operator and constant entries be appended.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common.Linq;
using BriveVik.Data.Common.Properties;

namespace BriveVik.Data.Common.Scripting.UI;

public static class InsertScriptingExpressionItemHelper
{
    public static void GenerateItems(List<InsertScriptingExpressionItem> items, InsertScriptingExpressionItem parent, Type t, object context, TextMakroToolStripOptions options, bool delayedExpand)
    {
        var dataSource = context as IDynamicDataSource;
        // Column entries need both an IDynamicDataSource context and the ShowColumns flag; hidden
        // properties of its typed list are filtered out.
        if (dataSource != null && ((options & TextMakroToolStripOptions.ShowColumns) == TextMakroToolStripOptions.ShowColumns))
        {
            var columns = dataSource.TypedList.GetItemProperties(null).Cast<PropertyDescriptor>().NotHidden();
            foreach (PropertyDescriptor propertyDescriptor in columns)
            {
                // Column syntax wraps the column name in brackets, so a column Price is inserted
                // as "[Price]".
                InsertScriptingExpressionItem itemSub = new InsertScriptingExpressionItem(parent)
                {
                    Category = Resources.Datenspalten,
                    Name = propertyDescriptor.Name,
                    DisplayName = propertyDescriptor.DisplayName,
                    Description = string.Format(Resources.FmtSpalte, propertyDescriptor.DisplayName),
                    Syntax = "[" + propertyDescriptor.Name + "]",
                    IsProperty = true,
                    ScriptingExpressionItemType = ScriptingExpressionItemTypes.Expression
                };
                // Children go into the parent's Items; only root-level entries go into the
                // caller's list.
                if (parent != null)
                    parent.Items.Add(itemSub);
                else
                    items.Add(itemSub);
            }
        }

        var descriptionProvider = new ScriptingTypeDescriptionProvider(t);
        var typeDescriptor = descriptionProvider.GetTypeDescriptor(t, context);
        foreach (PropertyDescriptor propertyDescriptor in typeDescriptor.GetProperties())
        {
            // Only this descriptor type is usable, because the item constructor needs one.
            if (!(propertyDescriptor is LtPropertySpecPropertyDescriptor))
                continue;

            InsertScriptingExpressionItem item = new InsertScriptingExpressionItem(parent, (LtPropertySpecPropertyDescriptor)propertyDescriptor);
            // Properties need ShowProperties and methods need ShowMethods. Otherwise the
            // descriptor is skipped together with its expansion; for example, a method with only
            // ShowProperties set reaches the inner continue.
            if (!(item.IsProperty && ((options & TextMakroToolStripOptions.ShowProperties) != TextMakroToolStripOptions.ShowProperties)))
            {
                if (item.IsProperty || ((options & TextMakroToolStripOptions.ShowMethods) == TextMakroToolStripOptions.ShowMethods))
                {
                    if (parent != null)
                        parent.Items.Add(item);
                    else
                        items.Add(item);
                }
                else continue;
            }
            else continue;


            // ExpressionContentAttribute marks string members whose value is itself the expression
            // text, so that value replaces Name and Syntax. Text content also switches the item
            // type to Text.
            var exprType = ExpressionContentAttribute.GetExpressionContentType(propertyDescriptor.Attributes);
            if (exprType != ExpressionContentTypes.None)
            {
                TraceHelper.Assert(propertyDescriptor.PropertyType == typeof (string));
                item.Syntax = item.Name = propertyDescriptor.GetValue(context)?.ToString();
                if (exprType == ExpressionContentTypes.Text)
                    item.ScriptingExpressionItemType = ScriptingExpressionItemTypes.Text;
            }

            // With CompileTimeTypeEvaluationAttribute, the type to expand is taken from the
            // current value's GetType(), and a null value stops expansion.
            bool useCompileTimeType = !propertyDescriptor.Attributes.OfType<CompileTimeTypeEvaluationAttribute>().IsEmpty();

            // Expansion applies to class types other than string and object, or whenever the
            // attribute forces it.
            bool doGenerate = propertyDescriptor.PropertyType.IsClass && propertyDescriptor.PropertyType != typeof(string) && propertyDescriptor.PropertyType != typeof(object);
            if ((propertyDescriptor.PropertyType != null) && (doGenerate || useCompileTimeType))
            {
                // The member's value on the current context becomes the context of the child
                // level.
                var contextValue = propertyDescriptor.GetValue(context);
                Type newType = propertyDescriptor.PropertyType;
                if (useCompileTimeType)
                    newType = contextValue?.GetType();
                if (newType != null)
                {
                    if (!delayedExpand)
                    {
                        // Children are attached to item.Items because item is passed as the
                        // parent.
                        GenerateItems(items, item, newType, contextValue, options, delayedExpand);
                    }
                    else
                    {
                        // With delayedExpand, the closure captures item, type, value and options,
                        // so a later FillItems call generates the same children as immediate
                        // expansion would.
                        item.PendingFillItems = true;
                        item.FillItems = (_items) =>
                                             {
                                                 GenerateItems(_items, item, newType, contextValue, options, delayedExpand);
                                             };
                    }
                }
            }
        }

        bool addDefaultMethods = ((options & TextMakroToolStripOptions.AppendDefaultMethods) == TextMakroToolStripOptions.AppendDefaultMethods);
        // Default operators and constants are added only at root level and only when
        // AppendDefaultMethods is set.
        if (parent == null && addDefaultMethods)
        {
            // The IIF placeholder wording follows the UI language: German placeholders for "de",
            // English ones otherwise.
            if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de")
            {
                // CategoryOrder 98 here, and 99 for the empty string, set these categories apart
                // from the default order 0.
                items.Add(new InsertScriptingExpressionItem(parent) { Category = Resources.Cat_Operatoren, Name = "IIF", DisplayName = Resources.O_IIF, Syntax = "IIF(«bedingung», «wahr», «falsch»)", CategoryOrder = 98, IsProperty = false });
            }
            else
            {
                items.Add(new InsertScriptingExpressionItem(parent) { Category = Resources.Cat_Operatoren, Name = "IIF", DisplayName = Resources.O_IIF, Syntax = "IIF(«condition», «true», «false»)", CategoryOrder = 98, IsProperty = false });
            }

            items.Add(new InsertScriptingExpressionItem(parent) { Category = Resources.Cat_Operatoren, Name = "<", DisplayName = "<", Syntax = "<", IsProperty = false });
            items.Add(new InsertScriptingExpressionItem(parent) { Category = Resources.Cat_Operatoren, Name = ">", DisplayName = ">", Syntax = ">", IsProperty = false });
            items.Add(new InsertScriptingExpressionItem(parent) { Category = Resources.Cat_Operatoren, Name = "<>", DisplayName = "<>", Syntax = "<>", IsProperty = false });
            items.Add(new InsertScriptingExpressionItem(parent) { Category = Resources.Cat_Operatoren, Name = "=", DisplayName = "=", Syntax = "=", IsProperty = false });
            items.Add(new InsertScriptingExpressionItem(parent) { Category = Resources.Cat_Operatoren, Name = ">=", DisplayName = ">=", Syntax = ">=", IsProperty = false });
            items.Add(new InsertScriptingExpressionItem(parent) { Category = Resources.Cat_Operatoren, Name = "<=", DisplayName = "<=", Syntax = "<=", IsProperty = false });
            items.Add(new InsertScriptingExpressionItem(parent) { Category = Resources.Cat_Operatoren, Name = "+", DisplayName = "+", Syntax = "+", IsProperty = false });
            items.Add(new InsertScriptingExpressionItem(parent) { Category = Resources.Cat_Operatoren, Name = "-", DisplayName = "-", Syntax = "-", IsProperty = false });
            items.Add(new InsertScriptingExpressionItem(parent) { Category = Resources.Cat_Operatoren, Name = "/", DisplayName = "/", Syntax = "/", IsProperty = false });
            items.Add(new InsertScriptingExpressionItem(parent) { Category = Resources.Cat_Operatoren, Name = "*", DisplayName = "*", Syntax = "*", IsProperty = false });
            items.Add(new InsertScriptingExpressionItem(parent) { Category = Resources.Cat_Operatoren, Name = "^", DisplayName = "^", Syntax = "^", IsProperty = false });

            // Constants insert localized resource text as syntax, while Name keeps the invariant
            // keyword.
            items.Add(new InsertScriptingExpressionItem(parent) { Category = Resources.Cat_Konstanten, Name = "true", DisplayName = Resources.C_True, Syntax = Resources.C_True, IsProperty = false });
            items.Add(new InsertScriptingExpressionItem(parent) { Category = Resources.Cat_Konstanten, Name = "false", DisplayName = Resources.C_False, Syntax = Resources.C_False, IsProperty = false });
            items.Add(new InsertScriptingExpressionItem(parent) { Category = Resources.Cat_Konstanten, Name = "null", DisplayName = Resources.C_Null, Syntax = Resources.C_Null, IsProperty = false });
            items.Add(new InsertScriptingExpressionItem(parent) { Category = Resources.Cat_Text, Name = "\"\"", DisplayName = Resources.C_EmptyString, Syntax = "\"\"", CategoryOrder = 99, IsProperty = false });
        }
    }

}
