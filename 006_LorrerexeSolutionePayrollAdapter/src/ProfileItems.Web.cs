// The report selections of the profile items that only the ePayroll web application's copies
// (019 src/Class/PayhisProfileItem.cs, PayrollProfileItem.cs, ReportWriterProfileItem.cs) held, joined here
// so that one copy of each item serves the adapters and the pages.
using System;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayhisProfileItem
    {
        private string sSection;
        private string sMultiCurrency;
        private double dOTwage;
        private string sCustomizeCompany;
        private string _printRemark;
        private string _showCPFEEERPercent;
        private string employer_cpf;
        private double cpfempee_percent;
        private double cpfemper_percent;

        public string CustomizeCompany
        {
            get { return sCustomizeCompany; }
            set { sCustomizeCompany = value; }
        }

        public string Section
        {
            get { return sSection; }
            set { sSection = value; }
        }

        public string MultiCurrency
        {
            get { return sMultiCurrency; }
            set { sMultiCurrency = value; }
        }

        public string PrintRemark
        {
            get
            {
                return _printRemark;
            }
            set
            {
                _printRemark = value;
            }
        }

        public string ShowCPFEEERPercent
        {
            get
            {
                return _showCPFEEERPercent;
            }
            set
            {
                _showCPFEEERPercent = value;
            }
        }

        //CPF EE and ER %
        public string EMPLOYER_CPF
        {
            get { return employer_cpf; }
            set { employer_cpf = value; }
        }

        public double CPFEMPEE_PERCENT
        {
            get { return cpfempee_percent; }
            set { cpfempee_percent = value; }
        }

        public double CPFEMPER_PERCENT
        {
            get { return cpfemper_percent; }
            set { cpfemper_percent = value; }
        }

        //OT wage setting to be consistent with payprofwage.PCODE_DESCR, not fixed 1.5 or 2.0 now
        public double OTwage
        {
            get { return dOTwage; }
            set { dOTwage = value; }
        }

    }

    public partial class PayrollProfileItem
    {
        private string sCstFromTo;
        private string reportType;
        private string reportFormat;

        public string CstFromTo
        {
            get { return sCstFromTo; }
            set { sCstFromTo = value; }
        }

        public string ReportType
        {
            get { return reportType; }
            set { reportType = value; }
        }

        public string ReportFormat
        {
            get { return reportFormat; }
            set { reportFormat = value; }
        }

    }

    public partial class ReportWriterProfileItem
    {
        private string sCUserId;
        private string sDisplayHeader;
        private string _UserDefineField2;
        private string sOrderbySeq;
        private string _includeDataBeforeHired;
        private string _printAllEmployees;
        private string _printRemark;

        public string CUserId
        {
            get { return sCUserId; }
            set { sCUserId = value; }
        }

        public string DisplayHeader
        {
            get { return sDisplayHeader; }
            set { sDisplayHeader = value; }
        }

        public string IncludeDataBeforeHired
        {
            get
            {
                return _includeDataBeforeHired;
            }
            set
            {
                _includeDataBeforeHired = value;
            }
        }

        public string OrderbySeq
        {
            get { return sOrderbySeq; }
            set { sOrderbySeq = value; }
        }

        public string PrintAllEmployees
        {
            get
            {
                return _printAllEmployees;
            }
            set
            {
                _printAllEmployees = value;
            }
        }

        public string PrintRemark
        {
            get
            {
                return _printRemark;
            }
            set
            {
                _printRemark = value;
            }
        }

        public string UserDefineField2
        {
            get { return _UserDefineField2; }
            set { _UserDefineField2 = value; }
        }

    }
}
