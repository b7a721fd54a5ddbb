using System;

namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// The database table a business object maps to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class TableAttribute : Attribute
    {
        public TableAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }

    /// <summary>
    /// The column a property maps to, with its comma-separated flags ("DEFAULT", "AUTOINC",
    /// "AUDIT_INSERT", "AUDIT_UPDATE", "AUDIT_DELETE") and whether it is the record's key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class FieldAttribute : Attribute
    {
        public FieldAttribute(string name, string flags = "DEFAULT")
        {
            Name = name;
            Flags = flags;
        }

        public string Name { get; set; }
        public string Flags { get; set; }
        public bool IsIdentity { get; set; }
    }
}
