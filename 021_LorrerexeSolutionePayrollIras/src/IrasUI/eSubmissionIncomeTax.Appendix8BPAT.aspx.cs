/*
 * Builds the fixed-width IR8B ESOP text submission and may split it across several files.
 * GetAppendix8BESubmissionPAT loads the header, checks the header and employee rows, and returns
 * false once every problem has been logged. It then works out the file count from the largest
 * number of dt_AESOP rows held by any one employee, at 30 rows per file. Each file's StringBuilder
 * gets a header from WriteHeaderForA8B, one LIN record for each employee written into it, and a
 * trailer from WriteTrailerForA8B with that file's LIN count and totals. The MOA fields are shared
 * scratch state between one SectionAPAT call and the matching trailer-info update.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.UI;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        /// <summary>
        /// Scratch amounts for one LIN record. They are zeroed before each SectionAPAT call and
        /// then passed to that file's CrimsonA8BTrailerInfo.Sum, so their values only matter
        /// between those two steps.
        /// </summary>
        private decimal MOA730;
        private decimal MOA731;
        private decimal MOA732;
        private decimal MOA710;
        private decimal MOA711;
        private decimal MOA712;
        private decimal MOA713;
        private decimal MOA714;
        private decimal MOA715;
        private decimal MOA716;
        private decimal MOA717;
        private decimal MOA718;
        private decimal MOA719;
        private decimal MOA720;
        private decimal MOA721;
        private decimal MOA722;
        private decimal MOA723;
        private decimal MOA724;
        private decimal MOA725;
        private decimal MOA726;
        private decimal MOA727;
        private decimal MOA728;
        private decimal MOA729;

        #region HEADER

        /// <summary>
        /// Appends the header segments for one output file to sb. It is called once for each file
        /// builder, so every file starts with the same header block.
        /// </summary>
        private void WriteHeaderForA8B(ref StringBuilder sb, DataTable dtHeader, string submissionType)
        {
            IRAS_eSubmission eSub = new IRAS_eSubmission();
            DataTable dtAppendix8A = new DataTable();
            // The dropdown value "J" is written as "A" in the RFF AWL segment. Every other value
            // is written unchanged.
            string batchIndicator = ddlBatchIndi.SelectedValue;
            if (batchIndicator == "J")
                batchIndicator = "A";

            // The type is upper-cased before comparing, so "eIncomePat" matches too. Any type
            // other than EINCOMEPAT appends nothing.
            if (submissionType.ToUpper() == "EINCOMEPAT")
            {
                // A full header block is written for each header row, so a table with two rows
                // would put two header blocks in every file.
                foreach (DataRow dr in dtHeader.Rows)
                {
                    // Each segment is built from SpaceFill calls whose start and end pairs run on
                    // from one another (1-5, 6-156, 157-162), laying its fields out by column.
                    // Each segment ends with "\r\n".
                    sb.Append(eSub.SpaceFill(1, 5, "UNB"));
                    sb.Append(eSub.SpaceFill(6, 156, ""));

                    sb.Append(eSub.SpaceFill(157, 162, "IRA8B"));
                    sb.Append("\r\n");
                    sb.Append(eSub.SpaceFill(1, 5, "UNH"));
                    sb.Append(eSub.SpaceFill(6, 19, ""));
                    sb.Append(eSub.SpaceFill(20, 25, "IRESOP"));
                    sb.Append(eSub.SpaceFill(26, 28, "011"));
                    sb.Append("\r\n");
                    sb.Append(eSub.SpaceFill(1, 5, "BGM"));
                    sb.Append(eSub.SpaceFill(6, 8, "938"));
                    sb.Append("\r\n");
                    sb.Append(eSub.SpaceFill(1, 5, "RFF"));
                    sb.Append(eSub.SpaceFill(6, 8, "AWH"));
                    sb.Append(eSub.SpaceFill(9, 10, "0"));
                    sb.Append("\r\n");
                    sb.Append(eSub.SpaceFill(1, 5, "RFF"));
                    sb.Append(eSub.SpaceFill(6, 8, "AWJ"));
                    sb.Append(eSub.SpaceFill(9, 10, "13"));
                    sb.Append("\r\n");
                    sb.Append(eSub.SpaceFill(1, 5, "RFF"));
                    sb.Append(eSub.SpaceFill(6, 8, "AWK"));
                    // By this point PAYER_ID has been checked against 7, 8, A, I, G and U in
                    // GetAppendix8BESubmissionPAT.
                    sb.Append(eSub.SpaceFill(9, 10, dr["PAYER_ID"].ToString().Trim()));
                    sb.Append("\r\n");
                    sb.Append(eSub.SpaceFill(1, 5, "RFF"));
                    sb.Append(eSub.SpaceFill(6, 8, "AWL"));
                    sb.Append(eSub.SpaceFill(9, 10, batchIndicator));
                    sb.Append("\r\n");
                    sb.Append(eSub.SpaceFill(1, 5, "DTM"));
                    sb.Append(eSub.SpaceFill(6, 8, "441"));
                    // The submission year comes from the header row's YEAR column and goes in
                    // columns 9-16, followed by the 602 qualifier.
                    sb.Append(eSub.SpaceFill(9, 16, dr["YEAR"].ToString().Trim()));
                    sb.Append(eSub.SpaceFill(17, 19, "602")); //YYYY
                    sb.Append("\r\n");
                    sb.Append(eSub.SpaceFill(1, 5, "DTM"));
                    sb.Append(eSub.SpaceFill(6, 8, "416"));
                    // This is the date the file is generated, taken from the clock. It is not
                    // related to the header's YEAR.
                    sb.Append(eSub.SpaceFill(9, 16, eSub.GetDateTimeString(DateTime.Now.ToShortDateString()))); //YYYYMMDD
                    sb.Append(eSub.SpaceFill(17, 19, "102"));
                    sb.Append("\r\n");
                    sb.Append(eSub.SpaceFill(1, 5, "NAD"));
                    sb.Append(eSub.SpaceFill(6, 8, "SE"));
                    sb.Append(eSub.SpaceFill(9, 20, (dr["REGISTRATIONNUMBER"]).ToString().Trim()));
                    sb.Append(eSub.SpaceFill(21, 259, ""));
                    sb.Append(eSub.SpaceFill(260, 319, (dr["COMPANYNAME"]).ToString().Trim()));
                    sb.Append(eSub.SpaceFill(320, 329, ""));
                    sb.Append(eSub.SpaceFill(330, 379, (dr["EMAIL_ADDR"]).ToString().Trim() ?? ""));
                    sb.Append(eSub.SpaceFill(380, 389, ""));
                    sb.Append(eSub.SpaceFill(390, 419, ""));
                    sb.Append("\r\n");
                    sb.Append(eSub.SpaceFill(1, 5, "COM"));
                    sb.Append(eSub.SpaceFill(6, 25, (dr["PHONENUMBER"]).ToString().Trim()));
                    sb.Append("\r\n");
                }
            }
            else if (submissionType.ToUpper() == "EINCOMETAX")
            {
            }
        }

        #endregion

        #region TRAILER

        /// <summary>
        /// Appends the closing segments for one file. iLin is the number of LIN records written
        /// into that file, and trailerInfo holds the amounts gathered for it.
        /// </summary>
        void WriteTrailerForA8B(ref StringBuilder sb, int iLin, CrimsonA8BTrailerInfo trailerInfo, string submissionType)
        {
            IRAS_eSubmission eSub = new IRAS_eSubmission();
            DataTable dtAppendix8A = new DataTable();
            if (submissionType.ToUpper() == "EINCOMEPAT")
            {

                sb.Append(eSub.SpaceFill(1, 5, "RFF"));
                sb.Append(eSub.SpaceFill(6, 8, "AWW"));
                sb.Append(eSub.SpaceFill(9, 14, "2"));
                sb.Append("\r\n"); sb.Append(eSub.SpaceFill(1, 5, "RFF"));
                sb.Append(eSub.SpaceFill(6, 8, "AWX"));
                // AWX carries the per-file LIN count. For example, a second file that received 12
                // employees gets "12".
                sb.Append(eSub.SpaceFill(9, 14, iLin.ToString()));
                sb.Append("\r\n"); sb.Append(eSub.SpaceFill(1, 5, "MOA"));
                sb.Append(eSub.SpaceFill(6, 8, "711"));
                // Each amount is first formatted with two decimals, so 1234.5 becomes "1234.50",
                // and then placed in columns 9-24 by ZeroFill. Only MOA711 and MOA720 are written
                // to the trailer.
                sb.Append(eSub.ZeroFill(9, 24, string.Format("{0:f2}", trailerInfo.MOA711), 2, false));
                sb.Append("\r\n"); sb.Append(eSub.SpaceFill(1, 5, "MOA"));
                sb.Append(eSub.SpaceFill(6, 8, "720"));
                sb.Append(eSub.ZeroFill(9, 24, string.Format("{0:f2}", trailerInfo.MOA720), 2, false));
                // RES ZZ is the last segment, and no "\r\n" follows it.
                sb.Append("\r\n"); sb.Append(eSub.SpaceFill(1, 5, "RES"));
                sb.Append(eSub.SpaceFill(6, 7, "ZZ"));
            }
            else if (submissionType.ToUpper() == "INCOMETAX")
            {
            }
        }
        #endregion

        /// <summary>
        /// Returns how many 30-row files the given employee's rows in sectionTableName need.
        /// maxRecord is set to that employee's row count.
        /// </summary>
        int GetNumberOfFileBySection(string sectionTableName, string empNo, out int maxRecord)
        {
            DataTable dtTable = new DataTable();
            // The table comes from the shared DbConn dataset by name. If no table has that name,
            // the result is 1 with maxRecord 0.
            dtTable = this.DbConn.dbDataSet.Tables[sectionTableName];

            int number = 1;
            maxRecord = 0;
            if (dtTable != null && dtTable.Rows.Count > 0)
            {
                // Single quotes in the employee number are doubled so the filter expression stays
                // valid. A null empNo is matched as an empty string. Rows are sorted by GRPID.
                DataRow[] sectionRows = dtTable.Select("EMP_NO = '" + (empNo ?? string.Empty).Replace("'", "''") + "'", "GRPID ASC");
                if (sectionRows != null && sectionRows.Length > 0)
                {
                    maxRecord = sectionRows.Length;
                    // This is a ceiling division by 30. For example, 65 rows give 65/30 = 2, the
                    // remainder 5 adds one more, so the result is 3 and maxRecord is 65.
                    number = sectionRows.Length / 30;

                    if (sectionRows.Length % 30 > 0)
                        number++;
                }
                else
                    number = 1;
            }
            else
                number = 1;

            // The result is never below 1, even for an employee with no rows, so each employee
            // gets at least one LIN record.
            return number;
        }

        /// <summary>
        /// Checks the data for the IR8B ESOP submission and, if it passes, writes one or more files
        /// into the shared sbList and fileNameLsit. It returns false when validation logged errors,
        /// throws when the header cannot be loaded, and otherwise returns true.
        /// </summary>
        bool GetAppendix8BESubmissionPAT(CommonClass item)
        {
            List<int> lLinList = new List<int>();
            List<CrimsonA8BTrailerInfo> trailerInfos = new List<CrimsonA8BTrailerInfo>();
            IRAS_eSubmission txtSub = new IRAS_eSubmission();
            IRAS_REPORT iras = new IRAS_REPORT();

            DataTable dt_mainTable = new DataTable();
            DataTable dt_Header = new DataTable();
            DataTable dt_ESOP = new DataTable();


            bool flag = false;
            bool errFlag = false;

            #region input validation

            // Loads the header rows into dt_Header through the shared connection. On failure the
            // connection is closed before throwing iras.ErrMsg.
            bResult = iras.GeteSubmissionHeader(ref this.DbConn, false, item, ref dt_Header);
            if (!bResult)
            {
                this.CloseDB();
                throw new Exception(iras.ErrMsg);
            }


            StringBuilder _sb = new StringBuilder();
            List<StringBuilder> _sbLst = new List<StringBuilder>();
            // Header problems are logged without stopping, so one run reports every failing header
            // rule before the method returns false.
            foreach (DataRow dr in dt_Header.Rows)
            {
                if (dr["COMPANY_TYPE"].ToString().Trim() != "6" && dr["COMPANY_TYPE"].ToString().Trim() != "9")
                {
                    this.ErrorLog(eSubmissionIncomeTax.ErrorModule.IR8B, "Source must be: 6=Private Sector, 9=Other", "HEADER", "2");
                    errFlag = true;
                }
                // Only the upper limit is checked here: any YEAR greater than the current year
                // plus one is rejected.
                if ((Convert.ToInt16(dr["YEAR"]) > (DateTime.Now.Year + 1)))
                {
                    this.ErrorLog(eSubmissionIncomeTax.ErrorModule.IR8B, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3");
                    errFlag = true;
                }
                // && binds tighter than ||, so this rejects any value outside 7, 8, A, I, G and U,
                // as well as a blank value.
                if (dr["PAYER_ID"].ToString().Trim() != "7" && dr["PAYER_ID"].ToString().Trim() != "8" && dr["PAYER_ID"].ToString().Trim() != "A"
                    && dr["PAYER_ID"].ToString().Trim() != "I" && dr["PAYER_ID"].ToString().Trim() != "G" && dr["PAYER_ID"].ToString().Trim() != "U" || dr["PAYER_ID"].ToString().Trim() == "")
                {
                    this.ErrorLog(eSubmissionIncomeTax.ErrorModule.IR8B, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4");
                    errFlag = true;
                }
                if ((dr["REGISTRATIONNUMBER"]).ToString().Trim() == "")
                {
                    this.ErrorLog(eSubmissionIncomeTax.ErrorModule.IR8B, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5");
                    errFlag = true;
                }

                // The Trim test comes first, so Substring(0, 1) is only reached when the value is
                // not blank. The leading-space test uses the untrimmed value.
                if (dr["AUTHORISED_PERSON"].ToString().Trim() == "" || (dr["AUTHORISED_PERSON"].ToString()).Substring(0, 1) == " ")
                {
                    this.ErrorLog(eSubmissionIncomeTax.ErrorModule.IR8B, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");
                    errFlag = true;
                }
                if ((dr["COMPANYNAME"]).ToString().Trim() == "" || (dr["COMPANYNAME"]).ToString().Substring(0, 1) == " ")
                {
                    this.ErrorLog(eSubmissionIncomeTax.ErrorModule.IR8B, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8");
                    errFlag = true;
                }
            }

            // Stops before the employee checks, so the employee rules are only applied once the
            // header is valid.
            if (errFlag == true) return false;

            #region Validate IR8B rows
            // Employee rows are read from the dt_Main table of the shared dataset. With no rows,
            // validation is skipped and no file output is produced.
            dt_mainTable = this.DbConn.dbDataSet.Tables["dt_Main"];

            if (dt_mainTable != null && dt_mainTable.Rows.Count > 0)
            {
                foreach (DataRow rMain in dt_mainTable.Rows)
                {
                    if (rMain["NEW_IC"].ToString().Trim() == "" && rMain["EMP_PASS_AC_NO"].ToString().Trim() == "" && rMain["PASSPORT_NO"].ToString().Trim() == "")
                    {
                        this.ErrorLog(eSubmissionIncomeTax.ErrorModule.IR8B, "[ID Type, ID No] NRIC/FIN or WORK PERMIT NUMBER cannot be blank.", rMain["EMP_NO"].ToString(), "2 and 3");
                        errFlag = true;
                    }

                    // The ID is chosen in this order: NRIC if present, otherwise work permit,
                    // otherwise passport. Only the one chosen is format-checked.
                    if (rMain["NEW_IC"].ToString().Trim() == "")//i.e. work permit or passport
                    {
                        bool validpass = false;
                        if (rMain["EMP_PASS_AC_NO"].ToString().Trim() != "") //Work Permit No
                        {
                            bool bVal = txtSub.ValidateWp(rMain["EMP_PASS_AC_NO"].ToString().Trim());
                            if (!bVal)
                            {
                                this.ErrorLog(eSubmissionIncomeTax.ErrorModule.IR8B, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", rMain["EMP_NO"].ToString(), "3");
                                errFlag = true;
                            }
                        }
                        else if (rMain["PASSPORT_NO"].ToString().Trim() != "") // Passport No
                        {
                            // A passport is accepted when the occupation is blank, or when it
                            // contains DIRECTOR or SEAMAN in any case. Any other occupation is
                            // logged, under the IR8A module.
                            if (rMain["OCCUPATION"].ToString().Trim() != string.Empty)
                            {
                                if (!rMain["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR"))
                                {
                                    validpass = true;
                                }

                                if (validpass)
                                {
                                    validpass = false;
                                    if (!rMain["OCCUPATION"].ToString().Trim().ToUpper().Contains("SEAMAN"))
                                    {
                                        validpass = true;
                                    }
                                }

                                if (validpass)
                                {
                                    this.ErrorLog(eSubmissionIncomeTax.ErrorModule.IR8A, "ID Type (Passport - 6) for non-resident director and seaman only.", rMain["EMP_NO"].ToString(), "2 and 3");
                                    errFlag = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        bool bVal_1 = txtSub.ValidateNRIC(rMain["NEW_IC"].ToString().Trim());
                        if (!bVal_1)
                        {
                            this.ErrorLog(eSubmissionIncomeTax.ErrorModule.IR8B, "Invalid NRIC format. Prefix must be S/T/F/G", rMain["EMP_NO"].ToString(), "3");
                            errFlag = true;
                        }
                    }

                    if (rMain["EMP_NAME"].ToString().Trim() == "")
                    {
                        this.ErrorLog(eSubmissionIncomeTax.ErrorModule.IR8B, "Employee Name cannot be blank or with preceding space(s)", rMain["EMP_NO"].ToString(), "4");
                        errFlag = true;
                    }

                    if (rMain["IRAS_NAL_CODE"].ToString().Trim() == "")
                    {
                        this.ErrorLog(eSubmissionIncomeTax.ErrorModule.IR8B, "Nationality cannot be blank (EMS-Detail Page)", rMain["EMP_NO"].ToString(), "");
                        errFlag = true;
                    }

                    if (string.IsNullOrEmpty(rMain["GENDER"].ToString()))
                    {
                        this.ErrorLog(eSubmissionIncomeTax.ErrorModule.IR8B, "Gender must be Male[M] or Female[F]", rMain["EMP_NO"].ToString(), "6");
                        errFlag = true;
                    }

                    if (string.IsNullOrEmpty(rMain["DOB"].ToString()))
                    {
                        this.ErrorLog(eSubmissionIncomeTax.ErrorModule.IR8B, "Birthday must not be empty.", rMain["EMP_NO"].ToString(), "7");
                        errFlag = true;
                    }
                }
            }
            #endregion

            #endregion
            // Employee rule failures stop generation in the same way as header failures did.
            if (errFlag == true) return false;

            if (this.DbConn.dbDataSet.Tables["dt_AESOP"] != null && this.DbConn.dbDataSet.Tables["dt_AESOP"].Rows.Count > 0)
            {
                int ESOP_REC_COUNT = 0;
                int maxTRAILERCount = 0;
                #region GENERATE HEADER & TRAILER
                if (this.DbConn.dbDataSet.Tables["dt_AESOP"] != null && this.DbConn.dbDataSet.Tables["dt_AESOP"].Rows.Count > 0)
                {
                    dt_ESOP = this.DbConn.dbDataSet.Tables["dt_AESOP"];
                    var _totalESOP = from t in dt_ESOP.AsEnumerable()
                                     group t.Field<string>("COMPANYCODE") by t.Field<string>("EMP_NO") into g
                                     select new { Name = g.Key, Count = g.Count() };

                    // Groups the ESOP rows by EMP_NO and takes the largest group size. The table
                    // is known to have rows here, so Max has at least one group to work on.
                    ESOP_REC_COUNT = _totalESOP.Max(a => a.Count);


                    if (maxTRAILERCount < ESOP_REC_COUNT) maxTRAILERCount = ESOP_REC_COUNT;
                }

                // A file slot is added at index 0 and at every 30th index after it, which gives
                // ceil(max/30) slots. For example, a maximum of 45 rows adds slots at 0 and 30, so
                // two files.
                for (int idx = 0; idx < maxTRAILERCount; idx++)
                {
                    if (idx % 30 == 0)
                    {
                        lLinList.Add(0);
                        _sbLst.Add(new StringBuilder());
                        trailerInfos.Add(new CrimsonA8BTrailerInfo());
                    }
                }
                #endregion
            }
            else
            {
                // With no ESOP rows at all, a single file is produced.
                lLinList.Add(0);
                _sbLst.Add(new StringBuilder());
                trailerInfos.Add(new CrimsonA8BTrailerInfo());
            }

            //HEADER
            for (int idx = 0; idx < _sbLst.Count; idx++)
            {
                // The builder taken from the list is the same object the list holds, so the header
                // is appended to the file's own builder.
                _sb = _sbLst[idx];
                WriteHeaderForA8B(ref _sb, dt_Header, "EINCOMEPAT");
            }

            // iLinCount is reset here, while the per-file LIN numbering is kept separately in
            // lLinList.
            iLinCount = 0;
            if (dt_mainTable != null && dt_mainTable.Rows.Count > 0)
            {
                foreach (DataRow row in dt_mainTable.Rows)
                {
                    DataRow rMA = null;

                    int iMaxRecord = 0;
                    // Finds how many files this employee's ESOP rows span, and their total in
                    // iMaxRecord. This can never be more than _sbLst.Count, because the slot count
                    // came from the largest per-employee count.
                    int iCountNumberOfFile_Deduction = GetNumberOfFileBySection("dt_AESOP", row["EMP_NO"].ToString(), out iMaxRecord);
                    #region GENERATE HEADER & TRAILER
                    int iTotalNoOfFile = 1;
                    if (iTotalNoOfFile < iCountNumberOfFile_Deduction) iTotalNoOfFile = iCountNumberOfFile_Deduction;
                    #endregion

                    int rowPositionInTable = 0;
                    int iRecordOf30 = 0, iLoop = 30;
                    // The employee gets one LIN record in each file from the first up to its own
                    // count. Employees with fewer rows therefore appear only in the earlier files.
                    for (int idx = 1; idx <= iTotalNoOfFile; idx++)
                    {
                        _sb = _sbLst[idx - 1];
                        // Incrementing this file's counter before writing gives its LIN records
                        // the numbers 1, 2, 3 within each file, and gives the trailer its final
                        // count.
                        lLinList[idx - 1]++;

                        //IR8B
                        _sb.Append(txtSub.SpaceFill(1, 5, "LIN"));
                        _sb.Append(txtSub.SpaceFill(6, 9, lLinList[idx - 1].ToString()));
                        _sb.Append(txtSub.SpaceFill(10, 11, " "));
                        _sb.Append(txtSub.SpaceFill(12, 14, "LN1"));
                        _sb.Append("\r\n");

                        // Clears the scratch amounts so that this record's totals do not carry
                        // values over from the previous record or file.
                        MOA730 = 0;
                        MOA731 = 0;
                        MOA732 = 0;
                        MOA710 = 0;
                        MOA711 = 0;
                        MOA712 = 0;
                        MOA713 = 0;
                        MOA714 = 0;
                        MOA715 = 0;
                        MOA716 = 0;
                        MOA717 = 0;
                        MOA718 = 0;
                        MOA719 = 0;
                        MOA720 = 0;
                        MOA721 = 0;
                        MOA722 = 0;
                        MOA723 = 0;
                        MOA724 = 0;
                        MOA725 = 0;
                        MOA726 = 0;
                        MOA727 = 0;
                        MOA728 = 0;
                        MOA729 = 0;

                        _sb.Append(txtSub.SpaceFill(1, 5, "RFF"));
                        _sb.Append(txtSub.SpaceFill(6, 8, "AWM"));
                        _sb.Append(txtSub.SpaceFill(9, 11, "1"));
                        _sb.Append("\r\n");

                        _sb.Append(txtSub.SpaceFill(1, 5, "RFF"));
                        _sb.Append(txtSub.SpaceFill(6, 8, "AWN"));
                        // The ID type code is derived from NEW_IC alone.
                        _sb.Append(txtSub.SpaceFill(9, 11, txtSub.GetIDType(row["NEW_IC"].ToString().Trim())));
                        _sb.Append("\r\n");

                        _sb.Append(txtSub.SpaceFill(1, 5, "NAD"));
                        _sb.Append(txtSub.SpaceFill(6, 8, "PE"));
                        _sb.Append(txtSub.SpaceFill(9, 20, (row["NEW_IC"]).ToString().Trim()));
                        _sb.Append(txtSub.SpaceFill(21, 224, " "));
                        _sb.Append(txtSub.SpaceFill(225, 304, (row["EMP_NAME"]).ToString().Trim()));
                        _sb.Append("\r\n");

                        if (idx > iCountNumberOfFile_Deduction)
                        {
                            _sb.Append(txtSub.SpaceFill(1, 5, "GIS"));
                            _sb.Append(txtSub.SpaceFill(6, 10, "ESOP"));
                            _sb.Append("\r\n");

                            SectionAPAT(txtSub, row, rMA, _sb, 0, 0, false, dt_Header.Rows[0]["COMPANY_TYPE"].ToString());
                        }
                        else
                        {
                            // Sets the end position for this file's slice. The last file ends at
                            // the employee's real row count, and earlier files end at 30 × idx.
                            // For example, 65 rows give slices 0–30, 30–60 and 60–65.
                            if (idx == iCountNumberOfFile_Deduction)
                                iRecordOf30 = iMaxRecord;
                            else
                                iRecordOf30 = iLoop * idx;

                            _sb.Append(txtSub.SpaceFill(1, 5, "GIS"));
                            _sb.Append(txtSub.SpaceFill(6, 10, "ESOP"));
                            _sb.Append("\r\n");

                            // SectionAPAT receives this slice's start position and end position.
                            // An employee with no ESOP rows gets 0 and 0.
                            SectionAPAT(txtSub, row, rMA, _sb, rowPositionInTable, iRecordOf30, false, dt_Header.Rows[0]["COMPANY_TYPE"].ToString());
                        }

                        // The start position passed to SectionAPAT moves forward by 30 for each
                        // file this employee is written into.
                        rowPositionInTable = rowPositionInTable + iLoop;

                        // Passes this record's MOA scratch amounts to the trailer info of the file
                        // the record was written into.
                        trailerInfos[idx - 1].Sum(MOA710, MOA711, MOA712, MOA713, MOA714, MOA715, MOA716, MOA717, MOA718, MOA719, MOA720, MOA721, MOA722, MOA723, MOA724, MOA725, MOA726, MOA727, MOA728, MOA729, MOA730, MOA731, MOA732);
                    }
                }

                // Trailers are appended only after every employee has been written, so each file's
                // LIN count is final when it is used.
                for (int idx = 0; idx < _sbLst.Count; idx++)
                {
                    _sb = _sbLst[idx];
                    WriteTrailerForA8B(ref _sb, lLinList[idx], trailerInfos[idx], "EINCOMEPAT");
                }

                #region EFile
                // Stores the number of employee rows, as a string, under the session key total_8b.
                Session["total_8b"] = dt_mainTable.Rows.Count.ToString();
                #endregion

                if (dt_mainTable != null && dt_mainTable.Rows.Count > 0)
                {
                    // Builders are added in file order. Names are then added to fileNameLsit in
                    // the same order, so the two lists line up.
                    sbList.AddRange(_sbLst);
                    for (int idx = 0; idx < _sbLst.Count; idx++)
                    {
                        if (idx == 0)
                            fileNameLsit.Add(txtAppendix8B.Text);
                        else
                        {
                            string fileName = txtAppendix8B.Text.ToString();
                            string[] parts = fileName.Split(new char[] { '.' });
                            // Inserts "[n]" before each dot. For example, "A8B.txt" becomes
                            // "A8B[2].txt", and "a.b.txt" becomes "a[2].b[2].txt".
                            fileName = string.Join("[" + (idx + 1).ToString() + "].", parts);
                            if (parts.Length == 1)
                                fileName = fileName + "[" + (idx + 1).ToString() + "]";
                            fileNameLsit.Add(fileName);
                        }
                    }
                }

                // Success is also reported when dt_Main has no rows. In that case nothing is added
                // to sbList.
                flag = true;
            }
            else
                flag = true;

            return flag;
        }
    }
}
