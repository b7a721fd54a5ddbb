/*
 * Carries the selection for a run: employee list, year, last year as a number, current and last
 * period ranges, an add-new flag and a company code. Unset strings are null, iLastYear is 0 and
 * IsAddNew is false.
 */
#region Using Directives
using IEpayroll.Interface.IrasIr21.Models;
using System;
#endregion

namespace IEpayroll.Models.IrasIr21
{
    public class ParamModel : IParamModel
    {
        #region Public Properties

        public String sEmployeeList { get; set; }

        public String sYear { get; set; }

        public Int32 iLastYear { get; set; }

        public String sFromPeriod { get; set; }

        public String sToPeriod { get; set; }

        public String sFromLastPeriod { get; set; }

        public String sToLastPeriod { get; set; }

        public bool IsAddNew { get; set; }

        public string sCompanyCode { get; set; }
        #endregion
    }   
}
