/*
 * Holds a connection string and an optional factory type, and round-trips them through a single
 * string made of the assembly-qualified type name, a '#', and the connection string.
 */
using System;

namespace BriveVik.Maps.Providers.SpecialSupports
{
    public class AdditionalLayersProposalResult
    {
        public AdditionalLayersProposalResult(string connectionString, Type customFactoryType = null)
        {
            this.ConnectionString = connectionString;
            this.CustomFactoryType = customFactoryType;
        }

        public string ConnectionString { get; private set; }
        public Type CustomFactoryType { get; private set; }

        public override string ToString()
        {
            return (CustomFactoryType?.AssemblyQualifiedName ?? string.Empty)
                + "#" + ConnectionString;
        }

        public static AdditionalLayersProposalResult FromString(string s)
        {
            if (s == null)
                throw new ArgumentNullException("s");
            // Splitting into at most two parts keeps any '#' inside the connection string; for
            // example, A#B#C gives type name A and connection string B#C.
            var items = s
                .Split(new[] { '#' }, 2);

            if (items.Length < 2)
                throw new ArgumentException("Invalid format for AdditionalLayersProposalResult string", "s");

            // An empty prefix means no factory type; Type.GetType returns null for a name it
            // cannot resolve, so an unknown type also ends up as null.
            var factoryType = string.IsNullOrEmpty(items[0])
                ? null
                : Type.GetType(items[0]);

            return new AdditionalLayersProposalResult(items[1], factoryType);
        }
    }
}
