using System;
using System.CodeDom;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.Reflection;

namespace BriveVik.Common.Controls.Design
{
  /// <summary>
  /// This serializer is able to serialize properties which get and set an object of a string resource.
  /// 
  /// For example: If you set this property to "global::System.Windows.Forms.SystemStrings.OK" then
  /// you get as generated code "SystemStrings.OK" and this is serialized as well.
  /// Normally it would be serialized simply as "OK"
  /// 
  /// You can always "RESET" the value to get back the normal behaviour.
  /// </summary>
  public abstract class ResourceStringPreservingCodeDomSerializer : CodeDomSerializer
  {
    /// <summary>
    /// Returns the name of the property which is used to save the name
    /// </summary>
    /// <returns></returns>
    protected abstract string GetPreservedResourceName();

    /// <summary>
    /// The base type of the serializer
    /// </summary>
    /// <returns></returns>
    protected abstract Type GetSerializedType();

    /// <summary>
    /// Ctor
    /// </summary>
    public ResourceStringPreservingCodeDomSerializer()
      : base()
    {
    }

    /// <summary>
    /// Returns the name of the property which is used to save the name
    /// </summary>
    public string PropertyNamePreserveResource
    {
      get
      {
        return GetPreservedResourceName();
      }
    }


    /// <summary>
    /// Returns the serializer of the base class, if there is any defined
    /// </summary>
    /// <param name="manager"></param>
    /// <returns></returns>
    CodeDomSerializer GetBaseSerializer(IDesignerSerializationManager manager)
    {
      // This looks up the serializer registered for the base type of the serialized type. It can
      // be null, in which case the default CodeDom behaviour is used.
      CodeDomSerializer baseSerializer = manager.GetSerializer(GetSerializedType().BaseType, typeof(CodeDomSerializer)) as CodeDomSerializer;
      return baseSerializer;
    }

    /// <summary>
    /// Deserialisiert das Code-Dom-Objekt aus der Ressource und verknüpft diese Ressource mit dem Objekt für die Serialisierung
    /// </summary>
    /// <param name="manager"></param>
    /// <param name="codeObject"></param>
    /// <returns></returns>
    public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
    {
      //das Ressource-Objekt laden aus dem Codedom

      string resourceName = null;
      string resourceType = null;
      string resourceProperty = null;

      if (codeObject is CodeStatementCollection)
      {
        CodeStatementCollection coll = (CodeStatementCollection)codeObject;

        foreach (object objStat in coll)
        {
          CodeAssignStatement castat = objStat as CodeAssignStatement;

          if (castat != null && castat.Left is CodePropertyReferenceExpression)
          {
            CodePropertyReferenceExpression lft = (CodePropertyReferenceExpression)castat.Left;

            // Only the assignment to the preserving property is examined. Other statements pass
            // through to the base serializer unchanged.
            if (lft.PropertyName == this.PropertyNamePreserveResource)
            {
              //Falls es ein Property-Aufruf ist, so ist dies im Standardfall ein Aufruf folgender Form:
              //global::System.Windows.Forms.SystemStrings.OK
              //Dabei ist global::System.Windows.Forms.SystemStrings.OK ein PropertyReference mit einem TypeReference darin und dem Property
              CodePropertyReferenceExpression right = castat.Right as CodePropertyReferenceExpression;
              // This matches a static property read of the form Type.Property. The type
              // reference's BaseType gives the type name without the global:: prefix, which is
              // added below.
              CodeTypeReferenceExpression te = right?.TargetObject as CodeTypeReferenceExpression;
              if (right != null && te != null)
              {
                //the full name
                resourceName = string.Format("global::{0}.{1}", te.Type.BaseType, right.PropertyName);

                resourceType = te.Type.BaseType;//global::System.Windows.Forms.SystemStrings";
                resourceProperty = right.PropertyName;//"OK"
              }

              CodeSnippetExpression rightSnippet = castat.Right as CodeSnippetExpression;
              if (rightSnippet != null)
              {
                // A snippet written earlier by Serialize starts with "global::". Any other snippet
                // is ignored, and the property stays unchanged.
                if (rightSnippet.Value.StartsWith("global::"))
                {
                  //in this case simply take that startring as resource name
                  resourceName = rightSnippet.Value;
                  // This splits at the last dot. For example, "global::A.B.OK" gives type
                  // "global::A.B" and property "OK". With no dot after the start, type and
                  // property stay null.
                  int i = resourceName.LastIndexOf('.');
                  if (i > 0)
                  {
                    resourceType = resourceName.Substring(0, i);
                    resourceProperty = resourceName.Substring(i + 1);
                  }
                }
              }
            }
          }
        }
      }

      //Die Deserialisierung normal ausführen
      object result = null;
      // Normal deserialization runs first, so the preserved name is set on the finished object and
      // is not overwritten.
      CodeDomSerializer baseSerializer = GetBaseSerializer(manager);
      if (baseSerializer != null)
        result = baseSerializer.Deserialize(manager, codeObject);
      else
        result = base.Deserialize(manager, codeObject);

      if (result != null)
      {
        //set back the resource name in the property object, if there is any
        PropertyInfo pi = result.GetType().GetProperty(PropertyNamePreserveResource);
        // The resource name is set only if the object has the property and a reference was found.
        // Otherwise the deserialized value is left as is.
        if (pi != null && resourceName != null)
        {
          pi.SetValue(result, resourceName, null);

          // Derived serializers can resolve the type and property here to assign the real value.
          AfterSetObjectValue(result, resourceType, resourceProperty);
        }
      }

      return result;
    }

    /// <summary>
    /// Can be overridden to support direct assigned object values in serialization
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="resourceType"></param>
    /// <param name="resourceProperty"></param>
    protected virtual void AfterSetObjectValue(object obj, string resourceType, string resourceProperty)
    {
    }

    /// <summary>
    /// Serializes a property with the resource name which is preserved while serialization
    /// </summary>
    /// <param name="manager"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public override object Serialize(IDesignerSerializationManager manager, object value)
    {
      string aufrufString = null;

      //Lese den String, welche die Ressource darstellt, falls eine zugewiesen ist im PreservRessourceProperty
      if (value != null)
      {
        PropertyInfo pi = value.GetType().GetProperty(PropertyNamePreserveResource);
        if (pi != null)
        {
          // Only values starting with "global::" are treated as resource references. Other strings
          // keep the normal serialization.
          string resAufruf = pi.GetValue(value, null) as string;
          if (resAufruf != null && resAufruf.StartsWith("global::"))
          {
            aufrufString = resAufruf;
          }
        }
      }

      object result = null;

      //falls der Serializer der Basisklasse existiert, diesen nutzen
      CodeDomSerializer baseSerializer = GetBaseSerializer(manager);
      // The base serialization produces the statements first, and then only the right-hand side of
      // the preserving property's assignment is replaced.
      if (baseSerializer != null)
        result = baseSerializer.Serialize(manager, value);
      else
        result = base.Serialize(manager, value);

      //Nun die Codestatements im Code-DOM-Objekt holen und den herausren, der das Ressource-Property setzt, und dort
      //durch das "ECHTE" Aufrufstring ändern
      if (result is CodeStatementCollection && aufrufString != null)
      {
        CodeStatementCollection stats = (CodeStatementCollection)result;
        foreach (object ostat in stats)
        {
          CodeAssignStatement s = ostat as CodeAssignStatement;
          if (s != null && s.Left is CodePropertyReferenceExpression)
          {
            CodePropertyReferenceExpression left = (CodePropertyReferenceExpression)s.Left as CodePropertyReferenceExpression;
            if (left != null && left.PropertyName == this.PropertyNamePreserveResource && aufrufString != null)
            {
              //then replace the right expression
              s.Right = new CodeSnippetExpression(aufrufString);
            }
          }
        }
      }

      return result;
    }
  }
}
