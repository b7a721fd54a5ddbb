using System.Collections.Generic;

namespace Lorrerex.Solution.Shared
{
    /// <summary>
    /// Constants of the Solution framework: the role codes a module hands out and their names.
    /// </summary>
    public class Resource
    {
        public Resource()
        {
        }

        public static readonly Dictionary<string, string> Roles = new Dictionary<string, string>
        {
            { "admin", "Administrator" },
            { "hr", "HR" },
            { "emp", "Employee" },
            { "sup", "Supervisor" },
            { "entry", "Data Entry" }
        };
    }
}
