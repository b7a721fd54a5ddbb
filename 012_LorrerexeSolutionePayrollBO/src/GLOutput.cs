namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// One line of GL output data. The GL output writers find a value's column through
    /// ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), name); a name with no property
    /// here is taken as the column name itself.
    /// </summary>
    public class GLOutput
    {
        public decimal ShowDebit { get; set; }
        public decimal ShowCredit { get; set; }
        /// <summary>
        /// "D" for a debit line, "C" for a credit line.
        /// </summary>
        public string DebitCredit { get; set; } = string.Empty;
    }
}
