using System;

namespace Lorrerex.Helper.ObjectModel
{
    /// <summary>
    /// Names the table column a property is filled from (see HelperExtensions.ToClass/ToList).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class FieldAttribute : Attribute
    {
        public FieldAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }
}
