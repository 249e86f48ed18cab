/*
 * Keeps a static map from types to icon functions. The map is created on the first Register, and a
 * later Register for the same type replaces the earlier one. Lookups return null before any
 * registration or for an unknown type.
 */
using BriveVik.Drawing;
using System;
using System.Collections.Generic;

namespace BriveVik.Common.Graphics {

    public static class TypeIconProviders {

        private static Dictionary<Type, Func<IconProviderArgs, IImage>>
            _Items;


        public static void Register(Type t, Func<IconProviderArgs, IImage> func) {
            if(_Items == null)
                _Items = new Dictionary<Type, Func<IconProviderArgs, IImage>>();
            _Items[t] = func;
        }

        public static IImage GetTypeIcon(Type t, IconProviderArgs args) {
            if(_Items == null)
                return null;
            // Matching is by exact Type key, so a registration for a base type is not found for a
            // derived type.
            if(!_Items.TryGetValue(t, out var icon))
                return null;

            return icon(args);
        }

        public static IIconProvider GetTypeIconProvider(Type t) {
            if(_Items == null)
                return null;
            if(!_Items.TryGetValue(t, out var icon))
                return null;

            // The returned provider calls the function again on every GetIcon, so icons are not
            // cached here.
            return new StaticImageIconProvider(icon);
        }
    }
}
