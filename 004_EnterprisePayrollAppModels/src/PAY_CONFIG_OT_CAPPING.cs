/*
 * Entity mapped to the table PAY.PAY_CONFIG_OT_CAPPING and declared outside any namespace; each
 * row holds a wage band, a fixed rate, a conversion wage and a company Guid.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

[Table("PAY_CONFIG_OT_CAPPING", Schema = "PAY")]
public class PAY_CONFIG_OT_CAPPING
{
    public int ID { get; set; }
    public int CODE { get; set; }
    public int FORMULA_CODE { get; set; }
    public decimal FROM_WAGES { get; set; }
    public decimal TO_WAGES { get; set; }
    public decimal FIXED_RATES { get; set; }
    public decimal CONVERSION_WAGES { get; set; }
    public Guid COM_ID { get; set; }
}
