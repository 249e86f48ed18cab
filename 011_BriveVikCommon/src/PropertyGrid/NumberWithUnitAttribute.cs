using System;

namespace BriveVik.Common.PropertyGrid
{
    /// <summary>
    /// Names the unit that <see cref="BriveVik.Common.TypeConverter.NumberWithUnitConverter"/> shows
    /// after a numeric property's value ("250000 Elemente", "80 %").
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public abstract class NumberWithUnitAttribute : Attribute
    {
        /// <summary>
        /// The unit text for a property of the given component type.
        /// </summary>
        public abstract string GetUnit(Type componentType);
    }

    /// <summary>
    /// A unit given as the name of a string resource of the component's resource class
    /// (<see cref="DefaultResourceClass"/>); without such a resource the name itself is the unit.
    /// </summary>
    public class NumberWithUnitResAttribute : NumberWithUnitAttribute
    {
        public NumberWithUnitResAttribute(string resourceName)
        {
            ResourceName = resourceName;
        }

        public string ResourceName { get; private set; }

        public override string GetUnit(Type componentType)
        {
            string res = componentType != null ? LTPropertyResAttribute.GetResource(componentType, ResourceName) : null;
            return string.IsNullOrEmpty(res) ? ResourceName : res;
        }
    }

    /// <summary>
    /// A unit that is the same text in every language ("%").
    /// </summary>
    public class NumberWithInvariantUnitAttribute : NumberWithUnitAttribute
    {
        public NumberWithInvariantUnitAttribute(string unit)
        {
            Unit = unit;
        }

        public string Unit { get; private set; }

        public override string GetUnit(Type componentType)
        {
            return Unit;
        }
    }
}
