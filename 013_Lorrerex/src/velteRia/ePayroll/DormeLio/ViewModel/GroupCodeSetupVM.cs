/*
 * One pairing of a group code with an allowance code, identified by an integer Id.
 */
namespace Lorrerex.eSolution.ePayroll.DormeLio.ViewModel
{
    public class GroupCodeSetupVM
    {
        public int Id { get; set; }
        public string GroupCode { get; set; }
        public string AllowCode { get; set; }
    }
}
