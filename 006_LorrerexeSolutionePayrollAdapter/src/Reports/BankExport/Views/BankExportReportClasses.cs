using CrystalDecisions.CrystalReports.Engine;

namespace Lorrerex.eSolution.ePayroll.Adapters.Reports.Views
{
    /// <summary>
    /// Typed report class of the CRAll.rpt layout, created by this name; the layout itself
    /// does not ship, so the report holds what the code hands it (data, formula fields) as any ReportDocument.
    /// </summary>
    public class CRAll : ReportClass
    {
    }

    /// <summary>
    /// Typed report class of the CRBOA.rpt layout, created by this name; the layout itself
    /// does not ship, so the report holds what the code hands it (data, formula fields) as any ReportDocument.
    /// </summary>
    public class CRBOA : ReportClass
    {
    }

    /// <summary>
    /// Typed report class of the CRCHS.rpt layout, created by this name; the layout itself
    /// does not ship, so the report holds what the code hands it (data, formula fields) as any ReportDocument.
    /// </summary>
    public class CRCHS : ReportClass
    {
    }

    /// <summary>
    /// Typed report class of the CRDBS.rpt layout, created by this name; the layout itself
    /// does not ship, so the report holds what the code hands it (data, formula fields) as any ReportDocument.
    /// </summary>
    public class CRDBS : ReportClass
    {
    }

    /// <summary>
    /// Typed report class of the CRHEX_G3.rpt layout, created by this name; the layout itself
    /// does not ship, so the report holds what the code hands it (data, formula fields) as any ReportDocument.
    /// </summary>
    public class CRHEX_G3 : ReportClass
    {
    }

    /// <summary>
    /// Typed report class of the CRKPP.rpt layout, created by this name; the layout itself
    /// does not ship, so the report holds what the code hands it (data, formula fields) as any ReportDocument.
    /// </summary>
    public class CRKPP : ReportClass
    {
    }

    /// <summary>
    /// Typed report class of the CRMIZ.rpt layout, created by this name; the layout itself
    /// does not ship, so the report holds what the code hands it (data, formula fields) as any ReportDocument.
    /// </summary>
    public class CRMIZ : ReportClass
    {
    }

    /// <summary>
    /// Typed report class of the CROCBC.rpt layout, created by this name; the layout itself
    /// does not ship, so the report holds what the code hands it (data, formula fields) as any ReportDocument.
    /// </summary>
    public class CROCBC : ReportClass
    {
    }

    /// <summary>
    /// Typed report class of the CRPOSB.rpt layout, created by this name; the layout itself
    /// does not ship, so the report holds what the code hands it (data, formula fields) as any ReportDocument.
    /// </summary>
    public class CRPOSB : ReportClass
    {
    }

    /// <summary>
    /// Typed report class of the CRSWA.rpt layout, created by this name; the layout itself
    /// does not ship, so the report holds what the code hands it (data, formula fields) as any ReportDocument.
    /// </summary>
    public class CRSWA : ReportClass
    {
    }

    /// <summary>
    /// Typed report class of the CRUOB.rpt layout, created by this name; the layout itself
    /// does not ship, so the report holds what the code hands it (data, formula fields) as any ReportDocument.
    /// </summary>
    public class CRUOB : ReportClass
    {
    }

    /// <summary>
    /// Typed report class of the CRUOBY2K.rpt layout, created by this name; the layout itself
    /// does not ship, so the report holds what the code hands it (data, formula fields) as any ReportDocument.
    /// </summary>
    public class CRUOBY2K : ReportClass
    {
    }

    /// <summary>
    /// Typed report class of the CRUOB_G3INTAP.rpt layout, created by this name; the layout itself
    /// does not ship, so the report holds what the code hands it (data, formula fields) as any ReportDocument.
    /// </summary>
    public class CRUOB_G3INTAP : ReportClass
    {
    }
}
