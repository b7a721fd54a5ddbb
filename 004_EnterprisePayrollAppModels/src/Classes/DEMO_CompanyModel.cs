/*
 * Holds a company name together with three integer counts named Active, New and Exit.
 */
namespace Enterprise.PayrollApp.Models.Classes
{
    public class DEMO_CompanyModel
    {
        public string CompanyName { get; set; }
        public int Active { get; set; }
        public int New { get; set; }
        public int Exit { get; set; }
    }
}
