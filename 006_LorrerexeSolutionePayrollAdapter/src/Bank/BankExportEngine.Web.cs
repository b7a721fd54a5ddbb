/*
 * Builds bank payment export output for a payroll run, mostly returned as a MemoryStream. Each
 * public export entry point follows the same order. It copies the caller's StaticParams into the
 * engine with setStaticParams and calls preparePayPara. It then picks the main employee query and
 * checks BIC codes and bank accounts, because later steps read the shared _staticParams and
 * _engineParams fields. Output goes to a StreamWriter as text, to an Aspose.Cells workbook, or to
 * an XML document built from header and transaction tag lists. CheckEmployeeStatus separately
 * compares an employee's dates with the pay group's period window and returns a one-letter code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml.Linq;
using System.Xml.Serialization;
using Aspose.Cells;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BankExport.Controllers;
using MethodsUtil;
using EPayrollSession = Lorrerex.eSolution.ePayroll.Adapters.PayrollSession;

namespace Lorrerex.eSolution.ePayroll.Adapters.Bank
{
    public partial class BankExportEngine
    {
        #region Public Methods
        //Check employee status EI
        public string CheckEmployeeStatus(System.Data.DataRow drCurrentEmployee)
        {
            // Holds the code returned. It is set to "N" before classification, or to "F" when the
            // pay-group query fails.
            string lsTemp = string.Empty;
            // Receives the PERIOD text, which is later read as a four-digit year followed by a
            // two-digit month.
            string lsSocsoFirstEmployee = string.Empty;
            DateTime ldtStartMonth = DateTime.MinValue;
            DateTime ldtMidMonth = DateTime.MinValue;
            DateTime ldtEndMonth = DateTime.MinValue;
            DateTime ldtTemp1 = DateTime.MinValue;
            DateTime ldtTemp2 = DateTime.MinValue;

            // Fetches the week-1 period row for the employee's pay group. Single quotes in both
            // values are doubled before they are embedded in the SQL text.
            _engineParams.sSQL = @"SELECT PERIOD, START_DATE, MID_DATE, END_DATE FROM PGRP_TRX WHERE PAY_GROUP='" + drCurrentEmployee["PAY_GROUP"].ToString().Replace("'", "''") + "' AND PERIOD='" + _staticParams.CPeriod.Trim().Replace("'", "''") + "' and WEEKNUMBER = 1";
            int nTemp;
            Lorrerex.DbUtil.DbConnect mydbconnection = new Lorrerex.DbUtil.DbConnect();
            // The connection is opened with the DbToken kept in the current web session.
            mydbconnection.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
            _engineParams.retVal = mydbconnection.OpenTable(_engineParams.sSQL, "TablePayGroup");

            if (_engineParams.retVal == true)
            {
                // If several rows come back, the last row's values win; if none come back, every
                // window date stays DateTime.MinValue.
                foreach (DataRow drRowData in mydbconnection.dbDataSet.Tables["TablePayGroup"].Rows)
                {
                    lsSocsoFirstEmployee = drRowData["PERIOD"].ToString().Trim();
                    ldtStartMonth = Convert.ToDateTime(drRowData["START_DATE"]);
                    ldtMidMonth = Convert.ToDateTime(drRowData["MID_DATE"]);
                    ldtEndMonth = Convert.ToDateTime(drRowData["END_DATE"]);
                    // The same window moved back one month; AddMonths clamps to month end, so the
                    // 31st moved into a 30-day month becomes the 30th.
                    ldtTemp1 = ldtStartMonth.AddMonths(-1);
                    ldtTemp2 = ldtEndMonth.AddMonths(-1);
                }

                nTemp = Convert.ToInt16(_staticParams.CMonth.Trim()) - 1;
                if (nTemp < 1)
                    nTemp = 12;

                lsTemp = "N";
                // Null dates are overwritten with DateTime.MinValue in the caller's own DataRow,
                // so later tests can compare against MinValue to mean "no date".
                if (drCurrentEmployee["HIRED_DATE"] == DBNull.Value)
                    drCurrentEmployee["HIRED_DATE"] = DateTime.MinValue;
                if (drCurrentEmployee["TERMINATION_DATE"] == DBNull.Value)
                    drCurrentEmployee["TERMINATION_DATE"] = DateTime.MinValue;
                if (drCurrentEmployee["LAST_PAYMENT_DATE"] == DBNull.Value)
                    drCurrentEmployee["LAST_PAYMENT_DATE"] = DateTime.MinValue;
                if (drCurrentEmployee["INC_DATE"] == DBNull.Value)
                    drCurrentEmployee["INC_DATE"] = DateTime.MinValue;
                if (drCurrentEmployee["PR_APPROVE_DATE"] == DBNull.Value)
                    drCurrentEmployee["PR_APPROVE_DATE"] = DateTime.MinValue;

                // Any exception in the rules below, such as a non-date value or a PERIOD shorter
                // than six characters, is swallowed, and the code assigned so far is returned.
                try
                {
                    // First rule: if INC_DATE falls inside the period and IS_SOCSO_OLD is N, E or
                    // L, that flag is returned unchanged.
                    if ((DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["INC_DATE"]), ldtStartMonth) >= 0) && (DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["INC_DATE"]), ldtEndMonth) <= 0)
                        && (drCurrentEmployee["IS_SOCSO_OLD"].ToString().Trim() == "N" || drCurrentEmployee["IS_SOCSO_OLD"].ToString().Trim() == "E" || drCurrentEmployee["IS_SOCSO_OLD"].ToString().Trim() == "L"))
                        lsTemp = drCurrentEmployee["IS_SOCSO_OLD"].ToString().Trim();
                    else if ((DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["LAST_PAYMENT_DATE"]), DateTime.MinValue) > 0) && (DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["TERMINATION_DATE"]), DateTime.MinValue) > 0))
                    {
                        // Both a last payment date and a termination date exist. If hire,
                        // termination and last payment all fall in the current window, the result
                        // is "O"; if they all fall in the previous month's window, it is "S".
                        if ((DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["TERMINATION_DATE"]), ldtStartMonth) >= 0) && (DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["TERMINATION_DATE"]), ldtEndMonth) <= 0)
                            && (DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["HIRED_DATE"]), ldtStartMonth) >= 0) && (DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["HIRED_DATE"]), ldtEndMonth) <= 0)
                            && (DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["LAST_PAYMENT_DATE"]), ldtStartMonth) >= 0) && (DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["LAST_PAYMENT_DATE"]), ldtEndMonth) <= 0))
                            lsTemp = "O";
                        else if ((DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["TERMINATION_DATE"]), ldtTemp1) >= 0) && (DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["TERMINATION_DATE"]), ldtTemp2) <= 0)
                                   && (DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["HIRED_DATE"]), ldtTemp1) >= 0) && (DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["HIRED_DATE"]), ldtTemp2) <= 0)
                                   && (DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["LAST_PAYMENT_DATE"]), ldtTemp1) >= 0) && (DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["LAST_PAYMENT_DATE"]), ldtTemp2) <= 0))
                            lsTemp = "S";
                        else if (Convert.ToDateTime(drCurrentEmployee["TERMINATION_DATE"]) > ldtEndMonth)
                        {
                            // Terminated after the period ends: "N" if hired inside the period,
                            // otherwise "E".
                            if ((DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["HIRED_DATE"]), ldtStartMonth) >= 0) && (DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["HIRED_DATE"]), ldtEndMonth) <= 0))
                                lsTemp = "N";
                            else
                                lsTemp = "E";
                        }
                        else
                        {
                            // Terminated on or before the period end, but the three dates do not
                            // all share one window.
                            int nCurrentMonth;
                            int nTerminate = 0;
                            int nLast = 0;

                            // Month index year*12+month. For example, year 2020 and month 1 give
                            // 24240+1 = 24241, so consecutive months differ by exactly 1.
                            nCurrentMonth = (Convert.ToInt16(_staticParams.CYear.Trim()) * 12) + Convert.ToInt16(_staticParams.CMonth.Trim());

                            // nLast and nTerminate take the pay period's month index only when the
                            // matching date lies in the current window; otherwise they stay 0. For
                            // example, PERIOD "202003" gives 2020*12+3 = 24243.
                            if ((DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["LAST_PAYMENT_DATE"]), ldtStartMonth) >= 0) && (DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["LAST_PAYMENT_DATE"]), ldtEndMonth) <= 0))
                                nLast = ((Convert.ToInt16(lsSocsoFirstEmployee.Substring(0, 4))) * 12) + Convert.ToInt16(lsSocsoFirstEmployee.Substring(4, 2));
                            if ((DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["TERMINATION_DATE"]), ldtStartMonth) >= 0) && (DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["TERMINATION_DATE"]), ldtEndMonth) <= 0))
                                nTerminate = ((Convert.ToInt16(lsSocsoFirstEmployee.Substring(0, 4))) * 12) + Convert.ToInt16(lsSocsoFirstEmployee.Substring(4, 2));

                            // Terminated before the period start: "L" only when both indices are
                            // set, current minus last is 1 and last minus terminate is 1; every
                            // other case is "F".
                            if (DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["TERMINATION_DATE"]), ldtStartMonth) < 0)
                            {
                                if (nLast == 0 || nTerminate == 0)
                                    lsTemp = "F";
                                else if (((nCurrentMonth - nLast) == 1) && ((nLast - nTerminate) == 1))
                                    lsTemp = "L";
                                else
                                    lsTemp = "F";
                            }
                            else if (nTerminate != 0)
                            {
                                // The checks run in order, so a one-month gap between current and
                                // terminate ("N") wins over a last payment in the current month
                                // ("Z").
                                if (nLast == 0)
                                    lsTemp = "F";
                                else if ((nCurrentMonth - nTerminate) == 1)
                                    lsTemp = "N";
                                else if ((nCurrentMonth - nLast) == 0)
                                    lsTemp = "Z";
                                else if ((nCurrentMonth - nTerminate) == 0)
                                    lsTemp = "L";
                                else
                                    lsTemp = "E";
                            }
                        }
                    }

                    else if ((DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["TERMINATION_DATE"]), ldtMidMonth) > 0) && (DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["TERMINATION_DATE"]), ldtEndMonth) <= 0)
                            && (DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["HIRED_DATE"]), ldtStartMonth) < 0))
                        lsTemp = "L";

                    else if ((DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["TERMINATION_DATE"]), ldtStartMonth) >= 0) && (DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["TERMINATION_DATE"]), ldtMidMonth) <= 0)
                            && (DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["HIRED_DATE"]), ldtStartMonth) < 0))
                        lsTemp = "L";

                    else if ((DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["TERMINATION_DATE"]), ldtTemp1) >= 0) && (DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["TERMINATION_DATE"]), ldtTemp2) <= 0)
                            && (DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["HIRED_DATE"]), ldtTemp1) >= 0) && (DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["HIRED_DATE"]), ldtTemp2) <= 0)
                            && (DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["LAST_PAYMENT_DATE"]), ldtTemp1) >= 0) && (DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["LAST_PAYMENT_DATE"]), ldtTemp2) <= 0))
                        lsTemp = "S";

                    else if ((DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["HIRED_DATE"]), ldtStartMonth) < 0) && DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["TERMINATION_DATE"]), ldtEndMonth) > 0)
                        lsTemp = "E";

                    else if (DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["HIRED_DATE"]), ldtStartMonth) < 0 && DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["TERMINATION_DATE"]), DateTime.MinValue) <= 0)
                        lsTemp = "E";

                    else if (DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["HIRED_DATE"]), ldtStartMonth) < 0 && DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["TERMINATION_DATE"]), ldtEndMonth) >= 0)
                        lsTemp = "E";
                    else if (DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["TERMINATION_DATE"]), ldtStartMonth) < 0 && DateTime.Compare(Convert.ToDateTime(drCurrentEmployee["HIRED_DATE"]), ldtStartMonth) < 0)
                        lsTemp = "F";
                }
                catch
                {

                }
            }
            else
            {
                // No pay-group row could be read, so the result is "F".
                lsTemp = "F";
            }

            // Reached on both paths once classification ends, so the connection opened above is
            // released before returning.
            mydbconnection.CloseConnection();
            return lsTemp;
        }

        /// <summary>
        /// Prepares the shared workbook fields tcWorkBook, tcWorkSheets, tcWorkSheet and cell that
        /// the Excel writing code uses.
        /// </summary>
        private void ExcelOpen()
        {
            // The template path is resolved relative to the current request, so this needs an
            // HttpContext and an existing Blank.xls.
            tcWorkBook.Open(HttpContext.Current.Server.MapPath("../upload/Blank.xls"));
            // Only the second sheet is removed, so a template with three or more sheets keeps its
            // later sheets.
            if (tcWorkBook.Worksheets.Count > 1)
                tcWorkBook.Worksheets.RemoveAt(1);
            tcWorkSheets = tcWorkBook.Worksheets;
            tcWorkSheet = tcWorkSheets[0];
            if (_staticParams.PBankCode == "RHB")
                tcWorkSheet.Name = "Outward Bulk Payment";
            else if (_staticParams.PBankCode == "ICBC")
                tcWorkSheet.Name = "PAYROLL SERVICE";
            else
                tcWorkSheet.Name = "Sheet1";
            cell = tcWorkSheet.Cells;
            // Clears the first 1000 rows of the template sheet.
            cell.DeleteRows(0, 1000, true);
            // For this bank code a second sheet is added and becomes tcWorkSheet. The cell field
            // still points at the first sheet's cells.
            if (_staticParams.PBankCode == "RHB")
            {
                tcWorkBook.Worksheets.Add();
                tcWorkSheets = tcWorkBook.Worksheets;
                tcWorkSheet = tcWorkSheets[1];
                tcWorkSheet.Name = "SI~Salary Crediting_Comp Main";
            }
        }

        /// <summary>
        /// Returns false and sets ErrMsg on dbconn when a required BIC code or bank account is
        /// missing; the data is read through a separate connection that is closed before the checks.
        /// </summary>
        private bool checkBICCodeIsEmpty(ref Lorrerex.DbUtil.DbConnect dbconn)
        {
            bool isValid = true;
            Lorrerex.DbUtil.DbConnect bicConn = new Lorrerex.DbUtil.DbConnect();
            bicConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
            // The bank codes that need a BIC come from OUTDSK_D rows with formula code CBIC or
            // BIC.
            _engineParams.sSQL = "select DISTINCT RTRIM(CODE)CODE from OUTDSK_D where formula_code in ('CBIC','BIC') ORDER BY CODE";
            DataTable dtBICBank = new DataTable();
            bicConn.OpenTable(_engineParams.sSQL, dtBICBank);
            DataTable dtEmployee = new DataTable();
            // Runs sMainQuery, so the caller must set the main query before this check.
            bicConn.OpenTable(_engineParams.sMainQuery, dtEmployee);
            bicConn.CloseConnection();
            List<string> listEmpCode = new List<string>();

            if (dtBICBank.Rows.Count > 0)
            {
                foreach (DataRow drBank in dtBICBank.Rows)
                {
                    // Employees with a blank EmpBIC are collected only when the selected bank code
                    // is one that requires a BIC.
                    if (drBank["CODE"].ToString() == _staticParams.PBankCode)
                    {
                        foreach (DataRow drEmployee in dtEmployee.Rows)
                        {
                            if (drEmployee["EmpBIC"].ToString().Trim() == "")
                                listEmpCode.Add(drEmployee["EMPCODE"].ToString().Trim());
                        }
                    }
                }
                // A non-empty message from ListEMPBICCode stops the check here, before bank
                // accounts are examined.
                if (!string.IsNullOrEmpty(ListEMPBICCode(listEmpCode)))
                {
                    dbconn.ErrMsg = ListEMPBICCode(listEmpCode);
                    return false;
                }
            }

            if (dtEmployee.Rows.Count > 0)
            {
                foreach (DataRow drEmployee in dtEmployee.Rows)
                {
                    // CASH and CHEQ bank IDs are exempt, since they need no account number.
                    if (drEmployee["BANK_ID"].ToString().Trim() != "CASH" && drEmployee["BANK_ID"].ToString().Trim() != "CHEQ")
                    {
                        if (drEmployee["BANK_AC_NO"].ToString().Trim() == "" || string.IsNullOrEmpty(drEmployee["BANK_AC_NO"].ToString().Trim()))
                            listEmpCode.Add(drEmployee["EMPCODE"].ToString().Trim());
                    }
                }
                if (!string.IsNullOrEmpty(ListEMPCodeBankAcc(listEmpCode)))
                {
                    dbconn.ErrMsg = ListEMPCodeBankAcc(listEmpCode);
                    return false;
                }
            }
            return isValid;
        }

        public MemoryStream processBankExportXML(StaticParams sp, Lorrerex.DbUtil.DbConnect dbconn)
        {
            setStaticParams(sp);
            // Forces XML format for the later steps, whatever the caller supplied.
            _staticParams.FileFormat = "XML";
            _memoryStream = new MemoryStream();
            try
            {
                bool preparePara = preparePayPara();

                _engineParams.sMainQuery = getMainQry();

                // Runs after sMainQuery is assigned, because the check executes that query.
                if (checkBICCodeIsEmpty(ref dbconn) == false)
                    return null;

                List<string> listComponent = new List<string>();
                // Positional parts: [0] "version|encoding", [1] namespace, [2] second root tag,
                // [3] transaction start tag, [4] its position, [5] the tag that begins each
                // transaction group.
                listComponent = LoadXML_BaseComponents(ref dbconn);
                if (dbconn.ErrMsg != "")
                    return null;

                BankExportXMLBase exportXMLTag = new BankExportXMLBase();
                string[] arrTag = listComponent[0].Split('|');
                exportXMLTag.XmlVersion = arrTag[0];
                exportXMLTag.XmlEncoding = arrTag[1];

                BankExportXMLTag rootTag = new BankExportXMLTag();
                rootTag.XmlTag = "Document";
                // "Xmlns" and "xmlnsxsi" are placeholder attribute names that are rewritten in the
                // serialized text further down.
                rootTag.AttrName = "Xmlns";
                rootTag.AttrValue = listComponent[1].ToString();
                exportXMLTag.RootXmlTag = rootTag;

                BankExportXMLTag rootTag2 = new BankExportXMLTag();
                rootTag2.XmlTag = listComponent[2].ToString();
                exportXMLTag.RootXmlTag2 = rootTag2;
                if (sp.PBankCode == "JPMXML" || sp.PBankCode == "DBSXML")
                {
                    rootTag2.AttrName = "xmlnsxsi";
                    rootTag2.AttrValue = "http://www.w3.org/2001/XMLSchema-instance";
                }
                else if (sp.PBankCode == "BNPXML")
                {
                    rootTag2.AttrName = "xmlnsxsi";
                    rootTag2.AttrValue = "http://www.w3.org/2001/XMLSchema-insance";
                }
                else if (sp.PBankCode == "CITIXML")
                {
                    rootTag2.AttrName = "xmlnsxsi";
                    rootTag2.AttrValue = listComponent[1].ToString();
                }

                BankExportXMLTag transactionTag = new BankExportXMLTag();
                transactionTag.XmlTag = listComponent[3].ToString();
                exportXMLTag.TransactionStartingTag = transactionTag;
                exportXMLTag.TransactionStartingTagPosition = listComponent[4].ToString();

                exportXMLTag.XMLHeader = new List<BankExportXMLTag>();
                exportXMLTag.XMLTransaction = new List<List<BankExportXMLTag>>();

                List<string> listHeader = new List<string>();
                listHeader = loopHeaderControl(ref dbconn);
                if (dbconn.ErrMsg != "")
                    return null;
                string[] arrHeader;
                for (int i = 0; i < listHeader.Count; i++)
                {
                    BankExportXMLTag tag = new BankExportXMLTag();
                    // Each entry is "tag|value". A value containing '|' keeps only its first
                    // piece, and an entry without '|' throws IndexOutOfRangeException.
                    arrHeader = listHeader[i].Split('|');
                    tag.XmlTag = arrHeader[0];
                    tag.XmlValue = arrHeader[1];

                    exportXMLTag.XMLHeader.Add(tag);
                }

                List<string> listTrx = new List<string>();
                listTrx = loopDetailControl(ref dbconn);
                if (dbconn.ErrMsg != "")
                    return null;

                List<BankExportXMLTag> listExportXMLTag = new List<BankExportXMLTag>();
                string[] arrTransaction;
                // Groups flat entries into transactions. An entry whose tag equals
                // listComponent[5] closes the current group (unless it is the first entry) and
                // starts a new one; the last group is added at the final index. For example, tags
                // Pmt, Amt, Pmt, Amt with start tag Pmt give two groups. An empty list adds no
                // groups.
                for (int i = 0; i < listTrx.Count; i++)
                {
                    arrTransaction = listTrx[i].Split('|');

                    if (listComponent[5].ToString().Equals(arrTransaction[0]))
                    {
                        if (i != 0)
                        {
                            exportXMLTag.XMLTransaction.Add(listExportXMLTag);
                        }
                        listExportXMLTag = new List<BankExportXMLTag>();
                        BankExportXMLTag tag = new BankExportXMLTag();
                        tag.XmlTag = arrTransaction[0];
                        tag.XmlValue = arrTransaction[1];

                        listExportXMLTag.Add(tag);
                    }
                    else
                    {
                        BankExportXMLTag tag = new BankExportXMLTag();
                        tag.XmlTag = arrTransaction[0];
                        tag.XmlValue = arrTransaction[1];

                        listExportXMLTag.Add(tag);
                    }

                    if (i == listTrx.Count - 1)
                    {
                        exportXMLTag.XMLTransaction.Add(listExportXMLTag);
                    }
                }

                XDocument doc = new XDocument();
                doc = GenerateBankXML(exportXMLTag);

                if (doc == null)
                {
                    throw new ArgumentNullException("doc");
                }

                // XDocument.ToString omits the XML declaration, so it is written here by hand and
                // prepended.
                string xmlRoom = "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"no\"?>" + Environment.NewLine;

                // These bank codes get a declaration without the standalone attribute.
                if (sp.PBankCode == "JPMXML" || sp.PBankCode == "BNPXML" || sp.PBankCode == "CITIXML" || sp.PBankCode == "HXMLBSG")
                    xmlRoom = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + Environment.NewLine;

                xmlRoom = xmlRoom + doc.ToString().Replace("Xmlns", "xmlns").Replace("xmlnsxsi", "xmlns:xsi");

                // Encoding.ASCII turns any character outside ASCII into '?'.
                byte[] docBytes = doc != null ? Encoding.ASCII.GetBytes(xmlRoom) : null;

                _memoryStream = new MemoryStream(docBytes);

                if (dbconn.ErrMsg != "")
                    return null;

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return _memoryStream;
        }

        public MemoryStream processBankExport(StaticParams sp, ref Lorrerex.DbUtil.DbConnect dbconn)
        {
            setStaticParams(sp);
            _memoryStream = new MemoryStream();
            // These three bank codes, or the XLSX format, produce a workbook; all other cases
            // write text lines through _streamWriter into _memoryStream.
            if (_staticParams.PBankCode == "CITIG3" || _staticParams.PBankCode == "RHB" || _staticParams.PBankCode == "ICBC" || _staticParams.FileFormat == "XLSX")
            {
                ExcelOpen();
            }
            else
                _streamWriter = new StreamWriter(_memoryStream);
            try
            {
                bool preparePara = preparePayPara();

                bool getSettlement = true;
                // Multi-page exports must load settlement information first; a failure returns
                // null.
                if (_staticParams.IsMultiPage == "MULTI")
                    getSettlement = GetSettlementInfo(ref dbconn);

                if (!getSettlement)
                    return null;

                // Claim exports update the claim payment period before choosing a claim query. One
                // customized company with two bank codes uses its own update and query; all other
                // exports use getMainQry.
                if (sp.CLMGIRO == "1" && EPayrollSession.Customize_Company == "UNIX" && (_staticParams.PBankCode == "TKM1" || _staticParams.PBankCode == "SMBCG3"))
                {
                    UpdateClaimPaymentPeriodUNIX(ref dbconn, sp.LoginCycle, sp.CPeriod);
                    _engineParams.sMainQuery = getMainQryClaimUNIX();
                }
                else if (sp.CLMGIRO == "1")
                {
                    // Passes the caller's connection and transaction by reference, so the update
                    // joins the caller's transaction.
                    UpdateClaimPaymentPeriod(ref dbconn.dbConn, ref dbconn.dbTrans, sp.CPeriod);
                    _engineParams.sMainQuery = getMainQryClaim();
                }
                else
                _engineParams.sMainQuery = getMainQry();

                if (checkBICCodeIsEmpty(ref dbconn) == false)
                    return null;

                // Writes the export body using sMainQuery. Errors are reported through
                // dbconn.ErrMsg rather than by exception.
                loopQuery(dbconn);

                if (dbconn.ErrMsg != "")
                    return null;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Closing the writer flushes it into _memoryStream and also closes that stream.
                // The bytes stay readable through ToArray, but not by seeking or reading.
                if(_streamWriter != null)
                _streamWriter.Close();
            }
            // The bank-code test comes first, so those three codes save as Excel 97-2003 even when
            // FileFormat is XLSX.
            if (_staticParams.PBankCode == "CITIG3" || _staticParams.PBankCode == "RHB" || _staticParams.PBankCode == "ICBC")
            {
                tcWorkBook.Save(_memoryStream, FileFormatType.Excel97To2003);
            }
            else if (_staticParams.FileFormat == "XLSX")
                tcWorkBook.Save(_memoryStream, FileFormatType.Xlsx);
            return _memoryStream;
        }
        /// <summary>
        /// Writes one section per call, chosen by count: 0 header, 1 the "A" lines plus details
        /// plus the "Z" lines, 2 footer. Any other value writes nothing. This overload runs no BIC
        /// or account check.
        /// </summary>
        public MemoryStream processBankExport(StaticParams sp, int count, Lorrerex.DbUtil.DbConnect dbconn)
        {
            setStaticParams(sp);
            _memoryStream = new MemoryStream();
            try
            {
                bool preparePara = preparePayPara();

                _streamWriter = new StreamWriter(_memoryStream);

                if (sp.CLMGIRO == "1" && EPayrollSession.Customize_Company == "UNIX" && (_staticParams.PBankCode == "TKM1" || _staticParams.PBankCode == "SMBCG3"))
                {
                    UpdateClaimPaymentPeriodUNIX(ref dbconn, sp.LoginCycle, sp.CPeriod);
                    _engineParams.sMainQuery = getMainQryClaimUNIX();
                }
                else if (sp.CLMGIRO == "1")
                {
                    UpdateClaimPaymentPeriod(ref dbconn.dbConn, ref dbconn.dbTrans, sp.CPeriod);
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
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                _streamWriter.Close();
            }
            // Checked after the writer is closed, so an error still discards the closed stream by
            // returning null.
            if (dbconn.ErrMsg != "")
                return null;
            return _memoryStream;
        }

        /// <summary>
        /// Sets up the same parameters and main query as the exports but writes no output and does
        /// not update the claim payment period.
        /// </summary>
        private void PrepareBankExportParam(StaticParams sp)
        {
            setStaticParams(sp);
            try
            {
                bool preparePara = preparePayPara();

                if (sp.CLMGIRO == "1" && EPayrollSession.Customize_Company == "UNIX" && (_staticParams.PBankCode == "TKM1" || _staticParams.PBankCode == "SMBCG3"))
                {
                    _engineParams.sMainQuery = getMainQryClaimUNIX();
                }
                else if (sp.CLMGIRO == "1")
                {
                    _engineParams.sMainQuery = getMainQryClaim();
                }
                else
                    _engineParams.sMainQuery = getMainQry();

                // For this bank code only, the hash total is built from the employee rows.
                if (sp.PBankCode == "UOBYR2KN")
                {
                    // doHashTotalUOBCMS is called with 0 once before the rows, then with 1 for
                    // each row after that row's fields are loaded into _engineParams.
                    doHashTotalUOBCMS(0);
                    Lorrerex.DbUtil.DbConnect mydbconnection = new Lorrerex.DbUtil.DbConnect();
                    mydbconnection.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
                    _engineParams.retVal = mydbconnection.OpenTable(_engineParams.sMainQuery, "TableEmpTrxHdr");

                    if (_engineParams.retVal == true)
                    {
                        if (mydbconnection.dbDataSet.Tables["TableEmpTrxHdr"].Rows.Count > 0)
                        {
                            foreach (DataRow drRowData in mydbconnection.dbDataSet.Tables["TableEmpTrxHdr"].Rows)
                            {
                                _engineParams.bankAC = drRowData["BANK_AC_NO"].ToString().Trim();
                                _engineParams.bankId = drRowData["BANK_ID"].ToString().Trim();
                                _engineParams.bankBranch = drRowData["BANK_BRANCH"].ToString().Trim();
                                _engineParams.empCode = drRowData["EMPCODE"].ToString().Trim();
                                _engineParams.empName = drRowData["EMP_NAME"].ToString().Trim();
                                _engineParams.empBankCode = drRowData["BANK_ID"].ToString().Trim();
                                // A null or empty wage counts as zero, so such rows are left out
                                // of the hash total.
                                _engineParams.nettWage = GlobalMethods.checkNullToZero(drRowData["NETT_WAGE"].ToString());
                                _engineParams.lastPayDate = drRowData["LAST_PAYMENT_DATE"].ToString().Trim();
                                _engineParams.payGroup = drRowData["PAY_GROUP"].ToString().Trim();
                                if (_engineParams.nettWage > 0)
                                {
                                    doHashTotalUOBCMS(1);
                                }
                            }
                        }
                        else
                            _engineParams.hashTotal = 0;
                    }
                    mydbconnection.CloseConnection();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        #endregion
    }
}
