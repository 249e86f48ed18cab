/*
 * Keeps a static map from Type to an icon function, which is created on the first Register call.
 * Lookups return null until something is registered or when the type has no entry.
 */
using BriveVik.Drawing;
using BriveVik.Resources;
using System;
using System.Collections.Generic;

namespace BriveVik.Common.Graphics
{


    public static class TypeIconProviders
    {

        private static Dictionary<Type, Func<IconProviderArgs, IImage>> _Items;

        public static void Register(Type t, Func<IconProviderArgs, IImage> func)
        {
            if (_Items == null)
                _Items = new Dictionary<Type, Func<IconProviderArgs, IImage>>();

            // Registering the same type again replaces its earlier function.
            _Items[t] = func;

        }


        public static IImage GetTypeIcon(Type t, IconProviderArgs args)
        {
            if (_Items == null)
                return null;

            Func<IconProviderArgs, IImage> func;
            // Only an exact Type key matches; base types and interfaces are not searched.
            if (!_Items.TryGetValue(t, out func))
                return null;

            return func(args);
        }

        public static IIconProvider GetTypeIconProvider(Type t)
        {
            if (_Items == null)
                return null;

            Func<IconProviderArgs, IImage> func;
            if (!_Items.TryGetValue(t, out func))
                return null;

            // The provider wraps the registered function, so its Image property is null.
            return new StaticImageIconProvider(func);
        }





    }
}
