using System;

namespace Lorrerex.Misc.Attributes
{
    /// <summary>
    /// The database column an entity property stands for ([Field("EMPCODE")]); the Solution
    /// framework fills entities from table rows and builds their insert/update statements by it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class FieldAttribute : Attribute
    {
        public FieldAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
