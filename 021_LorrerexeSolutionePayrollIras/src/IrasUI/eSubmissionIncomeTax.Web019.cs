using System;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    /// <summary>
    /// The members of the e-submission page that the older copy of this page (019 IrasIr21) holds and
    /// this one calls: the share-option (ESOP) records of Appendix 8B, the pay-code getters, the
    /// future hired-date check, the text-file download and the generate button.
    /// </summary>
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        #region Button Event
        /// <summary>
        /// Generates the e-submission text file of the ticked forms (IR8A, A8A, IR8S, A8B, IR8A
        /// supplementary). Both file formats need at least one form type ticked before any database work.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            string ReportType = "TEXT";

            try
            {
                // Per-form totals and residence value are reset on every generate so counts from
                // an earlier run in the session are not carried over.
                this.Session["total_ir8a"] = "0";
                this.Session["total_a8a"] = "0";
                this.Session["total_8s"] = "0";
                this.Session["total_8asupp"] = "0";
                this.Session["total_8b"] = "0";
                this.Session["sb_residence_value"] = null;

                if (sFormat.ToUpper() == "EINCOMETAX" || sFormat.ToUpper() == "EINCOMEPAT")
                {
                    if (!chkA8A.Checked && !chkIR8A.Checked && !chkIR8S.Checked && !chkA8B.Checked && !chkIR8ASupplement.Checked)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Info, "Please select file type before generate.", false, null);
                        return;
                    }
                }

                base.OpenDB();
                try
                {
                    // Timeout 0 lets the long yearly queries run without a command time limit.
                    DbConn.Timeout = 0;

                    ProcessMainEngine(ReportType);
                }
                finally
                {
                    base.CloseDB();
                }
            }
            catch (Exception ex)
            {
                // Compares against the message thrown in MainQuery; the two strings must stay
                // identical for the fund-code prompt to appear.
                if (ex.Message == "Fund Error.")
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Some of system reserve fund contribution code ('CDAC',MOSQ','SINDA','EUCF','COMC') was wrongly set as Tax 99.<br>Tax line should be '0'. Please amend accordingly", false, null);
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false, null);
                }
            }
        }
        #endregion

        /// <summary>
        /// Emits share-option records for the slice [rowStartIndex, rowEndIndex) of this employee's
        /// rows, ordered by GRPID, then totals gains into MOA304/305/351/352. rowEndIndex must not
        /// exceed the number of matching rows, or indexing rowss throws.
        /// </summary>
        protected void SectionAPAT(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, int rowStartIndex, int rowEndIndex, bool IsNegative, string companyname)
        {
            DataTable dtAESOP = DbConn.dbDataSet.Tables["dt_AESOP"];
            // Copy then Clear keeps the column schema of dt_AESOP with no rows, so ImportRow below
            // fills a table with matching columns.
            DataTable dtaesop2 = dtAESOP.Copy();
            // Single quotes in EMP_NO are doubled so the value cannot break out of the Select
            // filter literal; GRPID ordering keeps slices stable across repeated calls for the
            // same employee.
            DataRow[] rowss = dtAESOP.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");
            dtaesop2.Clear();
            for (int j = rowStartIndex; j < rowEndIndex; j++)
            {
                dtaesop2.ImportRow(rowss[j]);
            }

            // The four per-call totals are reset here, so each call reports only its own slice;
            // the running MOA710/711/719/720 totals are not reset and keep growing across calls.
            MOA304 = 0m;
            MOA305 = 0m;
            MOA351 = 0m;
            MOA352 = 0m;
            for (int i = 0; i < dtaesop2.Rows.Count; i++)
            {
                decimal GROSS_NQTE = 0.00m;
                decimal GROSS_SOG = 0.00m;
                if (dtaesop2.Rows.Count > i)
                {
                    itemrow = dtaesop2.Rows[i];
                }
                else
                {
                    return;
                }
                // Rows with no shares acquired, blank or "0", emit nothing and add nothing to the
                // totals. The LIN sequence still uses i + 1, so skipped rows leave gaps in the
                // numbering.
                if (itemrow["NUM_SHARE_ACQ"].ToString().Trim() == string.Empty
                     || itemrow["NUM_SHARE_ACQ"].ToString().Trim() == "0")
                    continue;
                sb.Append(adt.SpaceFill(1, 5, "LIN"));
                // Sequence is the position within this slice, not within all of the employee's
                // rows, so each slice restarts at 1.
                sb.Append(adt.SpaceFill(6, 8, (i + 1).ToString()));
                sb.Append(adt.SpaceFill(9, 11, " "));
                sb.Append(adt.SpaceFill(12, 14, "LN2"));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "RFF"));
                sb.Append(adt.SpaceFill(6, 8, "AWQ"));
                sb.Append(adt.SpaceFill(9, 13, "ESOP"));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "RFF"));
                sb.Append(adt.SpaceFill(6, 8, "AWR"));
                sb.Append(adt.SpaceFill(9, 13, " "));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "RFF"));
                sb.Append(adt.SpaceFill(6, 8, "AWA"));
                sb.Append(adt.SpaceFill(9, 13, itemrow["SHARE_TYPE"].ToString().Trim()));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "NAD"));
                sb.Append(adt.SpaceFill(6, 8, "R1"));
                sb.Append(adt.SpaceFill(9, 20, itemrow["RCB_NO_DESC"].ToString().Trim()));
                sb.Append(adt.SpaceFill(21, 49, " "));
                sb.Append(adt.SpaceFill(50, 69, itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                sb.Append(adt.SpaceFill(70, 104, " "));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "300"));
                // Price and market values keep 5 decimal places in the fixed field, while the gain
                // fields use 2.
                sb.Append(adt.ZeroFill(9, 21, itemrow["PRICE_SO"].ToString(), 5, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "301"));
                sb.Append(adt.ZeroFill(9, 21, itemrow["MKT_VAL_ESO"].ToString(), 5, false));
                sb.Append("\r\n");

                GROSS_NQTE = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                GROSS_SOG = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_SOG"]), 2));

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "302"));
                sb.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", GROSS_NQTE), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "303"));
                sb.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", GROSS_SOG), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "350"));
                sb.Append(adt.ZeroFill(9, 21, itemrow["MKT_VAL_SOG"].ToString(), 5, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "DTM"));
                sb.Append(adt.SpaceFill(6, 8, "400"));
                // Date is written as 8 characters followed by qualifier 102 in columns 44 to 46.
                sb.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(itemrow["DATE_ESO"].ToString().Trim())));
                sb.Append(adt.SpaceFill(17, 43, " "));
                sb.Append(adt.SpaceFill(44, 46, "102"));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "DTM"));
                sb.Append(adt.SpaceFill(6, 8, "401"));
                sb.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(itemrow["DATE_SOG"].ToString().Trim())));
                sb.Append(adt.SpaceFill(17, 43, " "));
                sb.Append(adt.SpaceFill(44, 46, "102"));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "QTY"));
                sb.Append(adt.SpaceFill(6, 8, "500"));
                sb.Append(adt.ZeroFill(9, 22, itemrow["NUM_SHARE_ACQ"].ToString(), 5, false));
                sb.Append("\r\n");

                // Only ESOP grants dated before 2003-01-01 go to MOA304/305; ESOP grants on or
                // after that date, ESOP grants with no DATE_SOG, and every other share type go to
                // MOA351/352.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                {
                    if (!String.IsNullOrEmpty(itemrow["DATE_SOG"].ToString().Trim()))
                    {
                        // DATE_SOG must parse as a date whenever it is non-empty, or
                        // Convert.ToDateTime throws and the rest of the section is not written.
                        if (Convert.ToDateTime(itemrow["DATE_SOG"]) < Convert.ToDateTime("2003-01-01"))
                        {
                            MOA304 += GROSS_NQTE;
                            MOA305 += GROSS_SOG;
                        }
                        else
                        {
                            MOA351 += GROSS_NQTE;
                            MOA352 += GROSS_SOG;
                        }
                    }
                    else
                    {
                        MOA351 += GROSS_NQTE;
                        MOA352 += GROSS_SOG;
                    }
                }
                else
                {
                    MOA351 += GROSS_NQTE;
                    MOA352 += GROSS_SOG;
                }
            }

            // The totals are written once per call after all item records, even when every row was
            // skipped, in which case all four show 0.00.
            sb.Append(adt.SpaceFill(1, 5, "MOA"));
            sb.Append(adt.SpaceFill(6, 8, "304"));
            // Total fields end at column 20, one column narrower than the per-item MOA fields,
            // which end at 21.
            sb.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA304), 2, false));
            sb.Append("\r\n");

            sb.Append(adt.SpaceFill(1, 5, "MOA"));
            sb.Append(adt.SpaceFill(6, 8, "305"));
            sb.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA305), 2, false));
            sb.Append("\r\n");

            sb.Append(adt.SpaceFill(1, 5, "MOA"));
            sb.Append(adt.SpaceFill(6, 8, "351"));
            sb.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA351), 2, false));
            sb.Append("\r\n");

            sb.Append(adt.SpaceFill(1, 5, "MOA"));
            sb.Append(adt.SpaceFill(6, 8, "352"));
            sb.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA352), 2, false));
            sb.Append("\r\n");

            // A negative MOA304 is left out of the running MOA710 total, but the other three
            // running totals take their values whatever the sign.
            if (MOA304 >= 0)
                MOA710 += MOA304;
            MOA711 += MOA305;
            MOA719 += MOA351;
            MOA720 += MOA352;
        }

        #region "Common Function"

        /// <summary>
        /// All the pay-code getters share one pattern. On adapter failure they show DbConn.ErrMsg,
        /// close the connection and return an empty string, so callers cannot tell failure from "no
        /// codes configured" by the return value alone. After a failure the connection is closed,
        /// so callers must not keep querying.
        /// </summary>
        protected string GetGrossPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            if (!adt.GetGrossSalaryPayCode(ref DbConn, true, item, ref sVar_Column))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            return sVar_Column;
        }

        protected string GetBonusPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            if (!adt.GetBonusPayCode(ref DbConn, true, item, ref sVar_Column))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            return sVar_Column;
        }

        protected string GetDirectorPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            if (!adt.GetDirectorPayCode(ref DbConn, true, item, ref sVar_Column))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            return sVar_Column;
        }

        protected string GetCommissionPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            if (!adt.GetCommisionPayCode(ref DbConn, true, item, ref sVar_Column))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            return sVar_Column;
        }

        protected string GetPensionPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            if (!adt.GetPensionPayCode(ref DbConn, true, item, ref sVar_Column))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            return sVar_Column;
        }

        protected string GetTransportPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            if (!adt.GetTransportPayCode(ref DbConn, true, item, ref sVar_Column))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            return sVar_Column;
        }

        protected string GetEntertainmentPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            if (!adt.GetEntertainmentPayCode(ref DbConn, true, item, ref sVar_Column))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            return sVar_Column;
        }

        protected string GetOtherAllowPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            if (!adt.GetOtherAllowPayCode(ref DbConn, true, item, ref sVar_Column))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            return sVar_Column;
        }

        protected string GetGratuityPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            if (!adt.GetGratuityPayCode(ref DbConn, true, item, ref sVar_Column))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            return sVar_Column;
        }

        protected string GetCompensationPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            if (!adt.GetCompensionPayCode(ref DbConn, true, item, ref sVar_Column))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            return sVar_Column;
        }

        protected string GetNoticePayPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            if (!adt.GetNoticePayPayCode(ref DbConn, true, item, ref sVar_Column))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            return sVar_Column;
        }

        protected string GetExGratiaPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            if (!adt.GetExGratiaPayCode(ref DbConn, true, item, ref sVar_Column))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            return sVar_Column;
        }

        protected string GetOtherLumpSumPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            if (!adt.GetOtherLumpSumPayCode(ref DbConn, true, item, ref sVar_Column))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            return sVar_Column;
        }

        /// <summary>
        /// sBfield is only updated when the lookup succeeds; on failure item keeps its previous
        /// sBfield.
        /// </summary>
        protected string GetBenefitInKind()
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            string sField = string.Empty;
            if (!adt.GetBenefitInKind(ref DbConn, true, item, ref sVar_Column, ref sField))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            item.sBfield = sField;
            return sVar_Column;
        }

        protected string GetOtherFundContribution() 
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            if (!adt.GetOtherFundContribution(ref DbConn, true, item, ref sVar_Column))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            return sVar_Column;
        }

        protected string GetLifeInsurancePremiumDeduction()
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            if (!adt.GetLifeInsurancePremiumsDeductionFromSalaried(ref DbConn, true, item, ref sVar_Column))
            {
                // This getter reports errors through MsgBoxPayroll rather than MsgBox.ErrPrompt,
                // so the error is shown differently from the other getters.
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            return sVar_Column;
        }

        /// <summary>
        /// Returns true only when the query succeeds and finds no employee hired after the tax
        /// year. The method returns false in two cases. First, when such employees exist it sends
        /// their list as InvalidEmployee.txt and ends the response. Second, when the query fails it
        /// shows DbConn.ErrMsg.
        /// </summary>
        public bool CheckInvalidEmpNo()
        {
            CommonAdapter adt = new CommonAdapter();
            StringBuilder sb = new StringBuilder();
            DataTable dtEmployee = new DataTable();
            // The output table is filled by the adapter; it can come back null, which the check
            // below allows for.
            if (adt.IsFutureHiredDateHavePayrollThisYear(ref DbConn, true, item, ref dtEmployee, true))
            {
                if (dtEmployee != null && dtEmployee.Rows.Count > 0)
                {
                    sb.Append("Following employee(s) has invalid hired date (hired date greater than current IRAS year).\r\nPlease check & input the previous hired date and/ or resignation date at IRAS -> Update Employee -> Update commencement/cessation date page.");
                    sb.Append("\r\n");
                    sb.Append("-------------------------------------------------------------------------------------------------------------------------------------");
                    sb.Append("\r\n");
                    sb.Append("\r\n");
                    // Columns are lined up with fixed runs of spaces and tabs, not padded to
                    // width, so long numbers or names shift the later columns.
                    sb.Append("     Employee No        \t\tName                                                  Hired Date");
                    sb.Append("\r\n");
                    sb.Append("-------------------------------------------------------------------------------------------------------------------------------------");
                    sb.Append("\r\n");
                    for (int i = 0; i < dtEmployee.Rows.Count; i++)
                    {
                        // ToShortDateString follows the server's current culture, so the date
                        // layout in the file depends on server settings. HIRED_DATE must be
                        // non-null or Convert.ToDateTime throws.
                        sb.Append("     " + dtEmployee.Rows[i]["EMP_NO"].ToString().Trim() + "                              " + dtEmployee.Rows[i]["EMP_NAME"].ToString().Trim() + "                              " + Convert.ToDateTime(dtEmployee.Rows[i]["HIRED_DATE"]).ToShortDateString());
                        sb.Append("\r\n");
                    }
                    GenerateTextFile(sb, "InvalidEmployee.txt");
                    return false;
                }
            }
            else
            {
                MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends sb as a file download and ends the request. Nothing written to the page after this
        /// call reaches the client.
        /// </summary>
        protected void GenerateTextFile(StringBuilder sb, string fileName)
        {
            MemoryStream memoryStream = new MemoryStream();
            // StreamWriter over a stream writes UTF-8 without a byte-order mark by default. This
            // matches the UTF-8 charset header below.
            StreamWriter sw = new StreamWriter(memoryStream);
            byte[] ret = null;
            sw.Write(sb.ToString());
            sw.Flush();
            // Closing the writer also closes memoryStream, but ToArray still works on a closed
            // MemoryStream, so the bytes are read after the close.
            sw.Close();

            ret = memoryStream.ToArray();
            memoryStream.Flush();
            memoryStream.Close();
            Response.Buffer = true;
            Response.Clear();
            Response.ClearContent();
            Response.ClearHeaders();
            Response.ContentType = "text/plain";
            Response.Charset = "UTF-8";
            Response.ContentEncoding = Encoding.UTF8;
            Response.AddHeader("content-disposition", "attachment; filename=" + fileName);
            // Content-Length is the encoded byte count, not the character count, so non-ASCII
            // names still give the right length.
            Response.AddHeader("Content-Length", ret.Length.ToString());
            Response.BinaryWrite(ret);
            // The fileDownloadToken cookie echoes TokenValue so the page's script can tell that
            // the download has started.
            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
            Response.Flush();
            // SuppressContent with CompleteRequest ends the response without Response.End, which
            // avoids a ThreadAbortException. SuppressContent also stops the page's own markup from
            // being appended to the file.
            Response.SuppressContent = true;
            HttpContext.Current.ApplicationInstance.CompleteRequest();
        }
        #endregion
    }
}
