/*
 * Builds the Appendix 8B PAT eSubmission text from the company header table and from the employee
 * and share-plan tables in DbConn's dataset, and the text may be split over several output files.
 * The code checks the header rows first and logs every problem through ErrorLog before returning
 * false, then checks the employee rows the same way. When both checks pass, it creates one buffer
 * for each block of 15 records, sized by the largest per-employee row count across the four
 * share-plan tables. Each buffer gets a header, each employee is written into as many buffers as
 * its sections need, and each buffer is closed with a trailer totalled from the MOA amount fields.
 * The finished buffers and their file names are appended to the page-level sbList and fileNameLsit
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web.UI;
using System.Linq;

using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        #region Appendix 8B eSubmission Fuctions/Methods

        /// <summary>
        /// Returns false when any validation error was logged and throws when the header query
        /// fails. Otherwise it returns true, even when there are no employee rows. It reads and
        /// writes page fields (DbConn, bResult, iLinCount, the MOA amount fields, sbList and
        /// fileNameLsit), so calling it changes shared page state.
        /// </summary>
        private bool GetAppendix8BESubmissionPAT(Lorrerex.eSolution.ePayroll.IrasIr21.Class.CommonClass item)
        {
            // Holds one entry per output file, counting the LIN records written to that file; each
            // count is passed to WriteTrailerForA8B.
            List<int> LinNumber = new List<int>();
            // Runs parallel to LinNumber and eStringList: index n holds the running amount totals
            // for file n + 1.
            List<CrimsonA8BTrailerInfo> trailerList = new List<CrimsonA8BTrailerInfo>();
            IRAS_eSubmission eSubmissionClass = new IRAS_eSubmission();
            IRAS_REPORT clsIR = new IRAS_REPORT();


            System.Data.DataTable dtMain = new System.Data.DataTable();
            System.Data.DataTable dtCompanySetting = new System.Data.DataTable();
            System.Data.DataTable dtESOP = new System.Data.DataTable();
            bool flag_AESOP = false;
            bool isErrorPAT = false;
            // Fills dtCompanySetting through the ref parameter. On failure, CloseDB runs before
            // the throw, so the database cleanup happens before the exception with clsIR.ErrMsg
            // leaves the method.
            bResult = clsIR.GeteSubmissionHeader(ref DbConn, false, item, ref dtCompanySetting);
            if (!bResult)
            {
                CloseDB();
                throw new Exception(clsIR.ErrMsg);
            }

            StringBuilder e8StringBuilder = new StringBuilder();

            List<StringBuilder> eStringList = new List<StringBuilder>();

            // Every header row is checked and each failure logged before the method returns, so
            // one run reports all header problems rather than stopping at the first.
            foreach (System.Data.DataRow dr in dtCompanySetting.Rows)
            {
                // A row is rejected when its trimmed COMPANY_TYPE is neither "6" nor "9"; for
                // example, "6 " passes after trimming.
                if ((dr["COMPANY_TYPE"].ToString().Trim() != "6") && (dr["COMPANY_TYPE"].ToString().Trim() != "9"))
                {
                    ErrorLog(ErrorModule.IR8B, "Source must be: 6=Private Sector, 9=Other", "HEADER", "2");
                    isErrorPAT = true;
                }
                short Year = Convert.ToInt16(dr["YEAR"]);
                // Rejects only a year later than next calendar year. With the clock's current year
                // Y, Y + 1 passes and Y + 2 is logged. Convert.ToInt16 throws if YEAR is DBNull or
                // not numeric.
                if (Year > System.DateTime.Now.Year + 1)
                {
                    ErrorLog(ErrorModule.IR8B, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3");
                    isErrorPAT = true;
                }
                if (dr["PAYER_ID"].ToString().Trim() != "7" && dr["PAYER_ID"].ToString().Trim() != "8" && dr["PAYER_ID"].ToString().Trim() != "A" && dr["PAYER_ID"].ToString().Trim() != "I" && dr["PAYER_ID"].ToString().Trim() != "G" && dr["PAYER_ID"].ToString().Trim() != "U" && dr["PAYER_ID"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8B, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4");
                    isErrorPAT = true;
                }
                if (dr["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8B, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5");
                    isErrorPAT = true;

                }
                // Trim() == "" is tested first, so the || short-circuits and Substring(0, 1) never
                // runs on an empty string, where it would throw. The Substring test then catches a
                // value such as " ABC" whose first character is a space.
                if (dr["AUTHORISED_PERSON"].ToString().Trim() == "" || dr["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.IR8B, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");
                    isErrorPAT = true;

                }
                if (dr["COMPANYNAME"].ToString().Trim() == "" || dr["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.IR8B, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8");
                    isErrorPAT = true;

                }
            }
            // Header errors stop the method here, so employee validation only runs against a valid
            // header.
            if (isErrorPAT == true)
            {
                return false;
            }
            // dt_Main is read from the dataset on the shared DbConn. If that table is absent, the
            // name indexer gives null and the employee checks and records below are skipped.
            dtMain = DbConn.dbDataSet.Tables["dt_Main"];

            if (dtMain != null && dtMain.Rows.Count > 0)
            {
                foreach (System.Data.DataRow dr in dtMain.Rows)
                {
                    // This error fires only when all three identifiers are blank; any one of them
                    // being present is enough to pass here.
                    if (dr["NEW_IC"].ToString().Trim() == "" && dr["EMP_PASS_AC_NO"].ToString().Trim() == "" && dr["PASSPORT_NO"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8B, "[ID Type, ID No] NRIC/FIN or WORK PERMIT NUMBER cannot be blank.", dr["EMP_NO"].ToString(), "2 and 3");
                        isErrorPAT = true;

                    }
                    // With no NRIC, the passport and work permit are checked instead. With an
                    // NRIC, only its format is checked and the other two identifiers are ignored.
                    if (dr["NEW_IC"].ToString().Trim() == "")
                    {
                        bool NRICERROR = false;

                        if (dr["PASSPORT_NO"].ToString().Trim() != "")
                        {
                            if (dr["OCCUPATION"].ToString().Trim() != string.Empty)
                            {
                                // The match ignores case because of ToUpper. An occupation of
                                // "Managing Director" or "seaman" clears the error, while
                                // "Engineer" fails both the DIRECTOR and the SEAMAN tests and is
                                // logged. An empty occupation skips this check entirely.
                                if (!(dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR")))
                                {
                                    NRICERROR = true;
                                }
                                // NRICERROR stays true only when the occupation lacks both words:
                                // the flag is reset here and set again only if SEAMAN is also
                                // missing.
                                if (NRICERROR == true)
                                {
                                    NRICERROR = false;
                                    if (!(dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("SEAMAN")))
                                    {
                                        NRICERROR = true;
                                    }
                                }
                                if (NRICERROR == true)
                                {
                                    ErrorLog(ErrorModule.IR8A, "ID Type (Passport - 6) for non-resident director and seaman only.", dr["EMP_NO"].ToString(), "2 and 3");
                                    isErrorPAT = true;
                                }
                            }
                        }
                        if (dr["EMP_PASS_AC_NO"].ToString().Trim() != "")
                        {
                            // ValidateWp decides whether the work permit format is valid; failures
                            // are logged against field 3.
                            if (!eSubmissionClass.ValidateWp(dr["EMP_PASS_AC_NO"].ToString().Trim()))
                            {
                                ErrorLog(ErrorModule.IR8B, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", dr["EMP_NO"].ToString(), "3");
                                isErrorPAT = true;
                            }
                        }
                    }
                    else if (!eSubmissionClass.ValidateNRIC(dr["NEW_IC"].ToString().Trim()))
                    {
                        ErrorLog(ErrorModule.IR8B, "Invalid NRIC format. Prefix must be S/T/F/G", dr["EMP_NO"].ToString(), "3");
                        isErrorPAT = true;
                    }

                    if (dr["EMP_NAME"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8B, "Employee Name cannot be blank or with preceding space(s)", dr["EMP_NO"].ToString(), "4");
                        isErrorPAT = true;
                    }
                    if (dr["IRAS_NAL_CODE"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8B, "Nationality cannot be blank (EMS-Detail Page)", dr["EMP_NO"].ToString(), "");
                        isErrorPAT = true;
                    }
                    // Only an empty GENDER triggers this. A DBNull value becomes an empty string
                    // through ToString, so it is caught too.
                    if (string.IsNullOrEmpty(dr["GENDER"].ToString()))
                    {
                        ErrorLog(ErrorModule.IR8B, "Gender must be Male[M] or Female[F]", dr["EMP_NO"].ToString(), "6");
                        isErrorPAT = true;
                    }
                    if (string.IsNullOrEmpty(dr["DOB"].ToString()))
                    {
                        ErrorLog(ErrorModule.IR8B, "Birthday must not be empty.", dr["EMP_NO"].ToString(), "7");
                        isErrorPAT = true;
                    }
                }
            }
            // Errors from every employee row are collected first; the method then stops here,
            // before any output buffer is built.
            if (isErrorPAT == true)
            {
                return false;
            }
            // Output files are created only when at least one of the four share-plan tables has
            // rows. Otherwise eStringList stays empty and no header, record or trailer text is
            // produced.
            if (DbConn.dbDataSet.Tables["dt_AESOP"] != null && DbConn.dbDataSet.Tables["dt_AESOP"].Rows.Count > 0 || DbConn.dbDataSet.Tables["dt_BEESOP"] != null && DbConn.dbDataSet.Tables["dt_BEESOP"].Rows.Count > 0 || DbConn.dbDataSet.Tables["dt_CCSOP"] != null && DbConn.dbDataSet.Tables["dt_CCSOP"].Rows.Count > 0 || DbConn.dbDataSet.Tables["dt_DERIS"] != null && DbConn.dbDataSet.Tables["dt_DERIS"].Rows.Count > 0)
            {
                int maxCount = 0;
                int iMaxNum = 0;
                if (DbConn.dbDataSet.Tables["dt_AESOP"] != null && DbConn.dbDataSet.Tables["dt_AESOP"].Rows.Count > 0)
                {
                    // Groups the table's rows by EMP_NO and takes the size of the largest group,
                    // which is the most rows any single employee has in this table. Field<string>
                    // requires EMP_NO and COMPANYCODE to be string columns.
                    maxCount = ((from t in DbConn.dbDataSet.Tables["dt_AESOP"].AsEnumerable() group t.Field<string>("COMPANYCODE") by t.Field<string>("EMP_NO") into g select new { key = g.Key, Count = g.Count() }).Max(a => a.Count));
                    // iMaxNum keeps the largest of these per-table maximums across all four
                    // tables.
                    if (iMaxNum < maxCount)
                    {
                        iMaxNum = maxCount;
                    }
                }
                if (DbConn.dbDataSet.Tables["dt_BEESOP"] != null && DbConn.dbDataSet.Tables["dt_BEESOP"].Rows.Count > 0)
                {
                    maxCount = ((from t in DbConn.dbDataSet.Tables["dt_BEESOP"].AsEnumerable() group t.Field<string>("COMPANYCODE") by t.Field<string>("EMP_NO") into g select new { key = g.Key, Count = g.Count() }).Max(a => a.Count));
                    if (iMaxNum < maxCount)
                    {
                        iMaxNum = maxCount;
                    }
                }
                if (DbConn.dbDataSet.Tables["dt_CCSOP"] != null && DbConn.dbDataSet.Tables["dt_CCSOP"].Rows.Count > 0)
                {
                    maxCount = ((from t in DbConn.dbDataSet.Tables["dt_CCSOP"].AsEnumerable() group t.Field<string>("COMPANYCODE") by t.Field<string>("EMP_NO") into g select new { key = g.Key, Count = g.Count() }).Max(a => a.Count));
                    if (iMaxNum < maxCount)
                    {
                        iMaxNum = maxCount;
                    }
                }
                if (DbConn.dbDataSet.Tables["dt_DERIS"] != null && DbConn.dbDataSet.Tables["dt_DERIS"].Rows.Count > 0)
                {
                    maxCount = ((from t in DbConn.dbDataSet.Tables["dt_DERIS"].AsEnumerable() group t.Field<string>("COMPANYCODE") by t.Field<string>("EMP_NO") into g select new { key = g.Key, Count = g.Count() }).Max(a => a.Count));
                    if (iMaxNum < maxCount)    
                    {
                        iMaxNum = maxCount;
                    }
                }
                // Creates one buffer, one line counter and one trailer for each started block of
                // 15. An iMaxNum of 31 hits indexes 0, 15 and 30, giving three files, while an
                // iMaxNum of 15 gives one file.
                for (int index = 0; index < iMaxNum; index++)
                {
                    if (index % 15 == 0)
                    {
                        LinNumber.Add(0);
                        eStringList.Add(new StringBuilder());
                        trailerList.Add(new CrimsonA8BTrailerInfo());
                    }

                }
            }

            // Each file gets its header before any employee record is appended, so records follow
            // the header in every buffer.
            for (int eTQ = 0; eTQ < eStringList.Count; eTQ++)
            {
                StringBuilder sb8eTotalQuery = eStringList[eTQ];
                WriteHeaderForA8B(ref sb8eTotalQuery, dtCompanySetting, "EINCOMEPAT");
            }
            // Resets the page-level iLinCount before the employee records are written.
            iLinCount = 0;
            if (dtMain != null && dtMain.Rows.Count > 0)
            {
                foreach (System.Data.DataRow dr in dtMain.Rows)
                {
                    System.Data.DataRow drAP = null;
                    int ApLastRecNumProc = 0;
                    // For each section, the helper returns how many files this employee's rows in
                    // that table need. Through the out parameter, it also returns the record
                    // number to stop at in the last of those files.
                    int iCountByAP = GetNumberOfFileBySection("dt_AESOP", dr["EMP_NO"].ToString(), out ApLastRecNumProc);

                    int BpLastRecNumProc = 0;
                    int iCountByBP = GetNumberOfFileBySection("dt_BEESOP", dr["EMP_NO"].ToString(), out BpLastRecNumProc);

                    int CpLastRecNumProc = 0;
                    int iCountByCP = GetNumberOfFileBySection("dt_CCSOP", dr["EMP_NO"].ToString(), out CpLastRecNumProc);

                    int DpLastRecNumProc = 0;
                    int iCountByDP = GetNumberOfFileBySection("dt_DERIS", dr["EMP_NO"].ToString(), out DpLastRecNumProc);
                    /* calculate the file count */
                    int fileCount = 1;
                    // fileCount is the largest of the four section counts with a floor of 1, so an
                    // employee with no share-plan rows still gets a record in the first file.
                    if (fileCount < iCountByAP)
                        fileCount = iCountByAP;

                    if (fileCount < iCountByBP)
                        fileCount = iCountByBP;

                    if (fileCount < iCountByCP)
                        fileCount = iCountByCP;

                    if (fileCount < iCountByDP)
                        fileCount = iCountByDP;
                    /* calculate the file count */

                    int iLastNum = 0;
                    int iLastCount = 0;
                    // Allows 15 records per section per file, matching the block size used when
                    // the buffers were created.
                    int countPerFile = 15;

                    // The i <= eStringList.Count bound keeps the index inside the buffers created
                    // earlier. File i uses index i - 1 in all three parallel lists.
                    for (int i = 1; i <= fileCount && i <= eStringList.Count; i++)
                    {
                        e8StringBuilder = eStringList[i - 1];
                        // Each file numbers its own LIN records independently, starting at 1.
                        LinNumber[i - 1] += 1;
                        #region "Record Key Part 2 and 3 are included"
                        // These shared amount fields are cleared for every employee and file. This
                        // way the trailer Sum below adds only the amounts set by this iteration's
                        // section calls, not values left over from the previous one.
                        MOA730 = 0; MOA731 = 0; MOA732 = 0; MOA710 = 0; MOA711 = 0; MOA712 = 0; MOA713 = 0; MOA714 = 0; MOA715 = 0;
                        MOA716 = 0; MOA717 = 0; MOA718 = 0; MOA719 = 0; MOA720 = 0; MOA721 = 0; MOA722 = 0; MOA723 = 0; MOA724 = 0;
                        MOA725 = 0; MOA726 = 0; MOA727 = 0; MOA728 = 0; MOA729 = 0;

                        // Each SpaceFill call places a value in the column range given by its
                        // start and end positions, and CRLF ends each segment line.
                        e8StringBuilder.Append(eSubmissionClass.SpaceFill(1, 5, "LIN"));
                        e8StringBuilder.Append(eSubmissionClass.SpaceFill(6, 9, LinNumber[i - 1].ToString()));
                        e8StringBuilder.Append(eSubmissionClass.SpaceFill(10, 11, " "));
                        e8StringBuilder.Append(eSubmissionClass.SpaceFill(12, 14, "LN1"));
                        e8StringBuilder.Append("\r\n");
                        e8StringBuilder.Append(eSubmissionClass.SpaceFill(1, 5, "RFF"));
                        e8StringBuilder.Append(eSubmissionClass.SpaceFill(6, 8, "AWM"));
                        e8StringBuilder.Append(eSubmissionClass.SpaceFill(9, 11, "1"));
                        e8StringBuilder.Append("\r\n");

                        e8StringBuilder.Append(eSubmissionClass.SpaceFill(1, 5, "RFF"));
                        e8StringBuilder.Append(eSubmissionClass.SpaceFill(6, 8, "AWN"));
                        // GetIDType derives the ID type code from NEW_IC alone.
                        e8StringBuilder.Append(eSubmissionClass.SpaceFill(9, 11, eSubmissionClass.GetIDType((dr["NEW_IC"].ToString().Trim()))));
                        e8StringBuilder.Append("\r\n");
                        e8StringBuilder.Append(eSubmissionClass.SpaceFill(1, 5, "RFF"));
                        e8StringBuilder.Append(eSubmissionClass.SpaceFill(6, 8, "AWO"));
                        e8StringBuilder.Append(eSubmissionClass.SpaceFill(9, 11, dr["IRAS_NAL_CODE"].ToString().Trim()));
                        e8StringBuilder.Append("\r\n");
                        e8StringBuilder.Append(eSubmissionClass.SpaceFill(1, 5, "RFF"));
                        e8StringBuilder.Append(eSubmissionClass.SpaceFill(6, 8, "AWP"));
                        e8StringBuilder.Append(eSubmissionClass.SpaceFill(9, 11, dr["GENDER"].ToString().Trim()));
                        e8StringBuilder.Append("\r\n");
                        // The NRIC goes in columns 9-20 and the name in columns 225-304; columns
                        // 21-224 are filled with spaces.
                        e8StringBuilder.Append(eSubmissionClass.SpaceFill(1, 5, "NAD"));
                        e8StringBuilder.Append(eSubmissionClass.SpaceFill(6, 8, "PE"));
                        e8StringBuilder.Append(eSubmissionClass.SpaceFill(9, 20, dr["NEW_IC"].ToString().Trim()));
                        e8StringBuilder.Append(eSubmissionClass.SpaceFill(21, 224, " "));
                        e8StringBuilder.Append(eSubmissionClass.SpaceFill(225, 304, dr["EMP_NAME"].ToString().Trim()));
                        e8StringBuilder.Append("\r\n");
                        e8StringBuilder.Append(eSubmissionClass.SpaceFill(1, 5, "DTM"));
                        e8StringBuilder.Append(eSubmissionClass.SpaceFill(6, 8, "329"));
                        // GetDateTimeString converts DOB for columns 9-16, and the code 102 is
                        // written in columns 44-46 on the same segment.
                        e8StringBuilder.Append(eSubmissionClass.SpaceFill(9, 16, eSubmissionClass.GetDateTimeString(dr["DOB"].ToString())));
                        e8StringBuilder.Append(eSubmissionClass.SpaceFill(17, 43, " "));
                        e8StringBuilder.Append(eSubmissionClass.SpaceFill(44, 46, "102"));
                        e8StringBuilder.Append("\r\n");

                        // The section's GIS segment is written whether or not the employee has
                        // rows for this file; only the record range passed to the section differs.
                        if (i <= iCountByAP)
                        {
                            // The range starts at iLastNum, which is 15 × (i - 1). It ends at the
                            // helper's last record number on the employee's final file for this
                            // section, and at 15 × i on earlier files. For example, if the helper
                            // reports 2 files with a last number of 20, file 1 gets 0 to 15 and
                            // file 2 gets 15 to 20.
                            if (i == iCountByAP)
                            {
                                iLastCount = ApLastRecNumProc;
                            }
                            else
                            {
                                iLastCount = countPerFile * i;
                            }
                            e8StringBuilder.Append(eSubmissionClass.SpaceFill(1, 5, "GIS"));
                            e8StringBuilder.Append(eSubmissionClass.SpaceFill(6, 10, "ESOP"));
                            e8StringBuilder.Append("\r\n");
                            // drAP and flag_AESOP are passed as they were set at the top of the
                            // method. COMPANY_TYPE is read from the first header row in every
                            // section call.
                            SectionAPAT(eSubmissionClass, dr, drAP, e8StringBuilder, iLastNum, iLastCount, flag_AESOP, dtCompanySetting.Rows[0]["COMPANY_TYPE"].ToString());
                        }
                        else
                        {
                            // After this employee's last file for the section, the GIS segment and
                            // the section call still happen, but with a range of 0 to 0.
                            e8StringBuilder.Append(eSubmissionClass.SpaceFill(1, 5, "GIS"));
                            e8StringBuilder.Append(eSubmissionClass.SpaceFill(6, 10, "ESOP"));
                            e8StringBuilder.Append("\r\n");
                            SectionAPAT(eSubmissionClass, dr, drAP, e8StringBuilder, 0, 0, flag_AESOP, dtCompanySetting.Rows[0]["COMPANY_TYPE"].ToString());
                        }

                        // Applies the same range rule, using the EESOP table's file count and last
                        // record number.
                        if (i <= iCountByBP)
                        {
                            if (i == iCountByBP)
                            {
                                iLastCount = BpLastRecNumProc;
                            }
                            else
                            {
                                iLastCount = countPerFile * i;
                            }
                            e8StringBuilder.Append(eSubmissionClass.SpaceFill(1, 5, "GIS"));
                            e8StringBuilder.Append(eSubmissionClass.SpaceFill(6, 10, "EESOP"));
                            e8StringBuilder.Append("\r\n");
                            SectionBPAT(eSubmissionClass, dr, drAP, e8StringBuilder, iLastNum, iLastCount, flag_AESOP, dtCompanySetting.Rows[0]["COMPANY_TYPE"].ToString());
                        }
                        else
                        {
                            e8StringBuilder.Append(eSubmissionClass.SpaceFill(1, 5, "GIS"));
                            e8StringBuilder.Append(eSubmissionClass.SpaceFill(6, 10, "EESOP"));
                            e8StringBuilder.Append("\r\n");
                            SectionBPAT(eSubmissionClass, dr, drAP, e8StringBuilder, 0, 0, flag_AESOP, dtCompanySetting.Rows[0]["COMPANY_TYPE"].ToString());
                        }

                        // Applies the same range rule to the CSOP section.
                        if (i <= iCountByCP)
                        {

                            if (i == iCountByCP)
                            {
                                iLastCount = CpLastRecNumProc;
                            }
                            else
                            {
                                iLastCount = countPerFile * i;
                            }

                            e8StringBuilder.Append(eSubmissionClass.SpaceFill(1, 5, "GIS"));
                            e8StringBuilder.Append(eSubmissionClass.SpaceFill(6, 10, "CSOP"));
                            e8StringBuilder.Append("\r\n");
                            SectionCPAT(eSubmissionClass, dr, drAP, e8StringBuilder, iLastNum, iLastCount, flag_AESOP, dtCompanySetting.Rows[0]["COMPANY_TYPE"].ToString());
                        }
                        else
                        {
                            e8StringBuilder.Append(eSubmissionClass.SpaceFill(1, 5, "GIS"));
                            e8StringBuilder.Append(eSubmissionClass.SpaceFill(6, 10, "CSOP"));
                            e8StringBuilder.Append("\r\n");
                            SectionCPAT(eSubmissionClass, dr, drAP, e8StringBuilder, 0, 0, flag_AESOP, dtCompanySetting.Rows[0]["COMPANY_TYPE"].ToString());
                        }
                        // Applies the same range rule to the NSOP section, the last of the four
                        // sections in each record.
                        if (i <= iCountByDP)
                        {
                            if (i == iCountByDP)
                            {
                                iLastCount = DpLastRecNumProc;
                            }
                            else
                            {
                                iLastCount = countPerFile * i;
                            }
                            e8StringBuilder.Append(eSubmissionClass.SpaceFill(1, 5, "GIS"));
                            e8StringBuilder.Append(eSubmissionClass.SpaceFill(6, 10, "NSOP"));
                            e8StringBuilder.Append("\r\n");
                            SectionDPAT(eSubmissionClass, dr, drAP, e8StringBuilder, iLastNum, iLastCount, flag_AESOP, dtCompanySetting.Rows[0]["COMPANY_TYPE"].ToString());
                        }
                        else
                        {
                            e8StringBuilder.Append(eSubmissionClass.SpaceFill(1, 5, "GIS"));
                            e8StringBuilder.Append(eSubmissionClass.SpaceFill(6, 10, "NSOP"));
                            e8StringBuilder.Append("\r\n");
                            SectionDPAT(eSubmissionClass, dr, drAP, e8StringBuilder, 0, 0, flag_AESOP, dtCompanySetting.Rows[0]["COMPANY_TYPE"].ToString());
                        }
                        // Moves the start of the next file's range forward by one block of 15.
                        iLastNum += countPerFile;
                        // Adds this employee's amounts for this file into that file's trailer
                        // totals, so each trailer reflects only the records written into its own
                        // file.
                        trailerList[i - 1].Sum(MOA710, MOA711, MOA712, MOA713, MOA714, MOA715, MOA716, MOA717, MOA718, MOA719, MOA720, MOA721, MOA722, MOA723, MOA724, MOA725, MOA726, MOA727, MOA728, MOA729, MOA730, MOA731, MOA732);
                        #endregion
                    }
                }

                // Closes every file with its LIN count and summed amounts. This runs after all
                // employees are written, so the counts and totals are complete.
                for (int n1e = 0; n1e < eStringList.Count; n1e++)
                {
                    e8StringBuilder = eStringList[n1e];
                    WriteTrailerForA8B(ref e8StringBuilder, LinNumber[n1e], trailerList[n1e], "EINCOMEPAT");
                }
                // Stores the number of dt_Main rows in session, counting each employee once
                // however many files it spans.
                Session["total_8b"] = dtMain.Rows.Count.ToString();
            }

            #region "fill in the list used by the together button that called in __Page asp"
            if (dtMain != null && dtMain.Rows.Count > 0)
            {
                // Appends the buffers to the page-level list in file order, matching the order of
                // the names added below.
                sbList.AddRange(eStringList);

                for (int fileLoop = 0; fileLoop < eStringList.Count; fileLoop++)
                {
                    // The first file keeps the name entered in txtAppendix8B.
                    if (fileLoop == 0)
                        fileNameLsit.Add(txtAppendix8B.Text);
                    else
                    {
                        string fileName = txtAppendix8B.Text.ToString();
                        string[] fileNameParts = fileName.Split('.');
                        // Joins the dot-separated parts with "[n].". For the second file,
                        // "A8B.txt" becomes "A8B[2].txt" and "a.b.txt" becomes "a[2].b[2].txt",
                        // while a name with no dot comes back unchanged.
                        fileName = string.Join("[" + (fileLoop + 1).ToString() + "].", fileNameParts);
                        fileNameLsit.Add(fileName);
                    }
                }
            }
            else
                e8StringBuilder.Clear();
            #endregion

            // Reaching this point means validation passed, so true is returned even when no
            // employee rows or no files were produced.
            return true;
        }
        #endregion
    }
}
