/*
 * Binds member reads on add-in objects for dynamic callers. BindGetMember builds one expression
 * that calls the object's TryGetMember through reflection and, when that reports no match,
 * evaluates the default binding instead.
 */
using System;
using System.Dynamic;
using System.Linq.Expressions;
using System.Reflection;

namespace Easymap.AddIn.Common.Dynamic
{
    /// <summary>
    /// Lets scripts reach child components by caption as if they were members: a member lookup
    /// first asks the object's TryGetMember (public or not, on the object's class or a base
    /// class); when that finds nothing, the ordinary member binding applies.
    /// </summary>
    internal sealed class AddInDynamicMetaObject : DynamicMetaObject
    {
        internal AddInDynamicMetaObject(Expression parameter, object value)
            : base(parameter, BindingRestrictions.Empty, value)
        {
        }

        public override DynamicMetaObject BindGetMember(GetMemberBinder binder)
        {
            // The fallback is built first so its expression can serve as the else branch and its
            // restrictions can be merged in.
            var fallback = binder.FallbackGetMember(this);
            var result = Expression.Parameter(typeof(object), "result");
            var call = Expression.Call(
                typeof(AddInDynamicMetaObject).GetMethod("InvokeTryGetMember", BindingFlags.NonPublic | BindingFlags.Static),
                Expression.Convert(Expression, typeof(object)),
                Expression.Constant(binder),
                result);
            var body = Expression.Block(
                new[] { result },
                Expression.Condition(call, result, Expression.Convert(fallback.Expression, typeof(object))));
            // The type restriction lets the runtime reuse this rule only for objects of the same
            // runtime type.
            var restrictions = BindingRestrictions.GetTypeRestriction(Expression, LimitType).Merge(fallback.Restrictions);
            return new DynamicMetaObject(body, restrictions);
        }

        /// <summary>
        /// Found by name in BindGetMember; renaming it makes that lookup return null and building
        /// the call expression fail.
        /// </summary>
        static bool InvokeTryGetMember(object target, GetMemberBinder binder, out object result)
        {
            result = null;
            // The most derived class that declares a matching TryGetMember wins; DeclaredOnly
            // makes each class check only its own methods.
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod("TryGetMember", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, new[] { typeof(GetMemberBinder), typeof(object).MakeByRefType() }, null);
                if (m == null)
                    continue;
                var args = new object[] { binder, null };
                bool found = (bool)m.Invoke(target, args);
                // The out argument comes back through the args array after the reflective call.
                result = args[1];
                return found;
            }
            return false;
        }
    }
}
