/*
 * Gives Iras entities a base type that passes the table and key straight to the shared base.
 */
using Lorrerex.Misc;

namespace Lorrerex.Solution.Iras.Entities
{
    public class BaseEntity : Lorrerex.Solution.Shared.Entities.BaseEntity
    {
        public BaseEntity(string table, string key)
            : base(table, key)
        { 
        }

        public BaseEntity()
        { 
        }
    }
}
