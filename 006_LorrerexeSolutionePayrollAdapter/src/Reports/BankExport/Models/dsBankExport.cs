/*
 * Declares dsBankExport, whose only member is an empty private nested class.
 */
namespace Lorrerex.eSolution.ePayroll.Adapters.Reports.Models
{
    public class dsBankExport
    {
        private class dtKPPDataTable
        {
        }
    }
}
