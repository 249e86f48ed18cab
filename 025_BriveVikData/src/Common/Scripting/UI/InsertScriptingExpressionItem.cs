/*
 * Models one entry in a tree of insertable scripting expressions, such as a property, method, data
 * column or operator. Each entry links to its parent, holds a list of children and can carry a
 * callback that fills those children lazily. One constructor reads display name, category, syntax,
 * help keyword and description from a property descriptor; another reads them from a method's
 * attributes. GetFunctionName walks up the parent chain to build the dotted text that gets
 * inserted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using BriveVik.Common;
using BriveVik.Common.Help;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common.Properties;

namespace BriveVik.Data.Common.Scripting.UI;

[DebuggerDisplay("DisplayName={DisplayName}, Type={GetType()}")]
public class InsertScriptingExpressionItem
{
    public InsertScriptingExpressionItem(InsertScriptingExpressionItem parent)
    {
        Items = new List<InsertScriptingExpressionItem>();
        Parent = parent;
        // Entries count as properties with order 0 until a constructor or initializer overrides
        // this.
        ItemOrder = 0;
        CategoryOrder = 0;
        IsProperty = true;
    }

    public InsertScriptingExpressionItem(InsertScriptingExpressionItem parent, LtPropertySpecPropertyDescriptor pd)
        : this(parent)
    {
        PropertyDescriptor = pd;
        DisplayName = PropertyDescriptor.DisplayName;
        Category = PropertyDescriptor.Category;
        if (CategoryThisAttribute.IsSet(pd))
        {
            // Wenn es in dieser Klasse definiert ist und Resourcendefinitionen gibt,
            // wird es im Parent angezeigt;
            // dann darf Category nicht angezeigt werden!
            Category = null;
        }
        ItemOrder = PropertyDescriptor.Order;

        if (!string.IsNullOrEmpty(Category))
        {
            // Leading tabs in a category encode its order: "\t\tFoo" gives CategoryOrder 2 and
            // Category "Foo".
            CategoryOrder = Category.Where(s => s == '\t').Count();
            Category = Category.TrimStart('\t');
        }

        var syntaxAttribute = SyntaxAttribute.GetSyntaxAttribute(PropertyDescriptor.Attributes);
        if (syntaxAttribute != null)
            Syntax = syntaxAttribute.Syntax;

        var helpAttribute = PropertyDescriptor.Attributes.OfType<LTHelpAttribute>().FirstOrDefault();
        if (helpAttribute != null) HelpKeyword = helpAttribute.HelpKeyword;

        Name = PropertyDescriptor.Name;
        Description = PropertyDescriptor.Description;
        // Descriptors wrapping a MethodPropertyDescriptor stand for methods, so such items are not
        // properties and GetFunctionName appends "()" when they have no syntax.
        IsProperty = !(PropertyDescriptor.BasePropertyDescriptor is ScriptingTypeDescriptionProvider.ScriptingTypeDescriptor.MethodPropertyDescriptor);
    }

    public InsertScriptingExpressionItem(InsertScriptingExpressionItem parent, MethodInfo methodInfo)
        : this(parent)
    {
        var attributes = Attribute.GetCustomAttributes(methodInfo);
        var syntax = SyntaxAttribute.GetSyntaxAttribute(attributes);
        var category = Attribute.GetCustomAttribute(methodInfo, typeof(CategoryAttribute)) as CategoryAttribute;

        // The syntax text doubles as display name; without a SyntaxAttribute both stay null.
        DisplayName = syntax?.Syntax;
        if (category != null && !(category is CategoryThisAttribute))
            Category = category.Category;
        // A CategoryResAttribute is resolved against the method's declaring type and replaces any
        // category set just above.
        if (category is CategoryResAttribute)
        {
            Category = ((CategoryResAttribute)category).GetCategory(methodInfo.DeclaringType);
        }
        Syntax = DisplayName;

        LTHelpAttribute helpAttribute = Attribute.GetCustomAttribute(methodInfo, typeof(LTHelpAttribute)) as LTHelpAttribute;
        if (helpAttribute != null)
            HelpKeyword = helpAttribute.HelpKeyword;

        Name = methodInfo.Name;
        DescriptionAttribute description = Attribute.GetCustomAttribute(methodInfo, typeof(DescriptionAttribute)) as DescriptionAttribute;
        Description = description == null ? null : description.Description;
        IsProperty = false;
    }

    public InsertScriptingExpressionItem Parent { get; set; }
    public LtPropertySpecPropertyDescriptor PropertyDescriptor { get; set; }

    public string DisplayName { get; set; }
    public string Category { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string Syntax { get; set; }
    public bool IsProperty { get; set; }
    public ScriptingExpressionItemTypes ScriptingExpressionItemType { get; set; }
    public int CategoryOrder { get; set; }
    public int ItemOrder { get; set; }
    public string HelpKeyword { get; set; }

    public List<InsertScriptingExpressionItem> Items { get; private set; }
    /// <summary>
    /// PendingFillItems and FillItems let children be generated only when the entry is expanded;
    /// the callback fills the list it receives.
    /// </summary>
    public bool PendingFillItems { get; set; }
    public Action<List<InsertScriptingExpressionItem>> FillItems { get; set; }

    public bool IsClass => PropertyDescriptor != null && PropertyDescriptor.PropertyType.IsClass;

    public string GetFunctionName()
    {
        return GetFunctionName(this);
    }

    public static string GetFunctionName(InsertScriptingExpressionItem item)
    {
        return GetFunctionName(item, item.Syntax);
    }

    public static string GetFunctionName(InsertScriptingExpressionItem item, string syntax)
    {
        // Example: a method item named "Foo" with no syntax, under a parent with Syntax "Doc",
        // yields "Doc.Foo()". A supplied syntax is used verbatim, without parentheses. Each
        // ancestor contributes its Syntax, or its Name if the syntax is empty.
        string q = string.IsNullOrEmpty(syntax) ? item.Name : syntax;
        if (string.IsNullOrEmpty(syntax) && !item.IsProperty)
        {
            q += "()";
        }
        while (item.Parent != null)
        {
            item = item.Parent;
            string s = string.IsNullOrEmpty(item.Syntax) ? item.Name : item.Syntax;
            q = s + "." + q;
        }
        return q;
    }
}
