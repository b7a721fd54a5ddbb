/*
 * A group code paired with an allowance code, the same pairing GetAllowCodeByGroupCode reads from
 * GROUPCODE_SETUP as plain strings.
 */
using Lorrerex.eSolution.ePayroll.DormeLio.Core;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Model
{
   public class GroupCodeModel : BaseEntity
    {
        public int ID { get; set; }
        public string GROUP_CODE { get; set; }
        public string ALLOW_CODE { get; set; }
    }
}
