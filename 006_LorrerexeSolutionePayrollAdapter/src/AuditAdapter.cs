/*
 * Passes one Audit per call to AuditDAL.InsertWithEmpNo. User, employee number, period and cycle
 * come from the constructor when those values are non-empty, and from the passed Audit otherwise.
 * It also formats a dictionary as short brace-wrapped text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public class AuditAdapter
    {
        private string USER_ID { get; set; }
        private string PERIOD { get; set; }
        private string CYCLE { get; set; }
        private string EMPNO { get; set; }

        public AuditAdapter()
        {
        }

        public AuditAdapter(string userId, string period, string cycle, string empNo = "")
        {
            USER_ID = userId;
            PERIOD = period;
            CYCLE = cycle;
            EMPNO = empNo;
        }

        public void InsertAudit(Audit obj, DbConnect dbconn)
        {
            try
            {
                AuditDAL auditDAL = new AuditDAL();

                // A fresh Audit is built so obj is left unmodified. TranStamp is always the local
                // time at the call, whatever obj held.
                Audit info = new Audit();
                info.NewValue = obj.NewValue;
                info.OldValue = obj.OldValue;
                info.Operation = obj.Operation;
                info.Description = obj.Description;
                info.TranStamp = DateTime.Now;
                // An empty or null constructor value, such as the default empNo of "", falls back
                // to obj's value.
                info.User.UserID = !string.IsNullOrEmpty(USER_ID) ? USER_ID : obj.User.UserID;
                info.Empno = !string.IsNullOrEmpty(EMPNO) ? EMPNO : obj.Empno;
                info.Period.Value = !string.IsNullOrEmpty(PERIOD) ? PERIOD : obj.Period.Value;
                info.Cycle.Code = !string.IsNullOrEmpty(CYCLE) ? CYCLE : obj.Cycle.Code;
                info.Otherdesciption = obj.Otherdesciption;
                info.TableName = obj.TableName;
                info.FieldName = obj.FieldName;
                auditDAL.InsertWithEmpNo(info, dbconn, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public string ToDebugString<TKey, TValue>(IDictionary<TKey, TValue> dictionary)
        {
            // Each pair becomes key=value with both sides trimmed, joined by commas, and a null
            // value throws. The text is cut to 299 characters before the braces are added, so the
            // result is at most 301 characters, e.g. {a=1,b=2}.
            string value = string.Join(",", dictionary.Select(kv => kv.Key.ToString().Trim() + "=" + kv.Value.ToString().Trim()).ToArray());
            value = value.Length > 299 ? value.Substring(0, 299) : value;
            return "{" + value + "}";
        }
    }
}
