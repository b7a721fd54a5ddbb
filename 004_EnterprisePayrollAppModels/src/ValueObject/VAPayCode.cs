/*
 * Selectable pay code that adds a CPF type character and a Unit that defaults to 'M'.
 */
namespace Enterprise.PayrollApp.Models.ValueObject
{
    public class VAPayCode: VASearchableSingleSelectItem
    {
        public char CPF { get; set; }
        public char Unit { get; set; } = 'M';
    }
}
