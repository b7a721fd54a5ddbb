/*
 * Builds the data tables for a payslip report laid out on an A4 Singapore template and hands them
 * to a FlexCel report. SetData drives the work. ProcessMid splits the dtMid pay rows into four
 * sections: positive items, negative items, employee contributions and employer contributions. It
 * numbers each row's page and records each employee's pages in PageSet. The gross, nett and
 * year-to-date tables are recomputed on every read from those results and from dtYTD, so they are
 * only valid once ProcessMid has run.
 */
using FlexCel.Report;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;

namespace Lorrerex.eSolution.ePayroll.Reports.Payslip
{
    public class PayslipDORVOLOR : PayslipModal
    {
        /// <summary>
        /// Null or empty address and telephone fall back to fixed defaults, so Address and TelNo
        /// are non-null after construction and ReportParam can trim them.
        /// </summary>
        public PayslipDORVOLOR(DataSet ds, DateTime payDate, String address, String telNo, Boolean printNPI)
            : base(ds, payDate, FlexcelUtility.ReportSize.A4, FlexcelUtility.Country.Singapore)
        {
            Address = String.IsNullOrEmpty(address) ? "1 Example Road, #01-01 Example Building, 000000" : address;
            TelNo = String.IsNullOrEmpty(telNo) ? "6000 0000" : telNo;
            PrintNPI = printNPI;
        }

        /// <summary>
        /// Pay codes listed here go to the employee contribution section (Mid3) when their employee
        /// amount is non-zero, and are kept out of both item sections. CPFEMP and EPF_EMP also
        /// appear in EmployerContributions, so one such row can land in both contribution sections.
        /// </summary>
        public static List<string> EmployeeContributions = new List<string> { "CPFEMP", "EPF_EMP", "CDAC", "SINDA", "EUCF", "MOSQ", "VOLUNTARYDED" };

        /// <summary>
        /// Codes forming the employer section (Mid4), which is filtered on AMT_ER rather than
        /// AMT_EE; SRPA and SRPB rows get their employer amounts copied from the employee side
        /// first.
        /// </summary>
        public static List<string> EmployerContributions = new List<string> { "CPFEMP", "EPF_EMP", "FWL", "SDF", "SRPA", "SRPB" };

        /// <summary>
        /// ProcessMid pages Mid1 and Mid2 with a literal 8, not with this value, so changing it
        /// alone does not move the page breaks.
        /// </summary>
        public static int GetNoOfLine() { return 8; }
        protected override int NoOfLine { get { return GetNoOfLine(); } }

        public override string CurrentFolderName { get { return base.CurrentFolderName + @"\DORVOLOR"; } }

        public override string ReportTemplateFilePathA4 { get { return GetFullFolderPath + @"\PaySlipMc_DORVOLOR.xls"; } }

        public override DataTable Employee
        {
            get { return GetEmployee<PayslipEmployeeDORVOLOR>(); }
        }
        public List<PayslipMidDORVOLOR> Mid123{get; set;}
        public DataTable Mid1 { get; set; }
        public DataTable Mid2 { get; set; }
        public DataTable Mid3 { get; set; }
        public DataTable Mid4 { get; set; }

        /// <summary>
        /// Sums AMT_EE per employee and currency over Mid1, which holds only positive amounts,
        /// skipping rows flagged T in IS_NPITEM even when PrintNPI let them into Mid1. Any
        /// employee/currency pair found in dtMid with a currency, and with SDF rows counted only
        /// when PrintSDF is set, that has no total gets a zero row. Example: an employee whose only
        /// USD row is a deduction gets a USD gross of 0.
        /// </summary>
        public DataTable GrossTotal
        {
            get
            {
                List<PayslipTotalDORVOLOR> totals =
                    Mid1.AsEnumerable()
                        .Where(t => t.Field<string>("IS_NPITEM").Trim() != "T")
                        .GroupBy(t => new { e = t.Field<string>("EMPCODE"), c = t.Field<string>("FCURR_CODE") })
                        .Select(grp => new PayslipTotalDORVOLOR { EMPCODE = grp.Key.e, CURRENCY = grp.Key.c, AMOUNT = grp.Sum(t => t.Field<decimal>("AMT_EE")) })
                        .ToList();

                List<Tuple<string, string>> detailEmployee = ds.Tables["dtMid"].AsEnumerable().Where(c => (c.Field<string>("PAY_CODE") != "SDF" || PrintSDF) && !string.IsNullOrEmpty(c.Field<string>("FCURR_CODE"))).Select(m => new Tuple<string, string>(m.Field<string>("EMPCODE"), CheckNullOrEmpty(m.Field<string>("FCURR_CODE")))).Distinct().ToList();
                List<Tuple<string, string>> grouped = totals.Select(e => new Tuple<string, string>(e.EMPCODE, e.CURRENCY)).Distinct().ToList();
                // Tuple equality is by value, so Except drops pairs that already have a total and
                // yields each missing pair once.
                IEnumerable<Tuple<string, string>> notInGroup = detailEmployee.Except(grouped); //where the employee is present in detail but not in summary
                foreach (Tuple<string, string> n in notInGroup) totals.Add(new PayslipTotalDORVOLOR { EMPCODE = n.Item1, CURRENCY = n.Item2, AMOUNT = 0 });                

                DataTable gt = totals.CreateDataTable("dtGrossTotal");
                return gt;
            }
        }

        /// <summary>
        /// Sums AMT_EE per employee and currency across Mid123, which holds the positive items,
        /// negative items and employee contributions, skipping T-flagged rows; amounts are added
        /// with their stored sign, so a 3000 earning and a -200 deduction give 2800. Unlike
        /// GrossTotal, every dtMid pair gets a zero row when missing, including pairs with an empty
        /// currency and pairs from SDF rows.
        /// </summary>
        public DataTable NettTotal
        {
            get
            {
                List<PayslipTotalDORVOLOR> totals =
                    Mid123.Where(t => t.IS_NPITEM != "T")
                        .GroupBy(t => new { e = t.EMPCODE, c=t.FCURR_CODE })
                        .Select(grp => new PayslipTotalDORVOLOR { EMPCODE = grp.Key.e, CURRENCY =grp.Key.c, AMOUNT = grp.Sum(t => t.AMT_EE) })
                        .ToList();

                List<Tuple<string, string>> detailEmployee = ds.Tables["dtMid"].AsEnumerable().Select(m => new Tuple<string, string>(m.Field<string>("EMPCODE"), CheckNullOrEmpty(m.Field<string>("FCURR_CODE")))).Distinct().ToList();
                List<Tuple<string, string>> grouped = totals.Select(e => new Tuple<string, string>(e.EMPCODE, e.CURRENCY)).Distinct().ToList();
                IEnumerable<Tuple<string, string>> notInGroup = detailEmployee.Except(grouped); //where the employee is present in detail but not in summary
                foreach (Tuple<string, string> n in notInGroup) totals.Add(new PayslipTotalDORVOLOR { EMPCODE = n.Item1, CURRENCY = n.Item2, AMOUNT = 0 });

                DataTable nt = totals.CreateDataTable("dtNettTotal");
                return nt;
            }
        }

        /// <summary>
        /// Null becomes an empty string and anything else is trimmed, so a missing currency and an
        /// empty one form the same pair.
        /// </summary>
        public string CheckNullOrEmpty(string s)
        {
            return String.IsNullOrEmpty(s) ? "" : s.Trim();
        }

        /// <summary>
        /// Keeps dtYTD rows with ID up to 3 and makes sure each employee in PageSet has rows 1 to
        /// 3, adding rows that carry only a description (and SGD for IDs 2 and 3) for any missing.
        /// Sorting by employee and then ID gives the template the three lines in a fixed order.
        /// </summary>
        public DataTable YTD1
        {
            get
            {
                List<int> acceptableList = new List<int> { 1, 2, 3 };
                List<PayslipYTDAMRO> ytd = ds.Tables["dtYTD"].CreateListFromTable<PayslipYTDAMRO>().Where(y => y.ID <= acceptableList.Max()).ToList();
                List<string> employees = PageSet.Keys.ToList();

                foreach (string e in employees)
                {
                    List<int> empytdid = ytd.Where(e2 => e2.EMPCODE == e).Select(e3 => e3.ID).ToList();
                    if (!empytdid.Contains(1)) ytd.Add(new PayslipYTDAMRO { EMPCODE = e, ID = 1, DESC = "YTD GROSS REMUNERATION" });
                    if (!empytdid.Contains(2)) ytd.Add(new PayslipYTDAMRO { EMPCODE = e, ID = 2, DESC = "YTD EMPLOYEE CPF", CURRENCY="SGD" });
                    if (!empytdid.Contains(3)) ytd.Add(new PayslipYTDAMRO { EMPCODE = e, ID = 3, DESC = "YTD EMPLOYER CPF", CURRENCY = "SGD" });
                }

                ytd = ytd.OrderBy(e => e.EMPCODE).ThenBy(e => e.ID).ToList();
                DataTable dt = ytd.CreateDataTable();
                return dt;
            }            
        }
        /// <summary>
        /// Counterpart of YTD1 for IDs 4 and above: every dtYTD row with ID 4 or more is kept, and
        /// USD rows 4 to 6 are added for employees lacking them.
        /// </summary>
        public DataTable YTD2
        {
            get
            {
                List<int> acceptableList = new List<int> { 4, 5, 6 };
                List<PayslipYTDAMRO> ytd2 = ds.Tables["dtYTD"].CreateListFromTable<PayslipYTDAMRO>().Where(y => y.ID >= acceptableList.Min()).ToList();
                List<string> employees = PageSet.Keys.ToList();
                foreach (string e in employees)
                {
                    List<int> empytdid = ytd2.Where(e2 => e2.EMPCODE == e).Select(e3 => e3.ID).ToList();
                    if (!empytdid.Contains(4)) ytd2.Add(new PayslipYTDAMRO { EMPCODE = e, ID = 4, DESC = "YTD SRP ACCOUNT A",CURRENCY="USD"});
                    if (!empytdid.Contains(5)) ytd2.Add(new PayslipYTDAMRO { EMPCODE = e, ID = 5, DESC = "YTD SRP ACCOUNT B", CURRENCY="USD" });
                    if (!empytdid.Contains(6)) ytd2.Add(new PayslipYTDAMRO { EMPCODE = e, ID = 6, DESC = "YTD SRP ACCOUNT C", CURRENCY="USD" });
                }
                ytd2 = ytd2.OrderBy(e => e.EMPCODE).ThenBy(e => e.ID).ToList();
                DataTable dt = ytd2.CreateDataTable();
                return dt;
            }
        }

        /// <summary>
        /// Assigns each row a PAGE within its employee's section and adds those page numbers to the
        /// employee's PageSet entry, then publishes the sections as tables. It throws when dtMid is
        /// absent. PageSet is indexed by employee code without any entry being added here, so each
        /// code in dtMid must already be a key.
        /// </summary>
        private void ProcessMid()
        {
            if (!ds.Tables.Contains("dtMid")) throw new Exception("Database Query Error, Please contact support for more details.", new Exception("dtMid not found in DataSet provided."));
            List<PayslipMidDORVOLOR> all1 = ds.Tables["dtMid"].CreateListFromTable<PayslipMidDORVOLOR>().OrderBy(e => e.EMPCODE).ToList();

            // Positive non-contribution amounts; T-flagged rows are kept only when PrintNPI is
            // set. A row whose amount is exactly 0 falls into neither this section nor the next.
            List<PayslipMidDORVOLOR> mid1 = all1.Where(mid => !EmployeeContributions.Contains(mid.PAY_CODE) && !EmployerContributions.Contains(mid.PAY_CODE) && mid.AMT_EE > 0 && (mid.IS_NPITEM != "T" || PrintNPI)).ToList();
            List<PayslipMidDORVOLOR> mid2 = all1.Where(mid => !EmployeeContributions.Contains(mid.PAY_CODE) && !EmployerContributions.Contains(mid.PAY_CODE) && mid.AMT_EE < 0 && (mid.IS_NPITEM != "T" || PrintNPI)).ToList();
            // Employee contributions with any non-zero amount, positive or negative.
            List<PayslipMidDORVOLOR> mid3 = all1.Where(mid => EmployeeContributions.Contains(mid.PAY_CODE) && (mid.AMT_EE != 0) && (mid.IS_NPITEM != "T" || PrintNPI)).ToList();
            string[] SRP = new string[] { "SRPA", "SRPB" };
            // Employer fields are overwritten for SRPA and SRPB so the AMT_ER test below keeps
            // them; this must precede building mid4, and the sections above are unaffected because
            // they read AMT_EE.
            all1.Where(e => SRP.Contains(e.PAY_CODE)).ToList().ForEach(e => { e.AMT_ER = e.AMT_EE; e.FAMOUNT_ER = e.FAMOUNT_EE; });
            List<PayslipMidDORVOLOR> mid4 = all1.Where(mid => (EmployerContributions.Contains(mid.PAY_CODE) && (mid.AMT_ER != 0) && (mid.PAY_CODE!="SDF" || PrintSDF) && (mid.IS_NPITEM != "T" || PrintNPI))).ToList();

            // Distinct leaves one entry per dtMid row here, so an employee with several rows goes
            // through the paging below once per row, with the same PAGE values each time.
            foreach (PayslipMidDORVOLOR m in all1.Distinct().ToList())
            {
                List<PayslipMidDORVOLOR> emid1 = mid1.Where(e => e.EMPCODE == m.EMPCODE).ToList();
                // Example: 11 rows get page 0 for rows 0 to 7 and page 1 for rows 8 to 10, and
                // maxpage is 10 / 8 = 1. With no rows, (0 - 1) / 8 truncates to 0, so page 0 is
                // still added.
                for (int i = 0; i < emid1.Count; i++) emid1[i].PAGE = i / 8;
                int maxpage = (emid1.Count - 1) / 8;
                // This adds pages 0 through (Count - 1) / 8 for the employee. With exactly 8 lines
                // that is page 0 only.
                for (int i = maxpage; i >= 0; i--) PageSet[m.EMPCODE].Add(i);

                List<PayslipMidDORVOLOR> emid2 = mid2.Where(e => e.EMPCODE == m.EMPCODE).ToList();
                for (int i = 0; i < emid2.Count; i++) emid2[i].PAGE = i / 8;
                maxpage = (emid2.Count - 1) / 8;
                for (int i = maxpage; i >= 0; i--) PageSet[m.EMPCODE].Add(i);

                List<PayslipMidDORVOLOR> emid3 = mid3.Where(e => e.EMPCODE == m.EMPCODE).ToList();
                // Contribution sections page at 5 lines, so 7 rows give pages 0 and 1.
                for (int i = 0; i < emid3.Count; i++) emid3[i].PAGE = i / 5;
                maxpage = (emid3.Count - 1) / 5;
                for (int i = maxpage; i >= 0; i--) PageSet[m.EMPCODE].Add(i);

                List<PayslipMidDORVOLOR> emid4 = mid4.Where(e => e.EMPCODE == m.EMPCODE).ToList();
                for (int i = 0; i < emid4.Count; i++) emid4[i].PAGE = i / 5;
                maxpage = (emid4.Count - 1) / 5;
                for (int i = maxpage; i >= 0; i--) PageSet[m.EMPCODE].Add(i);
            }
            Mid1 = mid1.CreateDataTable("dtMid1");
            Mid2 = mid2.CreateDataTable("dtMid2");
            Mid3 = mid3.CreateDataTable("dtMid3");
            // Mid1 is already built, so it keeps only the positive items while Mid123 gathers all
            // three sections for NettTotal.
            mid1.AddRange(mid2);
            mid1.AddRange(mid3);
            Mid123 = mid1;
            // Swaps EMPLOYEE for EMPLOYER in the PAYCODE text of employer CPFEMP and EPF_EMP rows;
            // Mid3 has already been built at this point.
            mid4.ForEach(m => { if (m.PAY_CODE == "CPFEMP" || m.PAY_CODE=="EPF_EMP") m.PAYCODE = m.PAYCODE.Replace("EMPLOYEE", "EMPLOYER"); });
            Mid4 = mid4.CreateDataTable("dtMid4");
        }

        public string Address { get; set; }
        public string TelNo { get; set; }

        /// <summary>
        /// Extends the base parameters with logo position, address and telephone; Dictionary.Add
        /// throws if the base already holds one of these keys.
        /// </summary>
        public override Dictionary<string, string> ReportParam
        {
            get
            {
                Dictionary<string, string> rp = base.ReportParam;
                rp.Add("PrintLogoPos", PrintLogoPos.ToString());
                rp.Add("Address", Address.Trim());
                rp.Add("TelNo", TelNo.Trim());
                return rp;
            }
        }
        public const int YTDRow = 3;

        public bool PrintNPI { get; set; }

        /// <summary>
        /// ProcessMid must run before the section, total and YTD tables are read, because they are
        /// filled by it or computed from its results.
        /// </summary>
        protected override void SetData(FlexCelReport fr)
        {
            fr.AddTable("dtEmployee", Employee);
            ProcessMid();
            fr.AddTable("dtMid1", Mid1);
            fr.AddTable("dtMid2", Mid2);
            fr.AddTable("dtMid3", Mid3);
            fr.AddTable("dtMid4", Mid4);
            fr.AddTable("dtGrossTotal", GrossTotal);
            fr.AddTable("dtNettTotal", NettTotal);
            fr.AddTable("dtYTD1", YTD1);
            fr.AddTable("dtYTD2", YTD2);
            fr.AddTable("dtBank", Bank);
            fr.AddTable("dtPage", Page);

        }
    }
}
