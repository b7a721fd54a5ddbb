/*
 * Each method builds a fresh P_HTRX, opens its own connection from the SqlServer, SqlDatabase,
 * SqlUser and SqlPassword app settings, does one write, then closes the connection. LoadAndUpdate
 * changes a row found by period, cycle, employee, pay code and trial flag. Insert saves a new
 * record without loading one first. Delete removes a row by ID. Every method returns true only
 * after Save (and, for Delete, DeleteCurrentRow) completes without throwing. Any exception inside
 * the try is swallowed and reported as false, so callers see no error detail.
 */
using System;
using System.Configuration;
using ObjectLayer;

namespace Lorrerex.PayrollCore.BusinessLogic
{
    public class P_HTRX_ACCESS
    {
         #region Constructor

        public P_HTRX_ACCESS()
        {
        }
         
        #endregion

        #region "LoadAndUpdate"
        /// <summary>
        /// Writes only NO, AMT_EE, AMT_ER, RATE, FREQUENCY and OT_TYPE from the arguments, plus the
        /// four key fields and a fixed TRANSTYPE.
        /// </summary>
        public bool LoadAndUpdate(string EMPCODE, string PERIOD, string CYCLE, string PAYCODE, int NO,
            string SCURR_CODE, double AMT_EE, double AMT_ER, string DEPARTMENT, string COSTCENTER, string CATEGORY, string COMPANY, string CPFREFERENCE, string CPFTYPE, string FCURR_CODE,
            double EXCHANGE_RATE, double FAMOUNT_EE, double FAMOUNT_ER, double FREQUENCY, double RATE, double FACTOR
            , string OT_TYPE, string DESCR, double DAY, double HOUR, double HOURLYRATE, double DAILYRATE, double DAILYAMT, double HOURLYAMT, Double CV_AMT_EE, double CV_AMT_ER
            , char TRIAL_RAN)
        {
            // Despite its name, this flag ends as true on success and stays false on any failure
            // or missing row.
            bool IsException = false;
            P_HTRX htrx = new P_HTRX();
            try
            {
		 htrx.OpenDB (ConfigurationManager.AppSettings["SqlServer"].ToString(),
				 ConfigurationManager.AppSettings["SqlDatabase"].ToString(),
				 ConfigurationManager.AppSettings["SqlUser"].ToString(),
						ConfigurationManager.AppSettings["SqlPassword"].ToString());
                // When no row matches the five-part key, nothing is saved and the method returns
                // false.
                if (htrx.LoadByKey(PERIOD, CYCLE, EMPCODE, PAYCODE, TRIAL_RAN))
                {
                
                        htrx.PERIOD = PERIOD;
                        htrx.CYCLE = CYCLE;
                        htrx.EMPCODE = EMPCODE;
                        htrx.PAYCODE = PAYCODE;
                        // A zero argument keeps the stored value. For example, NO = 0 leaves the
                        // existing NO, and AMT_EE = 0.00 keeps the old amount, so this method
                        // cannot set these fields to zero.
                        htrx.NO = NO == 0 ? htrx.NO : NO;
                        htrx.AMT_EE = AMT_EE == 0.00 ? htrx.AMT_EE : AMT_EE;
                        htrx.AMT_ER = AMT_ER == 0.00 ? htrx.AMT_ER : AMT_ER;
                        htrx.RATE = RATE == 0.00 ? htrx.RATE : RATE;
                        htrx.FREQUENCY = FREQUENCY == 0.00 ? htrx.FREQUENCY : FREQUENCY;
                        // Only null keeps the stored OT_TYPE; an empty string overwrites it.
                        htrx.OT_TYPE = OT_TYPE == null ? htrx.OT_TYPE : OT_TYPE;
                        // Every updated row is forced to TRANSTYPE "WAGES", whatever it held
                        // before.
                        htrx.TRANSTYPE = "WAGES";
                        htrx.ID = htrx.ID;
                        htrx.Save();
                        IsException = true;
                    }   
            }
            catch
            {
            }
            // Runs after the try/catch, so the connection is closed whether the save succeeded or
            // an exception was swallowed.
            htrx.CloseDB();
            htrx = null;
            return IsException;
        }
        #endregion
        #region "Insert"
        /// <summary>
        /// Saves a new record from the key fields, NO, amounts, RATE, FREQUENCY and OT_TYPE, with
        /// TRANSTYPE fixed to "WAGES".
        /// </summary>
        public bool Insert(string EMPCODE, string PERIOD, string CYCLE, string PAYCODE, int NO,
            string SCURR_CODE, double AMT_EE, double AMT_ER, string DEPARTMENT, string COSTCENTER, string CATEGORY, string COMPANY, string CPFREFERENCE, string CPFTYPE, string FCURR_CODE,
            double EXCHANGE_RATE, double FAMOUNT_EE, double FAMOUNT_ER, double FREQUENCY, double RATE, double FACTOR
            , string OT_TYPE, string DESCR, double DAY, double HOUR, double HOURLYRATE, double DAILYRATE, double DAILYAMT, double HOURLYAMT, Double CV_AMT_EE, double CV_AMT_ER)

        {
            bool IsException = false;
            P_HTRX htrx = new P_HTRX();
            try
            {
		 htrx.OpenDB (ConfigurationManager.AppSettings["SqlServer"].ToString(),
				 ConfigurationManager.AppSettings["SqlDatabase"].ToString(),
				 ConfigurationManager.AppSettings["SqlUser"].ToString(),
						ConfigurationManager.AppSettings["SqlPassword"].ToString());
                    // A null string becomes an empty string, so the key columns are never written
                    // as null.
                    htrx.PERIOD = PERIOD == null ? "" : PERIOD;
                    htrx.CYCLE = CYCLE == null ? "" : CYCLE;
                    htrx.EMPCODE = EMPCODE == null ? "" : EMPCODE;
                    htrx.PAYCODE = PAYCODE == null ? "" : PAYCODE;
                    // These zero tests return the argument unchanged in both branches. NO = 0
                    // stores 0 and AMT_EE = 12.5 stores 12.5.
                    htrx.NO = NO == 0 ? 0 : NO;
                    htrx.AMT_EE = AMT_EE == 0.00 ? 0.00 : AMT_EE;
                    htrx.AMT_ER = AMT_ER == 0.00 ? 0.00 : AMT_ER;
                    htrx.RATE = RATE == 0.00 ? 0.00 : RATE;
                    htrx.FREQUENCY = FREQUENCY == 0.00 ? 0.00 : FREQUENCY;
                    htrx.OT_TYPE = OT_TYPE == null ? "" : OT_TYPE;
                    htrx.TRANSTYPE = "WAGES";
                    // Save is called with no prior LoadByKey on this instance.
                    htrx.Save();
                    IsException = true;
                
                

            }
            catch
            {

            }

            htrx.CloseDB();
            htrx = null;
            return IsException;
        }
        #endregion
        #region "Delete"
        /// <summary>
        /// Loads the row by ID with 'F' as the trial flag; a row that does not match this lookup is
        /// left alone and false is returned.
        /// </summary>
        public bool Delete(int ID)
        {
            bool IsException = false;
            P_HTRX htrx = new P_HTRX();
            try
            {
		 htrx.OpenDB (ConfigurationManager.AppSettings["SqlServer"].ToString(),
				 ConfigurationManager.AppSettings["SqlDatabase"].ToString(),
				 ConfigurationManager.AppSettings["SqlUser"].ToString(),
						ConfigurationManager.AppSettings["SqlPassword"].ToString());
                if (htrx.LoadByKey(ID,'F'))
                {

                        htrx.ID = ID;
                        // The row is marked for deletion first, and Save then persists it; calling
                        // Save alone would not remove anything.
                        htrx.DeleteCurrentRow();
                        htrx.Save();
                        IsException = true;
                    }
                
            }
            catch
            {
                IsException = false;
            }
            htrx.CloseDB();
            htrx = null;
            return IsException;
        
        }
        #endregion
    }
}
