/*
 * Writes one record of a sent mail to the MAILLOG table. The caller first sets the public fields
 * (user, employee, action, category, status and so on), then calls LogMailUtilTransaction with an
 * open connection, the mail item and the send result. That method joins those fields with the
 * mail's addresses into named parameters, builds an insert from the connection's parameter prefix,
 * and runs it. On any failure it returns false and leaves the reason in logMessage.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class PayrollMailLogAdapter
    {
        public string userId;
        public string transactionType;
        public string action;
        public string category;
        public string userIpAddress;
        public string logMessage;
        public string empNo;
        public string status;
        public string startDate;
        /// <summary>
        /// sendDate and sendTime are set when the object is built, not when the row is written, so
        /// an instance reused later still logs its creation time.
        /// </summary>
        public DateTime sendDate = DateTime.Now.Date;
        public string sendTime = DateTime.Now.ToString("HH:mm:ss");

        public PayrollMailLogAdapter()
        {
        }

        /// <summary>
        /// allowCode is stored in the LEAVE_CODE column and is an empty string when not given.
        /// </summary>
        public Boolean LogMailUtilTransaction( DbConnect dbConn, string responseMessage, MailUtilAdapter.MailUtilItem mailUtilItem, String allowCode = "")
        {
            // The receiver is checked before the connection, so a null To is the reported reason
            // even when dbConn is also null.
            if (mailUtilItem.To == null)
            {
                logMessage = "Receiver can not be null.";
                return false;
            }

            if (dbConn == null)
            {
                logMessage = "Connection must be open.";
                return false;
            }
            
            // Each key must match a name written after ParamSyntax in the insert below, or that
            // value will not bind.
            Dictionary<string, Object> parameters = new Dictionary<string, Object>();
            parameters.Add("THEDATE", sendDate);
            parameters.Add("THETIME", sendTime);
            parameters.Add("EMP_NO", empNo);
            parameters.Add("USER_ID", userId);
            parameters.Add("LEAVE_CODE", allowCode);
            parameters.Add("FROM_ADDR", mailUtilItem.From);
            parameters.Add("TO_ADDR", mailUtilItem.To);
            parameters.Add("CC_ADDR", mailUtilItem.Cc);
            parameters.Add("THEACTION", action);
            parameters.Add("TRANS", transactionType);
            parameters.Add("CATEGORY", category);
            parameters.Add("CTYPE", status);
            parameters.Add("IP", userIpAddress);
            parameters.Add("START_DATE", startDate);
            parameters.Add("ERRORMSG", responseMessage);

            string sql = "insert into MAILLOG(THEDATE, THETIME, EMP_NO,USER_ID, LEAVE_CODE, FROM_ADDR, TO_ADDR, CC_ADDR, THEACTION, TRANS, CATEGORY, CTYPE,IP,START_DATE,ERRORMSG) values(" +
                dbConn.ParamSyntax + "THEDATE," + dbConn.ParamSyntax + "THETIME," + dbConn.ParamSyntax + "EMP_NO," +
                dbConn.ParamSyntax + "USER_ID," + dbConn.ParamSyntax + "LEAVE_CODE," + dbConn.ParamSyntax + "FROM_ADDR," +
                dbConn.ParamSyntax + "TO_ADDR," + dbConn.ParamSyntax + "CC_ADDR," + dbConn.ParamSyntax + "THEACTION," + dbConn.ParamSyntax + "TRANS," +
                dbConn.ParamSyntax + "CATEGORY," + dbConn.ParamSyntax + "CTYPE," + dbConn.ParamSyntax + "IP," +
                dbConn.ParamSyntax + "START_DATE," + dbConn.ParamSyntax + "ERRORMSG)";

            bool success = dbConn.ExecuteNonQuery( sql, false, parameters);
            if (!success)
            {
                // The connection's error text is copied here so callers read every failure reason
                // from logMessage.
                logMessage = dbConn.ErrMsg;
                return false;
            }

            return success;
        }
    }


}
