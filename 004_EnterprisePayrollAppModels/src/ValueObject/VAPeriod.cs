/*
 * Period string; for example "24/05" gives Year "24" and Month "05", while a value shorter than
 * five characters throws.
 */
namespace Enterprise.PayrollApp.Models.ValueObject
{
    public class VAPeriod
    {
        public string Value { get; set; }
        public string Month => Value.Substring(3, 2);
        public string Year => Value.Substring(0, 2);
    }
}
