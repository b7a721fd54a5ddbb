/*
 * Pairs a tax code string with its line type and a category string, with no logic.
 */
using Lorrerex.Enterprise.Epayroll.IRAS.ValueObjects;

namespace Lorrerex.Enterprise.HRMS.Reports.Dtos
{

    public class TaxCodeDto
    {
        public string Code { get; set; }
        public TaxLineType LineType { get; set; }
        public string Category {  get; set; } 
    }

}
