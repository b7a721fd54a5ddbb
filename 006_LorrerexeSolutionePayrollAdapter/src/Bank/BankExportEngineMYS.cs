/*
 * Produces bank payment export output in three forms: a text or Excel file written record by
 * record, an XML payment document built from tag|value strings, and a FlexCel attachment report
 * whose model depends on the bank code. Each entry point first calls setStaticParams and
 * preparePayPara, then picks the main query: regular pay, claim GIRO, or claim GIRO for the UNIX
 * customization with TKM1 or SMBCG3. The inherited loop* writers then produce the file sections.
 * Stages report failure by setting dbconn.ErrMsg, and a non-empty message after a stage makes the
 * method return null. The methods share _staticParams, _engineParams, _memoryStream,
 * _streamWriter, tempdt and the workbook fields, so one engine instance serves one export at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Cells;
using Lorrerex.DbUtil;
using System.Transactions;
using System.Web;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;
using System.Xml.Linq;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.BankExport.Controllers;
using MethodsUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters.Bank
{
    public partial class BankExportEngineMYS : BankExportEngine
    {
        // A claim GIRO's rows, split by account share.
        private DataTable tempdt;

        /// <summary>
        /// Opens its own connection from the session's DbToken so callers without a connection can
        /// ask for settlement info, then closes it and returns what the ref overload found.
        /// </summary>
        private bool GetSettlementInfo()
        {
            DbConnect dbconn = new DbConnect();
            dbconn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
            bool found = GetSettlementInfo(ref dbconn);
            dbconn.CloseConnection();
            return found;
        }

        /// <summary>The whole file; a claim GIRO's detail records come from tempdt.</summary>
        private void loopQuery(DbConnect dbconn, bool claim)
        {
            // Non-claim exports go to the single-argument overload. Only claim GIRO uses the
            // tempdt-driven path below.
            if (!claim)
            {
                loopQuery(dbconn);
                return;
            }
            // Sections are written in file order: header, the "A" extra records, one detail record
            // per tempdt row, the "Z" extra records, then the footer.
            loopHeaderControl(ref dbconn);
            loopOtherDetail("A", ref dbconn);
            // tempdt is filled only by processBankExport when CLMGIRO is "1". Calling this path
            // without that step passes whatever tempdt last held.
            loopDetailRows(tempdt, dbconn);
            loopOtherDetail("Z", ref dbconn);
            loopFooterDetail(ref dbconn);
        }

        #region excel
        /// <summary>
        /// Loads Blank.xls as the template and clears all of its rows, so a workbook left over
        /// from an earlier export starts blank.
        /// </summary>
        private void ExcelOpen()
        {
            // MapPath resolves the relative path against the current request, so this needs a live
            // HttpContext and an upload folder one level above the page.
            tcWorkBook.Open(HttpContext.Current.Server.MapPath("../upload/Blank.xls"));
            tcWorkSheets = tcWorkBook.Worksheets;
            tcWorkSheet = tcWorkSheets[0];
            cell = tcWorkSheet.Cells;
            // MaxDataRow is a zero-based index, so adding 1 gives the number of rows to delete.
            cell.DeleteRows(0, cell.MaxDataRow + 1, true); // clear excel data
        }
        #endregion

        /// <summary>
        /// Checks the main query's employees before export. It returns false with a message in
        /// dbconn.ErrMsg when the selected bank needs a BIC and some employees have none, or when
        /// employees paid by bank have no account number. It opens the passed connection itself, so
        /// _engineParams.sMainQuery must already be set.
        /// </summary>
        private bool checkBICCodeIsEmpty(ref DbConnect dbconn)
        {
            bool b = true;
            dbconn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
            // Lists the bank codes whose export formats use a CBIC or BIC formula field. DISTINCT
            // keeps each code once, so the inner loop below runs at most once and no employee is
            // listed twice in this pass.
            _engineParams.sSQL = "select DISTINCT RTRIM(CODE)CODE from OUTDSK_IBG_D where formula_code in ('CBIC','BIC') ORDER BY CODE";
            DataTable dt = new DataTable();
            dbconn.OpenTable(_engineParams.sSQL, dt);

            DataTable dt2 = new DataTable();
            // The main query's rows must carry EmpBIC, EMPCODE, BANK_ID and BANK_AC_NO columns, or
            // the lookups below throw.
            dbconn.OpenTable(_engineParams.sMainQuery, dt2);
            List<string> empcode = new List<string>();

            // When no format uses a BIC formula, the BIC pass is skipped and only the account
            // check runs.
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // The BIC check applies only when the selected bank code is one of the
                    // BIC-using codes. For example, if the query returns codes X and Y and
                    // PBankCode is Z, no employee is checked for a BIC.
                    if (dr["CODE"].ToString() == _staticParams.PBankCode)
                    {
                        foreach (DataRow mdr in dt2.Rows)
                        {
                            if (mdr["EmpBIC"].ToString().Trim() == "")
                            {
                                empcode.Add(mdr["EMPCODE"].ToString().Trim());
                            }
                        }

                    }
                }
                // A non-empty string from ListEMPBICCode means at least one employee code was
                // collected. The same text becomes the error message.
                if (!string.IsNullOrEmpty(ListEMPBICCode(empcode)))
                {
                    dbconn.ErrMsg = ListEMPBICCode(empcode);
                    return false;
                }

            }

            // The empcode list is not cleared between passes, so the account pass appends to
            // whatever the BIC pass collected.
            if (dt2.Rows.Count > 0)
            {
                foreach (DataRow mdr in dt2.Rows)
                {
                    // Employees whose BANK_ID is CASH or CHEQ are paid without a transfer, so they
                    // are exempt from the account-number check.
                    if (mdr["BANK_ID"].ToString().Trim() != "CASH" && mdr["BANK_ID"].ToString().Trim() != "CHEQ")
                        if (mdr["BANK_AC_NO"].ToString().Trim() == "" || string.IsNullOrEmpty(mdr["BANK_AC_NO"].ToString().Trim()))
                            empcode.Add(mdr["EMPCODE"].ToString().Trim());
                }
                if (!string.IsNullOrEmpty(ListEMPCodeBankAcc(empcode)))
                {
                    dbconn.ErrMsg = ListEMPCodeBankAcc(empcode);
                    return false;
                }

            }
            // Reached only when neither pass produced a message.
            return b;
        }
        /// <summary>
        /// Builds a bank XML payment document. It reads the layout components and the header and
        /// detail tag|value lists, groups the details into transactions, serialises through
        /// GenerateBankXML, prepends a declaration, and returns the bytes in a new stream. It
        /// returns null when validation or any stage sets dbconn.ErrMsg.
        /// </summary>
        public System.IO.MemoryStream processBankExportXML(StaticParams sp, DbConnect dbconn)
        {
            setStaticParams(sp);
            // Sets the format to XML before preparePayPara and the loop calls run. The plain
            // export below resets it to empty.
            _staticParams.FileFormat = "XML";
            _memoryStream = new System.IO.MemoryStream();

            try
            {
                bool retVal = preparePayPara();
                // The XML path always uses the regular pay query. Claim GIRO queries are not
                // selected here.
                _engineParams.sMainQuery = getMainQry();

                if (!checkBICCodeIsEmpty(ref dbconn))
                    return null;

                List<string> components = new List<string>();
                // The components are positional: [0] is "version|encoding", [1] is the Document
                // namespace, [2] the second-level tag, [3] the transaction starting tag, [4] its
                // position, and [5] the tag that opens each transaction. Fewer than six entries
                // make the indexing below throw.
                components = LoadXML_BaseComponents(ref dbconn);
                if (dbconn.ErrMsg != "")
                    return null;

                BankExportXMLBase xmlBase = new BankExportXMLBase();

                // The first component must contain a '|'. For example, "1.0|UTF-8" gives version
                // 1.0 and encoding UTF-8, while a value without '|' makes version_encoding[1]
                // throw.
                string[] version_encoding = components[0].Split('|');
                xmlBase.XmlVersion = version_encoding[0];
                xmlBase.XmlEncoding = version_encoding[1];

                BankExportXMLTag rootTag = new BankExportXMLTag();
                rootTag.XmlTag = "Document";
                // The attribute name is written as "Xmlns" here. The serialised text is rewritten
                // to "xmlns" before output, at the line that builds baseXML.
                rootTag.AttrName = "Xmlns";
                rootTag.AttrValue = components[1].ToString();
                
                xmlBase.RootXmlTag = rootTag;

                BankExportXMLTag rootTag2 = new BankExportXMLTag();
                rootTag2.XmlTag = components[2].ToString();
                // Only the JPMXML and BNPXML codes put an attribute on the second-level tag. For
                // all other banks it carries only its name. "xmlnsxsi" is rewritten to "xmlns:xsi"
                // in the final text.
                if(sp.PBankCode == "JPMXML")
                {
                    rootTag2.AttrName = "xmlnsxsi";
                    rootTag2.AttrValue = "http://www.w3.org/2001/XMLSchema-instance";
                }
                if (sp.PBankCode == "BNPXML")
                {
                    rootTag2.AttrName = "xmlnsxsi";
                    rootTag2.AttrValue = "http://www.w3.org/2001/XMLSchema-insance";
                }

                xmlBase.RootXmlTag2 = rootTag2;

                BankExportXMLTag transStartingTag = new BankExportXMLTag();
                transStartingTag.XmlTag = components[3].ToString();
                xmlBase.TransactionStartingTag = transStartingTag;

                xmlBase.TransactionStartingTagPosition = components[4].ToString();
                xmlBase.XMLHeader = new List<BankExportXMLTag>();
                xmlBase.XMLTransaction = new List<List<BankExportXMLTag>>();



                List<string> headerList = new List<string>();
                // Each header entry is "tag|value" and becomes one header tag. Only the first two
                // parts are used, so "A|B|C" yields tag A with value B. An entry without '|'
                // throws.
                headerList = loopHeaderControl(ref dbconn);
                if (dbconn.ErrMsg != "")
                    return null;

                for(int x = 0; x < headerList.Count; x++)
                {
                    BankExportXMLTag headerXML = new BankExportXMLTag();
                    string[] tag_value = headerList[x].Split('|');
                    headerXML.XmlTag = tag_value[0];
                    headerXML.XmlValue = tag_value[1];
                    xmlBase.XMLHeader.Add(headerXML);
                }

                List<string> listDetail = new List<string>();
                // Detail entries are also "tag|value", in file order. Their grouping into
                // transactions depends only on which entries match components[5].
                listDetail = loopDetailControl(ref dbconn);
                if (dbconn.ErrMsg != "")
                    return null;

                List<BankExportXMLTag> sTransactionList = new List<BankExportXMLTag>();

                // Groups the flat detail list into transactions. Each entry whose tag equals
                // components[5] starts a new group, and the previous group is added unless this is
                // the first entry. With start tag T and entries T|1, A|x, T|2, A|y, the result is
                // two groups, [T,A] and [T,A]. Entries before the first T form a group of their
                // own. An empty list adds no transactions.
                for (int x = 0; x < listDetail.Count; x++)
                {
                    string[] tag_value = listDetail[x].Split('|');

                    if(components[5].ToString().Equals(tag_value[0]))
                    {
                        if(x != 0)
                        {
                            xmlBase.XMLTransaction.Add(sTransactionList);
                        }                        
                        sTransactionList = new List<BankExportXMLTag>();

                        BankExportXMLTag transactionXML = new BankExportXMLTag();
                        transactionXML.XmlTag = tag_value[0];
                        transactionXML.XmlValue = tag_value[1];
                        sTransactionList.Add(transactionXML);
                    }
                    else
                    {
                        BankExportXMLTag transactionXML = new BankExportXMLTag();
                        transactionXML.XmlTag = tag_value[0];
                        transactionXML.XmlValue = tag_value[1];
                        sTransactionList.Add(transactionXML);
                    }

                    // The last group has no following start tag to close it, so it is added when
                    // the final entry is processed.
                    if (x == listDetail.Count - 1)
                    {
                        xmlBase.XMLTransaction.Add(sTransactionList);
                    }
                }

                XDocument xDoc = new XDocument();
                xDoc = GenerateBankXML(xmlBase);

                if (xDoc == null) { throw new ArgumentNullException("doc"); }
                // XDocument.ToString() leaves out the XML declaration, so one is written by hand.
                // The default declares utf-8 with standalone="no".
                string baseXML = "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"no\"?>" + Environment.NewLine;
                // These two bank codes get a shorter declaration with upper-case UTF-8 and no
                // standalone attribute.
                if (sp.PBankCode == "JPMXML" || sp.PBankCode == "BNPXML")
                    baseXML = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + Environment.NewLine;
                // The string replacements turn the capitalised "Xmlns" into "xmlns" and "xmlnsxsi"
                // into "xmlns:xsi". Any other text containing these sequences is changed too.
                baseXML = baseXML + xDoc.ToString().Replace("Xmlns","xmlns").Replace("xmlnsxsi", "xmlns:xsi");

                Byte[] bytes = xDoc != null ? System.Text.Encoding.ASCII.GetBytes(baseXML) : null;
                // Replaces the empty stream created at the start with one wrapping the encoded
                // bytes.
                _memoryStream = new MemoryStream(bytes);

                if (dbconn.ErrMsg != "")
                    return null;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return _memoryStream;
        }


        /// <summary>
        /// Writes a complete text export, or a CITIG3 Excel workbook, into a new memory stream. For
        /// claim GIRO it first updates the claim payment period and loads the split claim rows into
        /// tempdt. It then validates BICs and accounts, and writes every section through loopQuery.
        /// It returns null on a failed settlement lookup, a failed validation, or an error message.
        /// </summary>
        public System.IO.MemoryStream processBankExport(StaticParams sp, ref DbConnect dbconn)
        {
            setStaticParams(sp);
            // Clears any XML format left by an earlier processBankExportXML call on the same
            // engine.
            _staticParams.FileFormat = string.Empty;
            _memoryStream = new System.IO.MemoryStream();

            // CITIG3 writes cells into the template workbook. Every other bank writes text lines
            // through a StreamWriter over the memory stream.
            if (_staticParams.PBankCode == "CITIG3")
            {
                ExcelOpen();
            }
            else
                _streamWriter = new System.IO.StreamWriter(_memoryStream);

            try
            {
                bool retVal = preparePayPara();
                bool status = true;

                // Settlement info is fetched only for multi-page exports. A false result ends the
                // export with null, and the finally block still runs.
                if (_staticParams.IsMultiPage == "MULTI")
                    status = GetSettlementInfo();

                if (!status)
                    return null;

                // Claim GIRO for the UNIX customization with TKM1 or SMBCG3 uses its own period
                // update and query. Any other claim GIRO uses the generic update, which is passed
                // the connection and transaction by reference.
                if (sp.CLMGIRO == "1" && PayrollSession.Customize_Company == "UNIX" && (_staticParams.PBankCode == "TKM1" || _staticParams.PBankCode == "SMBCG3"))
                {
                    UpdateClaimPaymentPeriodUNIX(ref dbconn, sp.LoginCycle, sp.CPeriod);
                    _engineParams.sMainQuery = getMainQryClaimUNIX();
                }
                else if (sp.CLMGIRO == "1")
                {
                    UpdateClaimPaymentPeriod(ref dbconn.dbConn, ref dbconn.dbTrans, sp.CPeriod, sp.SolutionVersion);
                    _engineParams.sMainQuery = getMainQryClaim();
                }
                else
                    _engineParams.sMainQuery = getMainQry();

                if (sp.CLMGIRO == "1")
                {
                    DbConnect b = new DbConnect();
                    b.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
                    // The claim rows are loaded on a separate connection, so the caller's
                    // connection and transaction are left as the period update set them.
                    _engineParams.retVal = b.OpenTable(_engineParams.sMainQuery, "TableEmpTrxHdr");
                    tempdt = b.dbDataSet.Tables["TableEmpTrxHdr"];

                    // Rewrites tempdt with amounts split per employee. loopQuery's claim path
                    // reads the result.
                    tempdt = ComputeAmountBySplitEmployee(tempdt, false);
                    b.CloseConnection();
                }


                // Validation runs only after the main query is chosen, because checkBICCodeIsEmpty
                // executes _engineParams.sMainQuery.
                if (!checkBICCodeIsEmpty(ref dbconn))
                    return null;

                if (sp.CLMGIRO == "1")
                    loopQuery(dbconn, true);
                else
                    loopQuery(dbconn, false);

                // The loop writers report problems through ErrMsg rather than by throwing, so this
                // check decides between null and the stream.
                if (dbconn.ErrMsg != "")
                    return null;
            }

            catch (Exception ex) { throw ex; }
            finally { if (_streamWriter != null) _streamWriter.Close(); }

            // As in BankExportEngine, the workbook is saved straight into the returned stream, so
            // the shared template is only read.
            if (_staticParams.PBankCode == "CITIG3")
                tcWorkBook.Save(_memoryStream, FileFormatType.Excel97To2003);
            // Closing the StreamWriter in finally also closes the memory stream. A closed
            // MemoryStream still allows ToArray.
            return _memoryStream;
        }


        /// <summary>
        /// Writes one section of a text export per call: count 0 writes the header, 1 writes the
        /// "A" records, the details and the "Z" records, and 2 writes the footer. Any other count
        /// produces an empty stream. Unlike the full export, it does no BIC, account or settlement
        /// checks and has no Excel path. Each call builds a fresh stream, so a caller joins the
        /// three results itself.
        /// </summary>
        public System.IO.MemoryStream processBankExport(StaticParams sp, int count, DbConnect dbconn)
        {
            setStaticParams(sp);
            _memoryStream = new System.IO.MemoryStream();

            try
            {
                bool retVal = preparePayPara();
                _streamWriter = new System.IO.StreamWriter(_memoryStream);

                // The query choice and claim period updates match the full export. They run on
                // every call, so a three-call export repeats the period update three times.
                if (sp.CLMGIRO == "1" && PayrollSession.Customize_Company == "UNIX" && (_staticParams.PBankCode == "TKM1" || _staticParams.PBankCode == "SMBCG3"))
                {
                    UpdateClaimPaymentPeriodUNIX(ref dbconn, sp.LoginCycle, sp.CPeriod);
                    _engineParams.sMainQuery = getMainQryClaimUNIX();
                }
                else if (sp.CLMGIRO == "1")
                {
                    UpdateClaimPaymentPeriod(ref dbconn.dbConn, ref dbconn.dbTrans, sp.CPeriod, sp.SolutionVersion);
                    _engineParams.sMainQuery = getMainQryClaim();
                }
                else
                    _engineParams.sMainQuery = getMainQry();

                switch (count)
                {
                    case 0:
                        loopHeaderControl(ref dbconn);
                        break;
                    case 1:
                        loopOtherDetail("A", ref dbconn);
                        loopDetailControl(ref dbconn);
                        loopOtherDetail("Z", ref dbconn);
                        break;
                    case 2:
                        loopFooterDetail(ref dbconn);
                        break;
                }

                if (dbconn.ErrMsg != "")
                    return null;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { _streamWriter.Close(); }

            return _memoryStream;
        }


        /// <summary>
        /// Sets the static params and main query for the attachment report, like the export methods
        /// but without updating claim payment periods. For UOBYR2KN it also computes
        /// _engineParams.hashTotal, which the report later reads.
        /// </summary>
        private void PrepareBankExportParam(StaticParams sp)
        {
            setStaticParams(sp);

            try
            {
                bool retVal = preparePayPara();

                if (sp.CLMGIRO == "1" && PayrollSession.Customize_Company == "UNIX" && (_staticParams.PBankCode == "TKM1" || _staticParams.PBankCode == "SMBCG3"))
                {
                    _engineParams.sMainQuery = getMainQryClaimUNIX();
                }
                else if (sp.CLMGIRO == "1")
                {
                    _engineParams.sMainQuery = getMainQryClaim();
                }

                else
                    _engineParams.sMainQuery = getMainQry();

                // The UOB hash starts from doHashTotalUOBCMS(0). Each row is then copied into
                // _engineParams, and doHashTotalUOBCMS(1) is applied only for rows with a positive
                // net wage, so zero and negative wages add nothing.
                if (sp.PBankCode == "UOBYR2KN")
                {
                    doHashTotalUOBCMS(0);
                    DbConnect dbconn = new DbConnect();
                    dbconn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
                    _engineParams.retVal = dbconn.OpenTable(_engineParams.sMainQuery, "TableEmpTrxHdr");

                    if (_engineParams.retVal)
                    {
                        if (dbconn.dbDataSet.Tables["TableEmpTrxHdr"].Rows.Count > 0)
                        {

                            foreach (DataRow mdr in dbconn.dbDataSet.Tables["TableEmpTrxHdr"].Rows)
                            {
                                _engineParams.bankAC = mdr["BANK_AC_NO"].ToString().Trim();
                                _engineParams.bankId = mdr["BANK_ID"].ToString().Trim();
                                _engineParams.bankBranch = mdr["BANK_BRANCH"].ToString().Trim();
                                _engineParams.empCode = mdr["EMPCODE"].ToString().Trim();
                                _engineParams.empName = mdr["EMP_NAME"].ToString().Trim();
                                _engineParams.empBankCode = mdr["BANK_ID"].ToString().Trim();
                                _engineParams.nettWage = GlobalMethods.checkNullToZero(mdr["NETT_WAGE"].ToString());
                                _engineParams.lastPayDate = mdr["LAST_PAYMENT_DATE"].ToString().Trim();
                                _engineParams.payGroup = mdr["PAY_GROUP"].ToString().Trim();

                                if (_engineParams.nettWage > 0)
                                {
                                    doHashTotalUOBCMS(1);
                                }
                            }
                        }
                        else
                            _engineParams.hashTotal = 0;
                    }
                    dbconn.CloseConnection();
                }
            }
            catch (Exception ex) { throw ex; }
        }

        /// <summary>
        /// Builds the attachment report for the selected bank and returns it as a FlexCel workbook.
        /// The bank code picks a report model, the model is filled with company, period, date,
        /// text-box values and control totals from getSpecialValue, and GenerateReport is called on
        /// it. fileName is used only by the DBS customization model.
        /// </summary>
        public XlsFile processBankExportAttachRpt_Flexcel(StaticParams sp, string fileName = "")
        {
            XlsFile xlsFile = null;
            BankExportModal bExport = null;
            // Must run first: it sets _staticParams and the main query, which the models and
            // special values below depend on.
            PrepareBankExportParam(sp);

            _staticParams.MaskNRIC = sp.MaskNRIC;

            DbConnect dbconn = new DbConnect();
            dbconn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);

            string result = string.Empty;
            // A blank query code is shown as "ALL" in the models that display it.
            string query = PayrollSession.QueryCode.Trim();

            // The code is trimmed here, but some cases below compare the untrimmed PBankCode, so a
            // padded code can reach a case yet fail those inner tests.
            switch (_staticParams.PBankCode.Trim())
            {
                case "MIZ":
                case "MIZN":
                case "MIZUHO":
                case "MIZUHOG3":
                    BankExportMIZ m = new BankExportMIZ(GetDataTableForBankExport(), BankExportMIZ.Sorting.Default)
                    {
                        COMPANY = _engineParams.company.Replace("'", "''"),
                        PERIOD = _staticParams.CPeriod,
                        CycleType = (BankExportMIZ.Cycle)_staticParams.Cycle,
                    };
                    m.QUERY = string.IsNullOrEmpty(query) ? "ALL" : query;
                    m.HidePeriodCycleQuery = !_staticParams.cbxPeriodCycleQuery;
                    m.COMPANYBANKACCOUNTNO = _engineParams.companyBankAccountNo;
                    m.DATEEDIT1 = _staticParams.DateEdit1;
                    m.TEXTBOX3 = _staticParams.TextBox3;
                    m.TEXTBOX4 = _staticParams.TextBox4;

                    double retHashMIZ = Convert.ToDouble(GlobalMethods.checkNullToZero(new BankExportEngine(_staticParams, _engineParams).getSpecialValue("HMIZ", dbconn)));
                    m.HASHTOTAL = retHashMIZ.ToString();

                    bExport = m;
                    break;
                case "HEX":
                case "HKB":
                    result = string.Empty;
                    // Company names are looked up with single quotes doubled, so a code like O'K
                    // becomes O''K inside the SQL literal.
                    dbconn.ExecuteScalar("SELECT CompanyName FROM COMPANIES WHERE CompanyCode='" + (_engineParams.company ?? string.Empty).Replace("'", "''") + "'", false, ref result);

                    bExport = new BankExportUOB()
                    {
                        COMPANY = result.Trim().Replace("'", "''"),
                        PERIOD = GlobalMethods.getLongPeriod(_staticParams.CPeriod, true),
                        DATEEDIT1 = _staticParams.DateEdit1,
                        CONTROLCOUNT = Convert.ToInt32(new BankExportEngine(_staticParams, _engineParams).getSpecialValue("NRN2", dbconn)),
                        CONTROLAMOUNT = Convert.ToDouble(GlobalMethods.checkNullToZero(new BankExportEngine(_staticParams, _engineParams).getSpecialValue("CRD", dbconn))) / 100
                    };
                    break;
                case "SWA":
                    bExport = new BankExportSWA(GetDataTableForBankExport(), BankExportSWA.Sorting.Default)
                    {
                        COMPANY = _engineParams.company.Replace("'", "''"),
                        COMPANYBANKACCOUNTNO = _engineParams.companyBankAccountNo,
                        DATEEDIT1 = _staticParams.DateEdit1,
                        LONGPERIOD = GlobalMethods.getLongPeriod(_staticParams.CPeriod, false).Replace('-', ' ').ToString().Trim()
                    };
                    break;
                case "OCBC":
                case "OCBC3":
                    string strSQL = string.Empty, retCompanyName = string.Empty;
                    // OCBC looks up the company by CSelectCompany rather than
                    // _engineParams.company.
                    strSQL = "SELECT COMPANYNAME FROM COMPANIES WHERE COMPANYCODE='" + (_staticParams.CSelectCompany ?? string.Empty).Replace("'", "''") + "'";
                    dbconn.ExecuteScalar(strSQL, false, ref retCompanyName);
                    // The shared connection is closed here and not used again in this case. The
                    // close at the end of the method runs as well.
                    dbconn.CloseConnection();

                    BankExportOCBC oExport = new BankExportOCBC(GetDataTableForBankExport(), BankExportOCBC.Sorting.Default);
                    oExport.EDITCOCODE = _staticParams.TextBox1;
                    oExport.COMPANY = retCompanyName.ToString().Trim().Replace("'", "''");
                    // Joins the company bank code, branch and account with dashes. For example,
                    // code 7339, branch 501 and account 1234567 give 7339-501-1234567.
                    oExport.COMPANYBANKID = _engineParams.companyBankCode.Trim() + "-" + _engineParams.companyBankBranch.Trim() + "-" + _engineParams.companyBankAccountNo.Trim();
                    oExport.DATEEDIT1 = _staticParams.DateEdit1;
                    oExport.DATEEDIT2 = _staticParams.DateEdit2;
                    oExport.TEXTBOX3 = _staticParams.TextBox2;
                    oExport.PERIOD = _staticParams.CPeriod;
                    oExport.CycleType = (BankExportOCBC.Cycle)_staticParams.Cycle;
                    oExport.QUERY = string.IsNullOrEmpty(query) ? "ALL" : query;
                    oExport.HidePeriodCycleQuery = !_staticParams.cbxPeriodCycleQuery;
                    // Only plain OCBC shows the reference. OCBC3 does not.
                    oExport.ShowRef = (_staticParams.PBankCode == "OCBC");
                    bExport = oExport;
                    break;
                case "UOBYR2K":
                case "UOBYR2KN":
                    dbconn.OpenTable("SELECT CompanyName FROM COMPANIES WHERE CompanyCode='" + (_engineParams.company ?? string.Empty).Replace("'", "''") + "'", "COMPANY");
                    // The first column of the first row becomes the company name. An unknown
                    // company code returns no rows, and Rows[0] throws.
                    _engineParams.company = dbconn.dbDataSet.Tables["COMPANY"].Rows[0][0].ToString();

                    // This case is reached only for UOBYR2K and UOBYR2KN, so DESC1 is always
                    // IBGINTAP here. For UOBYR2KN, HASHTOTAL is the sum built in
                    // PrepareBankExportParam.
                    BankExportUOBY2K u = new BankExportUOBY2K()
                    {
                        DESC1 = (_staticParams.PBankCode == "UOBM") ? "G3INTAP" : "IBGINTAP",
                        COMPANY = _engineParams.company.ToString().Trim().Replace("'", "''"),
                        COMPANYBANKACCOUNTNO = _engineParams.companyBankAccountNo,
                        DATEEDIT1 = _staticParams.DateEdit1,
                        NOOFFREC = Convert.ToInt32(new BankExportEngine(_staticParams, _engineParams).getSpecialValue("NRN2", dbconn)),
                        TOTALAMOUNT = Convert.ToDouble(GlobalMethods.checkNullToZero(new BankExportEngine(_staticParams, _engineParams).getSpecialValue("CRD", dbconn))) / 100,
                        TEXTBOX5 = _staticParams.TextBox5,
                        TEXTBOX6 = _staticParams.TextBox6,
                        TEXTBOX7 = _staticParams.TextBox7,
                        TEXTBOX8 = _staticParams.TextBox8,
                        HASHTOTAL = _engineParams.hashTotal
                    };

                    var cb = _staticParams.CheckBox1;
                    u.CHECKBOX1 = cb.ToString();
                    bExport = u;
                    break;
                case "UOBEBS":
                case "UOBBIB":
                case "UOBM":
                    string textBox6 = string.Empty;
                    dbconn.OpenTable("SELECT CompanyName FROM COMPANIES WHERE CompanyCode='" + (_engineParams.company ?? string.Empty).Replace("'", "''") + "'", "COMPANY");
                    _engineParams.company = dbconn.dbDataSet.Tables["COMPANY"].Rows[0][0].ToString();
                    // An empty TextBox6 is sent to the model as "1".
                    if (_staticParams.TextBox6 == "")
                        textBox6 = "1";
                    else
                        textBox6 = _staticParams.TextBox6;

                    BankExportUOB_G3INTAP uG3Intap = new BankExportUOB_G3INTAP()
                    {
                        DESC1 = "G3INTAP",
                        COMPANY = _engineParams.company.ToString().Trim().Replace("'", "''"),
                        COMPANYBANKACCOUNTNO = _engineParams.companyBankAccountNo,
                        DATEEDIT1 = _staticParams.DateEdit1,
                        NOOFFREC = Convert.ToInt32(new BankExportEngine(_staticParams, _engineParams).getSpecialValue("NRN2", dbconn)),
                        TOTALAMOUNT = Convert.ToDouble(GlobalMethods.checkNullToZero(new BankExportEngine(_staticParams, _engineParams).getSpecialValue("CRD", dbconn))) / 100,
                        TEXTBOX5 = _staticParams.TextBox5,
                        TEXTBOX6 = textBox6,
                        TEXTBOX7 = _staticParams.TextBox7,
                        TEXTBOX8 = _staticParams.TextBox8
                    };

                    var cbx = _staticParams.CheckBox1;
                    uG3Intap.CHECKBOX1 = cbx.ToString();
                    bExport = uG3Intap;
                    break;
                case "POSB":
                case "POSB2":
                case "POSB3":
                    BankExportPOSB P = new BankExportPOSB(GetDataTableForBankExport(), BankExportPOSB.Sorting.Default)
                    {
                        COMPANY = _engineParams.company.Replace("'", "''"),
                        PERIOD = _staticParams.CPeriod,
                        CycleType = (BankExportPOSB.Cycle)_staticParams.Cycle,
                    };
                    P.QUERY = string.IsNullOrEmpty(query) ? "ALL" : query;
                    P.HidePeriodCycleQuery = !_staticParams.cbxPeriodCycleQuery;
                    P.COMPANYBANKACCOUNTNO = _engineParams.companyBankAccountNo;
                    P.DATEEDIT1 = _staticParams.DateEdit1;
                    P.DATEEDIT2 = _staticParams.DateEdit2;
                    P.TEXTBOX2 = _staticParams.TextBox2;
                    P.TEXTBOX4 = _staticParams.TextBox4;

                    // The POSB hash uses the ACL special value.
                    double retHashOCBC = Convert.ToDouble(GlobalMethods.checkNullToZero(new BankExportEngine(_staticParams, _engineParams).getSpecialValue("ACL", dbconn)));
                    P.HASHTOTAL = retHashOCBC.ToString();

                    bExport = P;
                    break;
                case "KPP":
                    bExport = new BankExportKPP(GetDataTableForBankExport(), BankExportKPP.Sorting.Default)
                    {
                        COMPANY = _engineParams.company.Replace("'", "''"),
                        HASHTOTAL = Convert.ToDouble(GlobalMethods.checkNullToZero(new BankExportEngine(_staticParams, _engineParams).getSpecialValue("ACL", dbconn)))
                    };
                    break;
                case "CHS":
                    // CHS needs no detail table. Its model gets only the control count, credit
                    // amount in currency units, the ACL hash and the company bank details.
                    bExport = new BankExportCHS()
                    {
                        TEXTBOX2 = _staticParams.TextBox2,
                        DATEEDIT1 = _staticParams.DateEdit1,
                        NOOFREC = Convert.ToInt32(GlobalMethods.checkNullToZero(new BankExportEngine(_staticParams, _engineParams).getSpecialValue("NRN2", dbconn))),
                        CREDITAMOUNT = Convert.ToDouble(GlobalMethods.checkNullToZero(new BankExportEngine(_staticParams, _engineParams).getSpecialValue("CRD", dbconn))) / 100,
                        HASHTOTAL = Convert.ToDouble(GlobalMethods.checkNullToZero(new BankExportEngine(_staticParams, _engineParams).getSpecialValue("ACL", dbconn))),
                        COMPANYBANKCODE = _engineParams.companyBankCode,
                        COMPANYBANKBRANCH = _engineParams.companyBankBranch,
                        COMPANYBANKACCOUNTNO = _engineParams.companyBankAccountNo
                    };
                    break;
                case "AME1":
                    result = string.Empty;
                    // This replaces the connection opened above, closing it first; the new one is
                    // closed at the end of the method.
                    dbconn.CloseConnection();
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
                    dbconn.ExecuteScalar("SELECT CompanyName FROM COMPANIES WHERE CompanyCode='" + (_engineParams.company ?? string.Empty).Replace("'", "''") + "'", false, ref result);

                    bExport = new BankExportBOA()
                    {
                        COMPANY = result.Replace("'", "''").Trim(),
                        CONTROLCOUNT = Convert.ToInt32(GlobalMethods.checkNullToZero(new BankExportEngine(_staticParams, _engineParams).getSpecialValue("NRN2", dbconn))),
                        BANKACCNO = _engineParams.companyBankAccountNo,
                        CONTROLAMOUNT = Convert.ToDouble(GlobalMethods.checkNullToZero(new BankExportEngine(_staticParams, _engineParams).getSpecialValue("CRD", dbconn))) / 100,
                        PAYMENT_DATE = _staticParams.DateEdit1,
                        DATE = $"{DateTime.Now.ToString("dd")}-{DateTime.Now.ToString("MMMM").Substring(0, 3)}-{DateTime.Now.ToString("yyyy")}",
                        WEEK = $"({DateTime.Now.ToString("ddd").ToUpper().Substring(0, 3)})",
                        TIME = DateTime.Now.ToString("hh:mm tt")
                    };
                    break;
                case "DBS":
                case "DBS1":
                case "DBSL":
                case "DBSG3":
                    result = string.Empty;
                    // The company name comes from a separate short-lived connection, while the
                    // special values below still use dbconn.
                    DbConnect conn = new DbConnect();
                    conn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
                    conn.ExecuteScalar("SELECT CompanyName FROM COMPANIES WHERE CompanyCode='" + (_engineParams.company ?? string.Empty).Replace("'", "''") + "'", false, ref result);
                    conn.CloseConnection();

                    // Only the CYNONIA customization with bank code exactly "DBS" gets this model.
                    // DBS1, DBSL and DBSG3 always use the standard DBS model.
                    if (PayrollSession.Customize_Company == "CYNONIA" && _staticParams.PBankCode == "DBS")
                    {
                        bExport = new BankExportCynoNia()
                        {
                            COMPANY = result.Replace("'", "''").Trim(),
                            VALUEDATE = _staticParams.DateEdit1,
                            OUTPUTFILE = fileName,
                            CURRENCY = "SGD",
                            PAYMENTMONTH = new DateTime(Convert.ToInt32(_staticParams.CPeriod.Substring(0, 4)), Convert.ToInt32(_staticParams.CPeriod.Substring(4, 2)), 1),
                            HASHTOTAL = Convert.ToDouble(GlobalMethods.checkNullToZero(new BankExportEngine(_staticParams, _engineParams).getSpecialValue("ACL", dbconn))),
                            ACCOUNTNO = _engineParams.companyBankAccountNo,
                            CONTROLAMOUNT = Convert.ToDouble(GlobalMethods.checkNullToZero(new BankExportEngine(_staticParams, _engineParams).getSpecialValue("CRD", dbconn))) / 100,
                            CONTROLCOUNT = Convert.ToInt32(GlobalMethods.checkNullToZero(new BankExportEngine(_staticParams, _engineParams).getSpecialValue("NRN2", dbconn))),

                        };
                    }
                    else
                    {
                        bExport = new BankExportDBS()
                        {
                            ORGANIZATION = result.Replace("'", "''").Trim(),
                            COMPANYCODE = GlobalMethods.getFixLengthText(_staticParams.TextBox3, 5, 0, ' '),
                            BATCHNO = GlobalMethods.getFixLengthText(_staticParams.TextBox2, 5, 0, ' '),
                            VALUEDATE = _staticParams.DateEdit1,
                            NOOFTRANSACTION = Convert.ToInt32(GlobalMethods.checkNullToZero(new BankExportEngine(_staticParams, _engineParams).getSpecialValue("NRN2", dbconn))),
                            HASHTOTAL = (_staticParams.PBankCode == "DBSG3") ? Convert.ToDouble(GlobalMethods.checkNullToZero(new BankExportEngine(_staticParams, _engineParams).getSpecialValue("DBSG3", dbconn))) : Convert.ToDouble(GlobalMethods.checkNullToZero(new BankExportEngine(_staticParams, _engineParams).getSpecialValue("ACL", dbconn))),
                            ACCOUNTNO = _engineParams.companyBankAccountNo,
                            AMOUNT = Convert.ToDouble(GlobalMethods.checkNullToZero(new BankExportEngine(_staticParams, _engineParams).getSpecialValue("CRD", dbconn))) / 100,
                            CONTACT = _staticParams.TextBox7,
                            TELP = _staticParams.TextBox8
                        };
                    }
                    break;
                case "HEXG3":
                    bExport = new BankExportHEXG3(GetDataTableForBankExport(), BankExportHEXG3.Sorting.Default)
                    {

                        COMPANY = _engineParams.company.Replace("'", "''"),
                        PERIOD = _staticParams.CPeriod,
                        CycleType = (BankExportHEXG3.Cycle)_staticParams.Cycle,
                        QUERY = string.IsNullOrEmpty(query) ? "ALL" : query,
                        HidePeriodCycleQuery = !_staticParams.cbxPeriodCycleQuery,
                        DATEEDIT1 = _staticParams.DateEdit1,
                        LONGPERIOD = GlobalMethods.getLongPeriod(_staticParams.CPeriod, true)
                    };
                    break;
                default:
                    // Any unlisted bank code gets the generic model. Its value date is formatted
                    // as day/month/year.
                    bExport = new BankExportModal(GetDataTableForBankExport(), BankExportModal.Sorting.Default)
                    {
                        COMPANY = _engineParams.company.Replace("'", "''"),
                        PERIOD = _staticParams.CPeriod,
                        CycleType = (BankExportModal.Cycle)_staticParams.Cycle,
                        QUERY = string.IsNullOrEmpty(query) ? "ALL" : query,
                        HidePeriodCycleQuery = !_staticParams.cbxPeriodCycleQuery,
                        ValueDate = _staticParams.DateEdit1.ToString("dd/MM/yyyy"),
                    };
                    break;
            }
            // Closes whichever connection dbconn holds at this point. For AME1 that is the
            // replacement opened in that case.
            dbconn.CloseConnection();

            // Every case assigns bExport, so a model always exists when the report is generated.
            return bExport.GenerateReport();
        }
    }
}
