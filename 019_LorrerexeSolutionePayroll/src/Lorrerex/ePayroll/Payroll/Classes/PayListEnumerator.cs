/*
 * Declares an empty PayListEnumerator class with only a parameterless constructor.
 */
namespace Lorrerex.ePayroll.Payroll.Classes
{
    public class PayListEnumerator
    {
        public PayListEnumerator() {
        }
    }
}
