/*
 * One radio button choice with a shown label, a string value and a disabled flag.
 */
namespace Enterprise.PayrollApp.Models.ValueObject
{
    public class RadioOption
    {
        public string Label { get; set; }
        public string Value { get; set; }
        public bool Disabled { get; set; }
    }
}
