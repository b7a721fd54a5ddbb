/*
 * A4 payslip with its own template under Payslip\PPS and Indonesia as the default country. It sets
 * 24 lines per page for Singapore and Indonesia and picks English or Indonesian wording through a
 * Language parameter. It reuses the base data steps and extends the base parameter set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;

namespace Lorrerex.eSolution.ePayroll.Reports.Payslip
{
    public class PayslipPPS : PayslipModal
    {
        public PayslipPPS(DataSet ds, DateTime payDate, FlexcelUtility.Country country = FlexcelUtility.Country.Indonesia) : base(ds, payDate, FlexcelUtility.ReportSize.A4, country)
        {
        }

        /// <summary>
        /// Passes the PPS key, giving 24 lines for Singapore or Indonesia A4. Under Malaysia the
        /// key is ignored and 21 applies.
        /// </summary>
        protected override int NoOfLine
        {
            get
            {
                return GetNoOfLine(this.Country, this.ReportSize, "PPS");
            }
        }

        public override string CurrentFolderName
        {
            get
            {
                return base.CurrentFolderName + @"\PPS";
            }
        }

        public override string ReportTemplateFilePathA4
        {
            get
            {
                return GetFullFolderPath + @"\Payslip_A4_SG_PPS.xls";
            }
        }
        /// <summary>
        /// Starts from the base dictionary and adds Language (E or I) and Decimal; any other
        /// language throws. PayDate is changed through the indexer because Add would throw on the
        /// existing key.
        /// </summary>
        public override Dictionary<string, string> ReportParam
        {
            get
            {
                Dictionary<string, string> Dic = base.ReportParam;
                Dic["PayDate"] = Dic["PayDate"].Replace("/", "-");
                string Language = string.Empty;
                switch (this.PrintLanguage)
                {
                    case PayslipPPS.Language.English:
                        Language = "E";
                        break;
                    case PayslipPPS.Language.Indonesian:
                        Language = "I";
                        break;
                    default:
                        throw new Exception("Language is not defined either in English or Indonesian.");
                }
                Dic.Add("Language", Language);
                Dic.Add("Decimal", FlexcelUtility.BooleanToString(this.Decimal));
                return Dic;
            }
        }
        public bool Decimal { get; set; }
        public Language PrintLanguage { get; set; }
        /// <summary>
        /// Always returns the A4 PPS template, whatever ReportSize or Country is set.
        /// </summary>
        public override string GetTemplateFilePath()
        {
            return this.ReportTemplateFilePathA4;
        }
        public enum Language
        {
            English,
            Indonesian
        }
    }
}
