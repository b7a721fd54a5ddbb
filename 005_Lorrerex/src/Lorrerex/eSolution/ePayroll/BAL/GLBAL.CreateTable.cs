/*
 * Builds an empty DataTable that defines the column layout for ledger posting lines. Fourteen
 * shared columns, such as debit/credit side, cost centre, employee code, pay code, amounts and GL
 * code, come first. Extra columns are then chosen by exact comparison of GL.CODE, and for a few
 * codes also by IsCustomGLReport, CustomGLReportType or GLReportFormat. The method reads only the
 * GL object and returns a new table with no rows, so calls share no state and callers add the rows
 * afterwards. Column positions follow the order of the Add calls, so where a column sits depends
 * on which branches ran.
 */
using System.Data;
using EpayrollServiceLibrary;
using FlexCel.Core;
using FlexCel.Report;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.PayrollCore;
using Lorrerex.DbUtil;
using Lorrerex.Misc2;
using EpayrollServiceLibrary.BAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class GLBAL : BaseBAL, IGLBAL
    {
        /// <summary>
        /// Returns a new table that has columns but never rows. GLObj must not be null, because its
        /// CODE is read in the first condition and a null argument throws NullReferenceException
        /// there. A null or unrecognised CODE is not an error: every condition is false and the
        /// caller gets only the 14 shared columns. The result depends only on CODE,
        /// IsCustomGLReport, CustomGLReportType and GLReportFormat, so two calls with equal values
        /// give identical column lists.
        /// </summary>
        private DataTable CreateTable(GL GLObj)
        {
            // The table is named Result. Code that finds it by that name, or adds it to a DataSet,
            // where two tables with the same name and namespace cannot coexist, depends on this
            // string. Each call builds a separate instance, so filling one returned table never
            // changes another.
            DataTable output = new DataTable("Result");

            // These 14 columns are added first for every code, so their ordinals 0 to 13 are fixed
            // and every branch-specific column lands at ordinal 14 or later. Code that fills rows
            // can rely on these names whatever CODE holds.
            output.Columns.Add("Debit_Credit", typeof(string));
            output.Columns.Add("Cost_Centre", typeof(string));
            output.Columns.Add("EMPCODE", typeof(string));
            output.Columns.Add("PayCode", typeof(string));
            output.Columns.Add("Category", typeof(string));
            // Amount1 and Amount2 are decimal, as are ShowDebit and ShowCredit below. A DataTable
            // converts each assigned value to the column's type, so text that does not parse as a
            // number fails when the row is filled, not here, and sums and sorts on these columns
            // are numeric.
            output.Columns.Add("Amount1", typeof(decimal));
            output.Columns.Add("Amount2", typeof(decimal));
            output.Columns.Add("GLType", typeof(string));
            output.Columns.Add("GLCode", typeof(string));
            output.Columns.Add("GLCodeDesc", typeof(string));
            output.Columns.Add("LINE", typeof(string));
            output.Columns.Add("LineDesc", typeof(string));
            // ShowCredit is the last shared column. When no branch below matches, the table ends
            // here with ShowCredit at ordinal 13.
            output.Columns.Add("ShowDebit", typeof(decimal));
            output.Columns.Add("ShowCredit", typeof(decimal));

            // String == in C# is ordinal and case-sensitive, so only the exact upper-case literal
            // matches and the same code in other letter case skips the block. This block also
            // needs IsCustomGLReport, so the same code without a custom report gets only the
            // shared columns.
            if (GLObj.CODE == "SIDLEY" && GLObj.IsCustomGLReport)
            {
                // These five Add calls give no type. A DataColumn created without one has DataType
                // string, so these columns behave like the explicitly typed string columns
                // elsewhere. With both conditions true the table has 19 columns, COMPANY at
                // ordinal 14 and VALUE6 at 18.
                output.Columns.Add("COMPANY");
                output.Columns.Add("CLASSIFICATION");
                output.Columns.Add("DIVISION");
                output.Columns.Add("CONTRACT_CURRENCY");
                output.Columns.Add("VALUE6");
            }

            // Like the block above, this one adds nothing unless IsCustomGLReport is true. When it
            // does apply, the table grows from 14 to 17 columns, with COST_CENTRE_DESC at ordinal
            // 14.
            if (GLObj.CODE == "CHEERSC" && GLObj.IsCustomGLReport)
            {
                output.Columns.Add("COST_CENTRE_DESC", typeof(string));
                output.Columns.Add("DEPARTMENT", typeof(string));
                output.Columns.Add("DEPARTMENT_DESC", typeof(string));
            }

            // No report flag is checked here, so this code gets the three descriptive columns plus
            // Period whether or not a custom report is requested, giving 18 columns. Period is
            // text, so any period format is whatever the filling code writes.
            if (GLObj.CODE == "CBM")
            {
                output.Columns.Add("COST_CENTRE_DESC", typeof(string));
                output.Columns.Add("DEPARTMENT", typeof(string));
                output.Columns.Add("DEPARTMENT_DESC", typeof(string));
                output.Columns.Add("Period", typeof(string));
            }

            // Names such as COMPANY and DEPARTMENT recur in many branches. This causes no
            // DuplicateNameException because CODE can equal only one literal at a time, and every
            // literal below is tested by just one block, apart from the one code shared by the two
            // adjacent blocks further down.
            if (GLObj.CODE == "PSSB")
            {
                output.Columns.Add("DEPARTMENT", typeof(string));
                output.Columns.Add("DEPARTMENT_DESC", typeof(string));
                output.Columns.Add("COST_CENTRE_DESC", typeof(string));
                output.Columns.Add("PROFIT_CTR", typeof(string));
                output.Columns.Add("PayingCode", typeof(string));
                output.Columns.Add("ChargingCode", typeof(string));
                output.Columns.Add("COMPANY", typeof(string));
            }

            // This branch adds ten columns, for 24 in all. EMPNAME and PayItemDesc exist only when
            // a branch like this one runs. Reading a missing name through a DataRow indexer throws
            // ArgumentException, so code that reads these names must be limited to the same codes.
            if (GLObj.CODE == "BMWL")
            {
                output.Columns.Add("TSCompanyCode", typeof(string));
                output.Columns.Add("SAPCompanyCode", typeof(string));
                output.Columns.Add("SAPOfficeCode", typeof(string));
                output.Columns.Add("TimeKeeper", typeof(string));
                output.Columns.Add("COMPANY", typeof(string));
                output.Columns.Add("DEPARTMENT", typeof(string));
                output.Columns.Add("DEPARTMENT_DESC", typeof(string));
                output.Columns.Add("EMPNAME", typeof(string));
                output.Columns.Add("PayItemDesc", typeof(string));
                output.Columns.Add("COST_CENTRE_DESC", typeof(string));
            }

            // GARVILIO and JCD share these three columns. JCD also gets the next block, so a JCD table
            // has PROFIT_CTR, COMPANY and DEPARTMENT followed by OrderId, PayItemDesc, TEXT and
            // TrxType. Adding any of the first three names to the JCD-only block would raise
            // DuplicateNameException for JCD.
            if (GLObj.CODE == "GARVILIO" || GLObj.CODE == "JCD")
            {
                // Here PROFIT_CTR takes ordinal 14, COMPANY 15 and DEPARTMENT 16 for both codes in
                // the condition. For the first code the table ends with these, at 17 columns.
                output.Columns.Add("PROFIT_CTR", typeof(string));
                output.Columns.Add("COMPANY", typeof(string));
                output.Columns.Add("DEPARTMENT", typeof(string));
            }

            // This block fires together with the GARVILIO/JCD block above. Its names must stay
            // different from PROFIT_CTR, COMPANY and DEPARTMENT.
            if (GLObj.CODE == "JCD")
            {
                // When the second code also enters this block, OrderId lands at ordinal 17 and
                // TrxType at 20, so the table holds 21 columns. Swapping the order of the two
                // blocks would change these positions but not the names.
                output.Columns.Add("OrderId", typeof(string));
                output.Columns.Add("PayItemDesc", typeof(string));
                output.Columns.Add("TEXT", typeof(string));
                output.Columns.Add("TrxType", typeof(string));
            }

            // Only two extra columns, at ordinals 14 and 15. Any further column for this code
            // belongs inside the braces, or it would be added for every code.
            if (GLObj.CODE == "ADCO")
            {
                output.Columns.Add("COMPANY", typeof(string));
                output.Columns.Add("DEPARTMENT", typeof(string));
            }

            // Ten string columns, for 24 in all. BASELINEDATE is held as text, so its date format
            // is whatever the code filling the row writes. TEXT and ASSIGNMENT are also defined in
            // other branches, but those branches never run together with this one.
            if (GLObj.CODE == "BS")
            {
                output.Columns.Add("COMPANY", typeof(string));
                output.Columns.Add("DEPARTMENT", typeof(string));
                output.Columns.Add("PKEY", typeof(string));
                output.Columns.Add("ASSIGNMENT", typeof(string));
                output.Columns.Add("MAPCODE", typeof(string));
                output.Columns.Add("FUNCTIONALAREA", typeof(string));
                output.Columns.Add("TAXCODE", typeof(string));
                output.Columns.Add("TEXT", typeof(string));
                output.Columns.Add("BUSINESSAREA", typeof(string));
                output.Columns.Add("BASELINEDATE", typeof(string));
            }

            // COMPANY, the pay code description, the cost centre description and Period are all
            // strings, for 18 columns in total. Period uses the same name and type as in the
            // earlier four-column block, but the two blocks never run together.
            if (GLObj.CODE == "STAD")
            {
                output.Columns.Add("COMPANY", typeof(string));
                output.Columns.Add("PAYCODE_DESC", typeof(string));
                output.Columns.Add("COST_CENTRE_DESC", typeof(string));
                output.Columns.Add("Period", typeof(string));
            }

            // This if has no braces, so only the next statement belongs to it. Anything written
            // below that line is outside the condition and would be added for every code. Any of
            // the three literals adds the single column at ordinal 14.
            if (GLObj.CODE == "COND" || GLObj.CODE == "TGS" || GLObj.CODE == "DRANOZO")
                output.Columns.Add("COST_CENTRE_DESC", typeof(string));

            // Six string columns, including Cycle, for 20 in total. Cycle is text even where it
            // holds a number, so filtering or sorting on it compares characters.
            if (GLObj.CODE == "APE")
            {
                output.Columns.Add("COMPANY", typeof(string));
                output.Columns.Add("SubCode", typeof(string));
                output.Columns.Add("DEPARTMENT", typeof(string));
                output.Columns.Add("EMPNAME", typeof(string));
                output.Columns.Add("PayItemDesc", typeof(string));
                output.Columns.Add("Cycle", typeof(string));
            }

            // The dates and periods here, ENTRY_DATE, ENTRY_PERIOD and CURR_DATE, are stored as
            // strings, so their layout is set by the code that fills the rows and the table does
            // not check it. The table has 23 columns.
            if (GLObj.CODE == "SOAP")
            {
                output.Columns.Add("STATUS", typeof(string));
                output.Columns.Add("COMPANY", typeof(string));
                output.Columns.Add("ENTRY_DATE", typeof(string));
                output.Columns.Add("TEXT", typeof(string));
                output.Columns.Add("SHIP_CODE", typeof(string));
                output.Columns.Add("ENTRY_PERIOD", typeof(string));
                output.Columns.Add("CURR_DATE", typeof(string));
                output.Columns.Add("LEDGER_TYPE_1", typeof(string));
                output.Columns.Add("LEDGER_CODE_1", typeof(string));
            }

            // Three string columns at ordinals 14 to 16: the company, its description and the cost
            // centre description.
            if (GLObj.CODE == "ANH")
            {
                output.Columns.Add("COMPANY", typeof(string));
                output.Columns.Add("COMPANY_DESC", typeof(string));
                output.Columns.Add("COST_CENTRE_DESC", typeof(string));
            }

            // Nineteen extra columns give 33 in all. TRANSAMT and SCURNAMT carry amounts but are
            // typed string, so a DataView sort or Select on them compares text: "10" orders before
            // "9". Numeric work belongs on the shared decimal columns.
            if (GLObj.CODE == "SEA")
            {
                output.Columns.Add("COMPANY", typeof(string));
                output.Columns.Add("PayItemDesc", typeof(string));
                output.Columns.Add("SubCode", typeof(string));
                output.Columns.Add("DIVISION", typeof(string));
                output.Columns.Add("Cycle", typeof(string));
                output.Columns.Add("FSCSYR", typeof(string));
                output.Columns.Add("FSCSPERD", typeof(string));
                output.Columns.Add("DivisionDesc", typeof(string));
                output.Columns.Add("DetailCount", typeof(string));
                output.Columns.Add("TRANSAMT", typeof(string));
                output.Columns.Add("SCURNAMT", typeof(string));
                output.Columns.Add("TRANSDESC", typeof(string));
                output.Columns.Add("ACCTID", typeof(string));
                output.Columns.Add("JRNLDR", typeof(string));
                output.Columns.Add("JRNLCR", typeof(string));
                output.Columns.Add("COST_CENTRE_DESC", typeof(string));
                output.Columns.Add("DEPARTMENT", typeof(string));
                output.Columns.Add("EMPNAME", typeof(string));
                output.Columns.Add("Period", typeof(string));
            }

            // "POSTING PERIOD" and "ENTRY PERIOD" contain spaces. DataColumn names allow that, but
            // DataTable expressions such as Select filters, Compute or DataView.RowFilter must
            // wrap them in square brackets, for example [POSTING PERIOD]. TRAN_AMT is text, unlike
            // the decimal amount columns.
            if (GLObj.CODE == "OMD")
            {
                output.Columns.Add("TYPEDRCR", typeof(string));
                output.Columns.Add("TRAN_AMT", typeof(string));
                output.Columns.Add("PayItemDesc", typeof(string));
                output.Columns.Add("GL_CODE", typeof(string));
                output.Columns.Add("NARRATION", typeof(string));
                output.Columns.Add("JOURNAL_REFERENCE", typeof(string));
                output.Columns.Add("POSTING PERIOD", typeof(string));
                output.Columns.Add("ENTRY PERIOD", typeof(string));
                output.Columns.Add("COMPANY", typeof(string));
                output.Columns.Add("COST_CENTRE_DESC", typeof(string));
                output.Columns.Add("EMPNAME", typeof(string));
                output.Columns.Add("Cycle", typeof(string));
            }

            // Six string columns of coding segments. COSTCENTRE has no underscore and so is a
            // separate column from the shared Cost_Centre.
            if (GLObj.CODE == "SCS")
            {
                output.Columns.Add("LineDescription", typeof(string));
                output.Columns.Add("Centre_Code", typeof(string));
                output.Columns.Add("Comm_Code", typeof(string));
                output.Columns.Add("Fund_Code", typeof(string));
                output.Columns.Add("COSTCENTRE", typeof(string));
                output.Columns.Add("Program_Code", typeof(string));
            }

            // Three string columns: DocNo, the pay item description and Description, at ordinals
            // 14 to 16.
            if (GLObj.CODE == "NCH")
            {
                output.Columns.Add("DocNo", typeof(string));
                output.Columns.Add("PayItemDesc", typeof(string));
                output.Columns.Add("Description", typeof(string));
            }

            // GL_CODE here sits beside the shared GLCode. Item_Text and DOC_HEADER are strings,
            // for 18 columns in total.
            if (GLObj.CODE == "YKGW")
            {
                output.Columns.Add("DOC_HEADER", typeof(string));
                output.Columns.Add("COMPANY", typeof(string));
                output.Columns.Add("GL_CODE", typeof(string));
                output.Columns.Add("Item_Text", typeof(string));
            }

            // Nine string columns, for 23 in total. JOB_GRADE and Cycle are text, so sorting on
            // them is by characters, not by value.
            if (GLObj.CODE == "ITSO")
            {
                output.Columns.Add("DIVISION", typeof(string));
                output.Columns.Add("OU", typeof(string));
                output.Columns.Add("DEPT", typeof(string));
                output.Columns.Add("PROD", typeof(string));
                output.Columns.Add("CF2", typeof(string));
                output.Columns.Add("Journal_Line_Desc", typeof(string));
                output.Columns.Add("Cycle", typeof(string));
                output.Columns.Add("COMPANY", typeof(string));
                output.Columns.Add("JOB_GRADE", typeof(string));
            }

            // TRAN_AMOUNT is decimal. Unlike the text amount columns in other branches, it rejects
            // non-numeric values when a row is filled and sorts numerically. POSTING_DATE is still
            // a string.
            if (GLObj.CODE == "AMORE")
            {
                output.Columns.Add("COST_CENTRE_DESC", typeof(string));
                output.Columns.Add("POSTING_DATE", typeof(string));
                output.Columns.Add("TRAN_AMOUNT", typeof(decimal));
            }

            // ZALSAZO gets only GL_CODE beside the shared GLCode column. The two are different
            // names, so they do not clash.
            if (GLObj.CODE == "ZALSAZO")
                output.Columns.Add("GL_CODE", typeof(string));

            // This literal and the longer one tested next are separate strings, so == keeps the
            // two branches apart. This block adds eight columns, and all eight names are added
            // again by the next block for its own code.
            if (GLObj.CODE == "PAN")
            {
                output.Columns.Add("PayItemDesc", typeof(string));
                output.Columns.Add("SECTION", typeof(string));
                output.Columns.Add("SECTION_DESC", typeof(string));
                output.Columns.Add("POSTING_KEY", typeof(string));
                output.Columns.Add("PROFIT_CENTER", typeof(string));
                output.Columns.Add("LINE_ITEM_TEXT", typeof(string));
                output.Columns.Add("COST_CENTRE_DESC", typeof(string));
                output.Columns.Add("EMPNAME", typeof(string));
            }

            // Fifteen columns, for 29 in total. Because PostingDate is added first, PayItemDesc
            // sits at ordinal 15 here but at 14 in the block above, so only name-based access
            // gives the same result for both codes. RATE, HOUR and TOTALAMT are text.
            if (GLObj.CODE == "PAN_CL")
            {
                output.Columns.Add("PostingDate", typeof(string));
                output.Columns.Add("PayItemDesc", typeof(string));
                output.Columns.Add("ASSIGNMENT", typeof(string));
                output.Columns.Add("SECTION", typeof(string));
                output.Columns.Add("SECTION_DESC", typeof(string));
                output.Columns.Add("POSTING_KEY", typeof(string));
                output.Columns.Add("PROFIT_CENTER", typeof(string));
                output.Columns.Add("LINE_ITEM_TEXT", typeof(string));
                output.Columns.Add("COST_CENTRE_DESC", typeof(string));
                output.Columns.Add("EMPNAME", typeof(string));
                output.Columns.Add("DATE", typeof(string));
                output.Columns.Add("RATE", typeof(string));
                output.Columns.Add("HOUR", typeof(string));
                output.Columns.Add("TOTALAMT", typeof(string));
                output.Columns.Add("COST_CENTRE_ORI", typeof(string));
            }

            // LineNo is typed int, so sorting on it is numeric (2 before 10), and assigning a
            // value that does not convert to an integer fails when the row is filled. The other
            // eight columns are strings.
            if (GLObj.CODE == "KAER")
            {
                output.Columns.Add("SECTION", typeof(string));
                output.Columns.Add("COMPANY", typeof(string));
                output.Columns.Add("COMMAP", typeof(string));
                output.Columns.Add("PayItemDesc", typeof(string));
                output.Columns.Add("DEPARTMENT", typeof(string));
                output.Columns.Add("DOC_NO", typeof(string));
                output.Columns.Add("PostingDate", typeof(string));
                output.Columns.Add("LineNo", typeof(int));
                output.Columns.Add("Memo", typeof(string));
            }

            // Ten string columns, for 24 in total. The dates here, DocumentDate and PostingDate,
            // are text, so the table does no date checking.
            if (GLObj.CODE == "RAKUTEN")
            {
                output.Columns.Add("PayItemType", typeof(string));
                output.Columns.Add("DocumentUnit", typeof(string));
                output.Columns.Add("DocumentDate", typeof(string));
                output.Columns.Add("PostingDate", typeof(string));
                output.Columns.Add("DocHeaderText", typeof(string));
                output.Columns.Add("Profit_Center", typeof(string));
                output.Columns.Add("ItemText", typeof(string));
                output.Columns.Add("SourceDocumentNo", typeof(string));
                output.Columns.Add("ItemUnit", typeof(string));
                output.Columns.Add("ReferenceKey", typeof(string));
            }

            // Six string columns, for 20 in total, holding the division, posting key, three GL
            // code parts and a line text.
            if (GLObj.CODE == "EXCLITAS")
            {
                output.Columns.Add("DIVISION", typeof(string));
                output.Columns.Add("POSTING_KEY", typeof(string));
                output.Columns.Add("GLCODE_COST_CENTRE", typeof(string));
                output.Columns.Add("GLCODE_PROFIT_CENTRE", typeof(string));
                output.Columns.Add("GLCODE_BUSINESS_AREA", typeof(string));
                output.Columns.Add("LINE_TEXT", typeof(string));
            }

            // This branch has a fixed part and an optional part. It adds 12 columns here, five
            // more only for the CLAIM report type, and five after those. That makes 36 columns
            // with CLAIM and 31 without.
            if (GLObj.CODE == "SNCF")
            {
                output.Columns.Add("JOURNAL_TEMPLATE_NAME", typeof(string));
                output.Columns.Add("JOURNAL_BATCH_NAME", typeof(string));
                output.Columns.Add("PostingDate", typeof(string));
                output.Columns.Add("DocumentDate", typeof(string));
                output.Columns.Add("DOCUMENT_TYPE", typeof(string));
                output.Columns.Add("EXTERNAL_DOCUMENT_NO", typeof(string));
                output.Columns.Add("ACCOUNT_TYPE", typeof(string));
                output.Columns.Add("ACCOUNT_NO", typeof(string));
                output.Columns.Add("DESCRIPTION", typeof(string));
                output.Columns.Add("PAYMENT_METHOD_CODE", typeof(string));
                output.Columns.Add("AMOUNT", typeof(string));
                output.Columns.Add("AMOUNT_DEBIT_CREDIT", typeof(string));
                // CustomGLReportType is compared exactly with the upper-case literal CLAIM. Any
                // other value, including null, leaves these five posting-group columns out.
                if (GLObj.CustomGLReportType == "CLAIM")
                {
                    output.Columns.Add("GEN_POSTING_TYPE", typeof(string));
                    output.Columns.Add("GEN_BUS_POSTING_GROUP", typeof(string));
                    output.Columns.Add("GEN_PROD_POSTING_GROUP", typeof(string));
                    output.Columns.Add("VAT_BUS_POSTING_GROUP", typeof(string));
                    output.Columns.Add("VAT_PROD_POSTING_GROUP", typeof(string));
                }
                // Because the optional group comes before these columns, their ordinals shift. For
                // example, SHORTCUT_DIMENSION_1_CODE is at ordinal 31 when the CLAIM columns are
                // present and at 26 when they are not, so positional access must allow for both
                // layouts.
                output.Columns.Add("SHORTCUT_DIMENSION_1_CODE", typeof(string));
                output.Columns.Add("SHORTCUT_DIMENSION_2_CODE", typeof(string));
                output.Columns.Add("ID_FOR_INDIVIDUAL_CLAIM", typeof(string));
                output.Columns.Add("IS_CCC", typeof(string));
                output.Columns.Add("IS_LUMP_SUM", typeof(string));
            }

            // DEBIT_AMOUNT and CREDIT_AMOUNT are strings here, so they hold whatever formatted
            // text is written to them and sort as text. The shared ShowDebit and ShowCredit
            // columns remain decimal.
            if (GLObj.CODE == "SABRE")
            {
                output.Columns.Add("COMPANY_CODE", typeof(string));
                output.Columns.Add("BRANCH_NAME", typeof(string));
                output.Columns.Add("OUTLET_CODE", typeof(string));
                output.Columns.Add("STALL_CODE", typeof(string));
                output.Columns.Add("JOURNAL_VOUCHER_NO", typeof(string));
                output.Columns.Add("POSTING_DATE", typeof(string));
                output.Columns.Add("REMARK", typeof(string));
                output.Columns.Add("ACCOUNT_CODE", typeof(string));
                output.Columns.Add("DEBIT_AMOUNT", typeof(string));
                output.Columns.Add("CREDIT_AMOUNT", typeof(string));
            }

            // Nineteen columns, for 33 in total. LineOrder is the only non-string column, so
            // sorting by it is numeric. Company and Department are mixed-case names that other
            // branches spell in upper case, but those branches never run for this code.
            if (GLObj.CODE == "SMIT")
            {
                output.Columns.Add("Department", typeof(string));
                output.Columns.Add("Section", typeof(string));
                output.Columns.Add("FINANCIAL_COMPANY", typeof(string));
                output.Columns.Add("BUSINESS_PARTNER", typeof(string));
                output.Columns.Add("TRANS_REF", typeof(string));
                output.Columns.Add("BUSINESS_UNITS", typeof(string));
                output.Columns.Add("ProfitAndCostCentre", typeof(string));
                output.Columns.Add("Project", typeof(string));
                output.Columns.Add("Activity", typeof(string));
                output.Columns.Add("SundryCost", typeof(string));
                output.Columns.Add("INFORLN_NO", typeof(string));
                output.Columns.Add("DIM2", typeof(string));
                output.Columns.Add("LineOrder", typeof(int));
                output.Columns.Add("Debit_Credit_Desc", typeof(string));
                output.Columns.Add("Company", typeof(string));
                output.Columns.Add("RegistrationDate", typeof(string));
                output.Columns.Add("DESCRIPTION", typeof(string));
                output.Columns.Add("PayItemDesc", typeof(string));
                output.Columns.Add("SNO", typeof(string));
            }

            // Nine string columns, for 23 in total. POSTING_DATE and the memo line are text, and
            // DEPARTMENT_DESC appears next to DEPARTMENT as in several other branches.
            if (GLObj.CODE == "ROCKET")
            {
                output.Columns.Add("SUBSIDIARY", typeof(string));
                output.Columns.Add("CLASS", typeof(string));
                output.Columns.Add("LOCATION", typeof(string));
                output.Columns.Add("POSTING_DATE", typeof(string));
                output.Columns.Add("DEPARTMENT", typeof(string));
                output.Columns.Add("DEPARTMENT_DESC", typeof(string));
                output.Columns.Add("EMPNAME", typeof(string));
                output.Columns.Add("LineMemo", typeof(string));
                output.Columns.Add("CONTROL", typeof(string));
            }

            // Amount and DebitCredit are text, while the shared decimal Amount1, Amount2,
            // ShowDebit and ShowCredit remain. The table therefore carries both numeric and text
            // forms, and each caller decides which it fills.
            if (GLObj.CODE == "PELVEZO")
            {
                output.Columns.Add("AccountCode", typeof(string));
                output.Columns.Add("AnalysisCode1", typeof(string));
                output.Columns.Add("AnalysisCode2", typeof(string));
                output.Columns.Add("DebitCredit", typeof(string));
                output.Columns.Add("Description", typeof(string));
                output.Columns.Add("Amount", typeof(string));
            }

            // TotalCredit and TotalDebit are strings, so any totals placed in them are stored as
            // written and not checked as numbers. The branch adds five columns, for 19 in total.
            if (GLObj.CODE == "HIP")
            {
                output.Columns.Add("POSTING_KEY", typeof(string));
                output.Columns.Add("TotalCredit", typeof(string));
                output.Columns.Add("TotalDebit", typeof(string));
                output.Columns.Add("TOTLN", typeof(string));
                output.Columns.Add("COMID", typeof(string));
            }

            // Seven string columns, for 21 in total. DEP_MAPCODE is defined only in this branch,
            // and Cycle and EMPNAME are shared by name with other branches that never run
            // alongside it.
            if (GLObj.CODE == "RES")
            {
                output.Columns.Add("DEPARTMENT", typeof(string));
                output.Columns.Add("DEP_MAPCODE", typeof(string));
                output.Columns.Add("LineDescription", typeof(string));
                output.Columns.Add("JournalDescription", typeof(string));
                output.Columns.Add("COST_CENTRE_DESC", typeof(string));
                output.Columns.Add("EMPNAME", typeof(string));
                output.Columns.Add("Cycle", typeof(string));
            }

            // Six string columns, for 20 in total. Fiscal_Period is text, so its format is set by
            // whatever fills the row.
            if (GLObj.CODE == "ST")
            {
                output.Columns.Add("DEPARTMENT", typeof(string));
                output.Columns.Add("DEPARTMENT_MAPCODE", typeof(string));
                output.Columns.Add("GL_Account", typeof(string));
                output.Columns.Add("LineDescription", typeof(string));
                output.Columns.Add("Fiscal_Period", typeof(string));
                output.Columns.Add("GLDescription", typeof(string));
            }

            // Four short string columns at ordinals 14 to 17. Text differs only in letter case
            // from TEXT used in other branches, but the two never meet in one table.
            if (GLObj.CODE == "NIPPON")
            {
                output.Columns.Add("PK", typeof(string));
                output.Columns.Add("BusA", typeof(string));
                output.Columns.Add("Cost_Ctr", typeof(string));
                output.Columns.Add("Text", typeof(string));
            }

            // Ten string columns, for 24 in total. LineSorting and LineID are text, so ordering by
            // LineSorting is by characters: "10" sorts before "2" unless the values are padded.
            if (GLObj.CODE == "GARVOVAN")
            {
                output.Columns.Add("COMPANY", typeof(string));
                output.Columns.Add("SAP_COMPANYAREACODE", typeof(string));
                output.Columns.Add("SAPCODE", typeof(string));
                output.Columns.Add("SAP_INTERNALCODE", typeof(string));
                output.Columns.Add("GL_MEMOLINE", typeof(string));
                output.Columns.Add("SAP_TEXTCODE", typeof(string));
                output.Columns.Add("CL_DESC", typeof(string));
                output.Columns.Add("DEPARTMENT", typeof(string));
                output.Columns.Add("LineSorting", typeof(string));
                output.Columns.Add("LineID", typeof(string));
            }

            // HeadCount is the only decimal here, so fractional counts are possible and assigned
            // values must convert to a number. The other nine columns, including CYCLE and
            // IS_FUNDING, are strings.
            if (GLObj.CODE == "HNF")
            {
                output.Columns.Add("DIM1_CostCenter", typeof(string));
                output.Columns.Add("DIM2_Activity", typeof(string));
                output.Columns.Add("DIM3_Fund", typeof(string));
                output.Columns.Add("DIM6_DEPT", typeof(string));
                output.Columns.Add("IS_FUNDING", typeof(string));
                output.Columns.Add("CYCLE", typeof(string));
                output.Columns.Add("ACCOUNT_TYPE", typeof(string));
                output.Columns.Add("VAT_PROD", typeof(string));
                output.Columns.Add("HeadCount", typeof(decimal));
                output.Columns.Add("Department_Code", typeof(string));
            }

            // Twelve string columns, for 26 in total, including KEY and DUMMY_GROUPING. Because
            // KEY is a keyword in DataTable expressions, filters that use this column are safest
            // with the name in brackets.
            if (GLObj.CODE == "APBS")
            {
                output.Columns.Add("GL_Account", typeof(string));
                output.Columns.Add("Remark", typeof(string));
                output.Columns.Add("Subledger", typeof(string));
                output.Columns.Add("Subledger_Type", typeof(string));
                output.Columns.Add("COType2B", typeof(string));
                output.Columns.Add("CO2BrandLineExtnPackTy", typeof(string));
                output.Columns.Add("COType3T", typeof(string));
                output.Columns.Add("CO3TradingPartner", typeof(string));
                output.Columns.Add("COType4M_C", typeof(string));
                output.Columns.Add("CO4MovementType_Channel", typeof(string));
                output.Columns.Add("DUMMY_GROUPING", typeof(string));
                output.Columns.Add("KEY", typeof(string));
            }

            // Nine string columns, for 23 in total. DESCRIPTION, ACCOUNT and Division are names
            // other branches also define, but those branches never run for this code.
            if (GLObj.CODE == "CBTL")
            {
                output.Columns.Add("DMALLOCATION", typeof(string));
                output.Columns.Add("Division", typeof(string));
                output.Columns.Add("Account_Type", typeof(string));
                output.Columns.Add("NonLedger_Account", typeof(string));
                output.Columns.Add("MAIN_ACCOUNT", typeof(string));
                output.Columns.Add("ACCOUNT", typeof(string));
                output.Columns.Add("INVOICE", typeof(string));
                output.Columns.Add("DOCUMENT", typeof(string));
                output.Columns.Add("DESCRIPTION", typeof(string));
            }

            // Eight string columns, for 22 in total. Creation_Date is stored as text.
            if (GLObj.CODE == "BEYONICS")
            {
                output.Columns.Add("LEDGER_ID", typeof(string));
                output.Columns.Add("Creation_Date", typeof(string));
                output.Columns.Add("GL_COMPANY", typeof(string));
                output.Columns.Add("BUSINESS", typeof(string));
                output.Columns.Add("Industry", typeof(string));
                output.Columns.Add("Cost_Center", typeof(string));
                output.Columns.Add("Customer", typeof(string));
                output.Columns.Add("Intercompany", typeof(string));
            }

            // Either of two literals gives the same five columns, so reports for the two codes
            // share one schema: COMPANY at ordinal 14 through LineID at 18.
            if (GLObj.CODE == "GHOTEL" || GLObj.CODE == "YORK")
            {
                output.Columns.Add("COMPANY", typeof(string));
                output.Columns.Add("COST_CENTRE_DESC", typeof(string));
                output.Columns.Add("REPORT_GROUP", typeof(string));
                output.Columns.Add("REPORT_ORDER", typeof(string));
                output.Columns.Add("LineID", typeof(string));
            }

            // Six string columns, for 20 in total. COST_CENTRE_CODE is separate from the shared
            // Cost_Centre, so the two can hold different values in the same row.
            if (GLObj.CODE == "MELRARA")
            {
                output.Columns.Add("COMPANY", typeof(string));
                output.Columns.Add("NOTATION", typeof(string));
                output.Columns.Add("ACC_NAME", typeof(string));
                output.Columns.Add("ACC_NUM", typeof(string));
                output.Columns.Add("COST_CENTRE_CODE", typeof(string));
                output.Columns.Add("JOBLEVEL", typeof(string));
            }

            // Twelve columns, for 26 in total. AMOUNT_DEBIT and AMOUNT_CREDIT are decimal here, as
            // they are in every other branch that defines them, so code that totals them works
            // across those codes. IS_SPLIT is a string flag, not a bool.
            if (GLObj.CODE == "DMES")
            {
                output.Columns.Add("DIVISION_MAPCODE", typeof(string));
                output.Columns.Add("COMPANY", typeof(string));
                output.Columns.Add("SECTION", typeof(string));
                output.Columns.Add("ACCOUNT_NUMBER", typeof(string));
                output.Columns.Add("SUBLEDGER_TYPE", typeof(string));
                output.Columns.Add("SUBLEDGER", typeof(string));
                output.Columns.Add("SUBLEDGER_DESCRIPTION", typeof(string));
                output.Columns.Add("REMARK", typeof(string));
                output.Columns.Add("IS_SPLIT", typeof(string));
                output.Columns.Add("ID_FOR_SPLIT", typeof(string));
                output.Columns.Add("AMOUNT_DEBIT", typeof(decimal));
                output.Columns.Add("AMOUNT_CREDIT", typeof(decimal));
            }

            // SEQ is int in this branch but string in the other branches that use the name.
            // Sorting on SEQ is therefore numeric for this code and textual for those, and code
            // shared between them should not assume either type.
            if (GLObj.CODE == "PLPP")
            {
                output.Columns.Add("COMPANY", typeof(string));
                output.Columns.Add("DEPARTMENT", typeof(string));
                output.Columns.Add("ALLOW_DEDUCT_CODE", typeof(string));
                output.Columns.Add("CODE_DESCRIPTION", typeof(string));
                output.Columns.Add("COST_CENTRE", typeof(string));
                output.Columns.Add("AMOUNT_DC", typeof(decimal));
                output.Columns.Add("SEQ", typeof(int));
            }

            // Nine columns, for 23 in total, with the same decimal AMOUNT_DEBIT and AMOUNT_CREDIT
            // pair as elsewhere. IS_SPLIT is again a string flag.
            if (GLObj.CODE == "MONGODBSG")
            {
                output.Columns.Add("DEPARTMENT", typeof(string));
                output.Columns.Add("IS_SPLIT", typeof(string));
                output.Columns.Add("JE_HEADER", typeof(string));
                output.Columns.Add("ACCOUNT_NAME", typeof(string));
                output.Columns.Add("LOCATION_EXTERNAL_ID", typeof(string));
                output.Columns.Add("DEPT_EXTERNAL_ID", typeof(string));
                output.Columns.Add("MEMO", typeof(string));
                output.Columns.Add("AMOUNT_DEBIT", typeof(decimal));
                output.Columns.Add("AMOUNT_CREDIT", typeof(decimal));
            }

            // DEBIT_AMOUNT and CREDIT_AMOUNT are strings, matching their type in the other branch
            // that defines the pair. DATE is also text, for 23 columns in total.
            if (GLObj.CODE == "SCC")
            {
                output.Columns.Add("DATE", typeof(string));
                output.Columns.Add("COSTCENTRE_MAPCODE", typeof(string));
                output.Columns.Add("CLASSIFICATION", typeof(string));
                output.Columns.Add("DIVISION", typeof(string));
                output.Columns.Add("CST_ACC", typeof(string));
                output.Columns.Add("COST_CENTRE_DESC", typeof(string));
                output.Columns.Add("REF", typeof(string));
                output.Columns.Add("DEBIT_AMOUNT", typeof(string));
                output.Columns.Add("CREDIT_AMOUNT", typeof(string));
            }

            // Seven string columns, for 21 in total. Amount here is text and sits alongside the
            // shared decimal amount columns.
            if (GLObj.CODE == "TLM")
            {
                output.Columns.Add("COMPANY", typeof(string));
                output.Columns.Add("LINE_NO", typeof(string));
                output.Columns.Add("LAST_DAY_POSTING_DATE", typeof(string));
                output.Columns.Add("DESCRIPTION", typeof(string));
                output.Columns.Add("DIV_MAPCODE", typeof(string));
                output.Columns.Add("Amount", typeof(string));
                output.Columns.Add("SPLIT_TYPE", typeof(string));
            }

            // Both amount columns carry the STRING_ prefix and are typed string. They hold
            // preformatted text while the shared decimal columns keep numeric values.
            if (GLObj.CODE == "PANDORA")
            {
                output.Columns.Add("ACCOUNT_TYPE", typeof(string));
                output.Columns.Add("LEDGER_DIMENSION", typeof(string));
                output.Columns.Add("TXT", typeof(string));
                output.Columns.Add("STRING_AMOUNT_DEBIT", typeof(string));
                output.Columns.Add("STRING_AMOUNT_CREDIT", typeof(string));
            }

            // The same two STRING_AMOUNT columns as the previous block, again as text, plus
            // posting date, account and line descriptions, and the cost centre map code.
            if (GLObj.CODE == "KDF")
            {
                output.Columns.Add("POSTING_DATE", typeof(string));
                output.Columns.Add("ACCOUNT_DESCRIPTION", typeof(string));
                output.Columns.Add("CUSTOM_LINE_DESCRIPTION", typeof(string));
                output.Columns.Add("COST_CENTRE_MAPCODE", typeof(string));
                output.Columns.Add("STRING_AMOUNT_DEBIT", typeof(string));
                output.Columns.Add("STRING_AMOUNT_CREDIT", typeof(string));
            }

            // Four string columns at ordinals 14 to 17.
            if (GLObj.CODE == "UCT")
            {
                output.Columns.Add("COMPANY_CODE", typeof(string));
                output.Columns.Add("POSTING_KEY", typeof(string));
                output.Columns.Add("PROFIT_CENTER", typeof(string));
                output.Columns.Add("TEXT", typeof(string));
            }

            // Eleven string columns, for 25 in total. ORIGINAL_OUTLET and OUTLET are both present,
            // so a row can hold two different outlet values.
            if (GLObj.CODE == "KOUFU")
            {
                output.Columns.Add("COMPANY", typeof(string));
                output.Columns.Add("RECURRING_FREQUENCY", typeof(string));
                output.Columns.Add("POSTING_DATE", typeof(string));
                output.Columns.Add("DOCUMENT_NO", typeof(string));
                output.Columns.Add("ACCOUNT_TYPE", typeof(string));
                output.Columns.Add("ACCOUNT_NO", typeof(string));
                output.Columns.Add("ACCOUNT_NAME", typeof(string));
                output.Columns.Add("ORIGINAL_OUTLET", typeof(string));
                output.Columns.Add("OUTLET", typeof(string));
                output.Columns.Add("ACTIVITY", typeof(string));
                output.Columns.Add("DESCRIPTION", typeof(string));
            }

            // SUB_DEPARTMENT and SUB_DEPT are separate columns, so each must be filled on its own.
            // NAME, NAME_ON_LINE and GL_CODE_INTERNAL_ID make five string columns, for 19 in
            // total.
            if (GLObj.CODE == "GEPL")
            {
                output.Columns.Add("NAME_ON_LINE", typeof(string));
                output.Columns.Add("SUB_DEPARTMENT", typeof(string));
                output.Columns.Add("SUB_DEPT", typeof(string));
                output.Columns.Add("NAME", typeof(string));
                output.Columns.Add("GL_CODE_INTERNAL_ID", typeof(string));
            }

            // Six string columns, for 20 in total, ending with TAX_CODE and SPLIT_CODE.
            if (GLObj.CODE == "WLE")
            {
                output.Columns.Add("VAR_PROJ", typeof(string));
                output.Columns.Add("AU", typeof(string));
                output.Columns.Add("PROJECT", typeof(string));
                output.Columns.Add("TEXT", typeof(string));
                output.Columns.Add("TAX_CODE", typeof(string));
                output.Columns.Add("SPLIT_CODE", typeof(string));
            }

            // SEQ is a string here, unlike the int SEQ in an earlier branch, so ordering by it
            // compares characters.
            if (GLObj.CODE == "TUAS")
            {
                output.Columns.Add("FIELD", typeof(string));
                output.Columns.Add("SEQ", typeof(string));
                output.Columns.Add("SubTotalGlCode", typeof(string));
                output.Columns.Add("DebitCreditRowText", typeof(string));
            }

            // Seven string columns for separate account segments, at ordinals 14 to 20.
            if (GLObj.CODE == "PANDUIT")
            {
                output.Columns.Add("CORP", typeof(string));
                output.Columns.Add("DIV", typeof(string));
                output.Columns.Add("DEPT", typeof(string));
                output.Columns.Add("PROD", typeof(string));
                output.Columns.Add("CNTY", typeof(string));
                output.Columns.Add("STAT", typeof(string));
                output.Columns.Add("FUTURE", typeof(string));
            }

            // Twenty-four columns, for 38 in total. The amounts are decimal and CLAIM_GST_SEQUENCE
            // is int. The IS_ flags are strings. DATE and REPORT_DATE each have a CSV_ counterpart
            // held separately as text.
            if (GLObj.CODE == "SASS")
            {
                output.Columns.Add("Company", typeof(string));
                output.Columns.Add("JOURNAL", typeof(string));
                output.Columns.Add("YEAR", typeof(string));
                output.Columns.Add("PERIOD", typeof(string));
                output.Columns.Add("DATE", typeof(string));
                output.Columns.Add("CSV_DATE", typeof(string));
                output.Columns.Add("ENTRY", typeof(string));
                output.Columns.Add("GL", typeof(string));
                output.Columns.Add("GL_DESCRIPTION", typeof(string));
                output.Columns.Add("PAYCODE_DESCRIPTION", typeof(string));
                output.Columns.Add("EE_NO", typeof(string));
                output.Columns.Add("CREDITOR", typeof(string));
                output.Columns.Add("OUR_REF", typeof(string));
                output.Columns.Add("COST_CENTRE", typeof(string));
                output.Columns.Add("REPORT_DATE", typeof(string));
                output.Columns.Add("CSV_REPORT_DATE", typeof(string));
                output.Columns.Add("AMOUNT_DEBIT", typeof(decimal));
                output.Columns.Add("AMOUNT_CREDIT", typeof(decimal));
                output.Columns.Add("IS_SPLIT", typeof(string));
                output.Columns.Add("IS_CLAIM_GST", typeof(string));
                output.Columns.Add("ORI_PAYCODE", typeof(string));
                output.Columns.Add("CLAIM_GST_SEQUENCE", typeof(int));
                output.Columns.Add("IS_NEGATIVE_NETTWAGE", typeof(string));
                output.Columns.Add("IS_SKIP_LUMPSUM", typeof(string));
            }

            // REPORT_SECTION_ORDER is text, so ordering sections by it compares characters unless
            // the values have equal width.
            if (GLObj.CODE == "BRH")
            {
                output.Columns.Add("REPORT_SECTION", typeof(string));
                output.Columns.Add("REPORT_SECTION_ORDER", typeof(string));
                output.Columns.Add("COMMENTS", typeof(string));
                output.Columns.Add("Cost_Centre_Desc", typeof(string));
            }

            // Sixteen string columns, for 30 in total, including seven numbered analysis columns.
            // ORI_PAYCODE sits beside the shared PayCode and is a separate column.
            if (GLObj.CODE == "SDIC")
            {
                output.Columns.Add("Cost_Centre_Desc", typeof(string));
                output.Columns.Add("ACC_CODE", typeof(string));
                output.Columns.Add("TRANS_REF", typeof(string));
                output.Columns.Add("TRANS_DATE", typeof(string));
                output.Columns.Add("TRANS_DES", typeof(string));
                output.Columns.Add("CURR", typeof(string));
                output.Columns.Add("ANALYSISL1", typeof(string));
                output.Columns.Add("ANALYSISL2", typeof(string));
                output.Columns.Add("ANALYSISL3", typeof(string));
                output.Columns.Add("ANALYSISL4", typeof(string));
                output.Columns.Add("ANALYSISL5", typeof(string));
                output.Columns.Add("ANALYSISL6", typeof(string));
                output.Columns.Add("ANALYSISL7", typeof(string));
                output.Columns.Add("REPORT_TYPE", typeof(string));
                output.Columns.Add("ORI_PAYCODE", typeof(string));
                output.Columns.Add("MISCDES1", typeof(string));
            }

            // Two string columns, ACCOUNT and DESCRIPTION, at ordinals 14 and 15.
            if (GLObj.CODE == "NBSG")
            {
                output.Columns.Add("ACCOUNT", typeof(string));
                output.Columns.Add("DESCRIPTION", typeof(string));
            }

            // Seven string columns, for 21 in total. GL_Account and COST_CENTER are separate from
            // the shared GLCode and Cost_Centre columns.
            if (GLObj.CODE == "RSS")
            {
                output.Columns.Add("HEADER_TEXT", typeof(string));
                output.Columns.Add("REF", typeof(string));
                output.Columns.Add("COMPANY", typeof(string));
                output.Columns.Add("DEPARTMENT", typeof(string));
                output.Columns.Add("COST_CENTER", typeof(string));
                output.Columns.Add("GL_Account", typeof(string));
                output.Columns.Add("TEXT", typeof(string));
            }

            // LINE_NO is a string, so sorting on it is textual. The branch adds five columns, for
            // 19 in total.
            if (GLObj.CODE == "AWAC")
            {
                output.Columns.Add("LINE_NO", typeof(string));
                output.Columns.Add("BUSINESS_AREA", typeof(string));
                output.Columns.Add("COST_CENTER_MAPCODE", typeof(string));
                output.Columns.Add("PROFIT_MAPCODE", typeof(string));
                output.Columns.Add("LINE_ITEM_TEXT", typeof(string));
            }

            // This literal and the one tested next differ after the shared prefix, so == keeps
            // them apart. Each has its own columns.
            if (GLObj.CODE == "TSA_SAP")
            {
                output.Columns.Add("LINE_NO", typeof(string));
                output.Columns.Add("Cost_Centre_Desc", typeof(string));
                output.Columns.Add("DESCRIPTION", typeof(string));
            }

            // Seven string columns, for 21 in total, including three numbered cost centre parts.
            if (GLObj.CODE == "TSA_DIS")
            {
                output.Columns.Add("COMPANY_CODE", typeof(string));
                output.Columns.Add("COMPANY_MAPCODE", typeof(string));
                output.Columns.Add("COST_CENTER_C1", typeof(string));
                output.Columns.Add("COST_CENTER_C2", typeof(string));
                output.Columns.Add("COST_CENTER_C3", typeof(string));
                output.Columns.Add("CUSTOM_DESCRIPTION", typeof(string));
                output.Columns.Add("DEPARTMENT", typeof(string));
            }

            // Twenty-seven columns, for 41 in total, the longest single block in this method. All
            // are strings, including ORI_AMT, so amounts kept here are text. The ten
            // AddDescription columns are numbered 1 to 10.
            if (GLObj.CODE == "STRACO")
            {
                output.Columns.Add("Layout", typeof(string));
                output.Columns.Add("JournalType", typeof(string));
                output.Columns.Add("TransactionRef", typeof(string));
                output.Columns.Add("AccountingPeriod", typeof(string));
                output.Columns.Add("TransDate", typeof(string));
                output.Columns.Add("Department", typeof(string));
                output.Columns.Add("SalesCounter", typeof(string));
                output.Columns.Add("TicketType", typeof(string));
                output.Columns.Add("CustomerMix", typeof(string));
                output.Columns.Add("RetailOutlet", typeof(string));
                output.Columns.Add("GST", typeof(string));
                output.Columns.Add("EventType", typeof(string));
                output.Columns.Add("TransType", typeof(string));
                output.Columns.Add("Description", typeof(string));
                output.Columns.Add("AddDescription1", typeof(string));
                output.Columns.Add("AddDescription2", typeof(string));
                output.Columns.Add("AddDescription3", typeof(string));
                output.Columns.Add("AddDescription4", typeof(string));
                output.Columns.Add("AddDescription5", typeof(string));
                output.Columns.Add("AddDescription6", typeof(string));
                output.Columns.Add("AddDescription7", typeof(string));
                output.Columns.Add("AddDescription8", typeof(string));
                output.Columns.Add("AddDescription9", typeof(string));
                output.Columns.Add("AddDescription10", typeof(string));
                output.Columns.Add("ORI_PAYCODE", typeof(string));
                output.Columns.Add("IS_CLAIM_GST", typeof(string));
                output.Columns.Add("ORI_AMT", typeof(string));
            }

            // Fourteen string columns, for 28 in total. EXCHANGE_RATE, YEAR and POSTING_PERIOD are
            // held as text, so the table performs no numeric or date checks on them.
            if (GLObj.CODE == "DKSH")
            {
                output.Columns.Add("COMPANY_CODE", typeof(string));
                output.Columns.Add("YEAR", typeof(string));
                output.Columns.Add("DOCUMENT_TYPE", typeof(string));
                output.Columns.Add("DOCUMENT_DATE", typeof(string));
                output.Columns.Add("POSTING_DATE", typeof(string));
                output.Columns.Add("POSTING_PERIOD", typeof(string));
                output.Columns.Add("EXCHANGE_RATE", typeof(string));
                output.Columns.Add("CURRENCY", typeof(string));
                output.Columns.Add("REFERENCE", typeof(string));
                output.Columns.Add("TAX_CODE", typeof(string));
                output.Columns.Add("BUSINESS_AREA", typeof(string));
                output.Columns.Add("PROFIT_CENTER", typeof(string));
                output.Columns.Add("COST_CENTER", typeof(string));
                output.Columns.Add("TEXT", typeof(string));
            }

            // SEQ is a string here, so ordering by it is textual. The branch adds two columns, for
            // 16 in total.
            if (GLObj.CODE == "TLL")
            {
                output.Columns.Add("SEQ", typeof(string));
                output.Columns.Add("COST_CENTRE_DESC", typeof(string));
            }

            // Four string columns, for 18 in total. REVERSE_DATE is text, and REVERSE_ENTRY is a
            // string rather than a bool.
            if (GLObj.CODE == "WICA")
            {
                output.Columns.Add("ACCOUNT_TYPE", typeof(string));
                output.Columns.Add("TRANSACTION_TEXT", typeof(string));
                output.Columns.Add("REVERSE_ENTRY", typeof(string));
                output.Columns.Add("REVERSE_DATE", typeof(string));
            }

            // Two string columns at ordinals 14 and 15. Company is spelled in mixed case here.
            if (GLObj.CODE == "LPMK")
            {
                output.Columns.Add("COST_CENTRE_DESC", typeof(string));
                output.Columns.Add("Company", typeof(string));
            }

            // Fourteen string columns, for 28 in total. Amount is text here, separate from the
            // shared decimal amounts.
            if (GLObj.CODE == "QUESS")
            {
                output.Columns.Add("COST_CENTRE_DESC", typeof(string));
                output.Columns.Add("NO", typeof(string));
                output.Columns.Add("INDICATOR", typeof(string));
                output.Columns.Add("Company", typeof(string));
                output.Columns.Add("DOCUMENT_TYPE", typeof(string));
                output.Columns.Add("DOCUMENT_DATE", typeof(string));
                output.Columns.Add("REFERENCE_NO", typeof(string));
                output.Columns.Add("HEADER_TEXT", typeof(string));
                output.Columns.Add("POSTING_KEY", typeof(string));
                output.Columns.Add("LINE_ITEM_TEXT", typeof(string));
                output.Columns.Add("PROFIT_CENTRE", typeof(string));
                output.Columns.Add("LOGIN_EMPLOYEE_NO", typeof(string));
                output.Columns.Add("GLAccount", typeof(string));
                output.Columns.Add("Amount", typeof(string));
            }

            // MAPCODE is the only addition, at ordinal 14.
            if (GLObj.CODE == "SAS")
            {
                output.Columns.Add("MAPCODE", typeof(string));
            }

            // Three string columns at ordinals 14 to 16.
            if (GLObj.CODE == "AESEN")
            {
                output.Columns.Add("REFERENCE", typeof(string));
                output.Columns.Add("COST_CENTRE_MAPCODE", typeof(string));
                output.Columns.Add("TEXT", typeof(string));
            }

            // The inner parentheses are needed because && binds tighter than ||. Without them the
            // first literal would match without the report flag, and only the second would need
            // IsCustomGLReport. BaseAmount is decimal and IsEmpRefNoEmpty is int. The branch adds
            // twelve columns.
            if ((GLObj.CODE == "ACCOR" || GLObj.CODE == "QANTAS") && GLObj.IsCustomGLReport)
            {
                output.Columns.Add("COMPANY", typeof(string));
                output.Columns.Add("BaseAmount", typeof(decimal));
                output.Columns.Add("CONTRACT_CURRENCY", typeof(string));
                output.Columns.Add("Classification_Desc", typeof(string));
                output.Columns.Add("GLAccIndicator", typeof(string));
                output.Columns.Add("Division", typeof(string));
                output.Columns.Add("EmpRefNo", typeof(string));
                output.Columns.Add("T10", typeof(string));
                output.Columns.Add("PayItemDesc", typeof(string));
                output.Columns.Add("CurrencyType", typeof(string));
                output.Columns.Add("IsEmpRefNoEmpty", typeof(int));
                output.Columns.Add("Ref", typeof(string));
            }

            // Both comparisons are exact, so GLReportFormat must be the lower-case literal excel.
            // A different case or any other format leaves the table with just the 14 shared
            // columns for this code.
            if (GLObj.CODE == "GB" && GLObj.GLReportFormat == "excel")
                output.Columns.Add("profitcenter", typeof(string));

            // The table is returned with columns only and no rows. Adding rows is left to the
            // caller.
            return output;
        }
    }
}
