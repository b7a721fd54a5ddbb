/*
 * Parameter bag with no fixed meaning for its slots: a tax percent, log-on year and month, a file
 * name, and eight DateTime, ten string and five int slots. ApiPayload extends it. Unset DateTime
 * slots hold DateTime.MinValue and unset ints hold 0, so an absent value looks like a real one.
 */
namespace Enterprise.PayrollApp.Common.Dto;

public class UIModel
{
    public decimal TaxPercent { get; set; }
    public int LogOnYear { get; set; }
    public int LogOnMonth { get; set; }
    public string FileName { get; set; }
    public DateTime DtParam6 { get; set; }
    public DateTime DtParam5 { get; set; }
    public DateTime DtParam4 { get; set; }
    public DateTime DtParam3 { get; set; }
    public DateTime DtParam2 { get; set; }
    public DateTime DtParam1 { get; set; }
    public string StringParam10 { get; set; }
    public string StringParam9 { get; set; }
    public string StringParam8 { get; set; }
    public string StringParam7 { get; set; }
    public string StringParam6 { get; set; }
    public string StringParam5 { get; set; }
    public string StringParam4 { get; set; }
    public string StringParam3 { get; set; }
    public string StringParam2 { get; set; }
    public string StringParam1 { get; set; }
    public int IntParam5 { get; set; }
    public int IntParam4 { get; set; }
    public int IntParam3 { get; set; }
    public int IntParam2 { get; set; }
    public int IntParam1 { get; set; }
    public DateTime DtParam7 { get; set; }
    public DateTime DtParam8 { get; set; }   
    
}
