/*
 * Gives this namespace's entities a base type that forwards its table and key strings, or no
 * arguments, unchanged to the shared entity base.
 */
using System;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Controllers;

namespace Lorrerex.Solution.PaySlip.Entities
{
    public class BaseEntity : Lorrerex.Solution.Shared.Entities.BaseEntity
    {
        public BaseEntity(String table, String key)
            : base(table, key)
        {
        }

        /// <summary>
        /// Whatever defaults apply without a table and key are set by the shared base.
        /// </summary>
        public BaseEntity()
            : base()
        {
        }
    }
}
