/*
 * Builds a per-employee table of benefit amounts for one tax year and adds derived totals to it.
 * GetAdjustemntAppendixParameterOnly assembles one SQL query from the item's year, employee list,
 * batch indicators, revision and company code, fills a DataTable through DbConn, then appends four
 * double columns holding sums computed row by row. QuoteInListValues prepares the comma-joined
 * lists used in the query's IN clauses.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using System.Web;
using Lorrerex.Misc;
using System.Linq;

namespace Lorrerex.eSolution.ePayroll.Adapters.Iras.Report
{
    public partial class NewReportAdapter : AbstractAdapter
    {
        #region general function

        /// <summary>
        /// Returns every fetched row. When FillTable fails, the connection's message is kept in
        /// sErrMsg and the method still goes on to add the computed columns to whatever the table
        /// holds.
        /// </summary>
        public DataTable GetAdjustemntAppendixParameterOnly(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sMsg)
        {
            // Wraps the amount columns in FLOOR when item.bIsRound is set, so 12.7 becomes 12.
            // Otherwise the empty string leaves plain parentheses around the column name, such as
            // (RESIDENCE_VALUE), which is still valid SQL.
            string floor = "";

            if (item.bIsRound) {
                floor = "FLOOR";
            }

            string sSql = @"SELECT  EMPLOYEE.EMP_NO,I.REC_ID,RECORD_INDICATOR,ID_TYPE, 
EMPLOYEE.EMP_NAME,EMPLOYEE.NEW_IC,EMPLOYEE.PASSPORT_NO,EMPLOYEE.EMP_PASS_AC_NO,
I.ADDR1,I.ADDR2,I.ADDR3,POSTAL,OCCP_FROM,OCCP_TO,NO_OF_DAY,NO_OF_EMP_SHARE,
(SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND (SELECT OCCUPATION FROM EMPSERV WHERE EMP_NO = EMPLOYEE.EMP_NO AND PERIOD = '" + (item.sYear ?? "").Replace("'", "''") + "12')= CODE.CODE)OCCUPATION," +
@"I.OCCP_FROM,I.OCCP_TO,
ISNULL(FURNITURE_RENT,0)FURNITURE_RENT,
ISNULL(FURNITURE_VALUE,0)FURNITURE_VALUE,
FURNITURE_INDICATOR,
ISNULL(AV_RENT_EMPLOYEE,0)AV_RENT_EMPLOYEE,
ISNULL(AV_RENT_EMPLOYER,0)AV_RENT_EMPLOYER,
HOME_PASSAGE_SELF,
HOME_PASSAGE_WIFE,
HOME_PASSAGE_CHILD,
QHQ_STATUS,
BENEFIT_REMARK," +
"ISNULL(" + floor +
@"(RESIDENCE_VALUE),0)RESIDENCE_VALUE," +
"ISNULL(" + floor +
@"(HOTEL_ACCOMMODATION),0)HOTEL_ACCOMMODATION, 
ISNULL(" + floor +
@"(HOTEL_AMT),0)HOTEL_AMT, 
ISNULL(FUND_PAID_EMPLOYER,0)FUND_PAID_EMPLOYER, 
ISNULL(ACCRUED_2,0)ACCRUED_2, 
ISNULL(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("DIRECTOR_FEE", PayrollSession.IsEncrypt) + @",0)DIRECTOR_FEE, 
ISNULL(OTHER_CPFER,0)OTHER_CPFER, 
ISNULL(OTHER_CPFEE,0)OTHER_CPFEE, " +
"ISNULL(" + floor +
@"(COST_OF_HOME),0)COST_OF_HOME, " +
"ISNULL(" + floor +
@"(INTEREST_PAYMENT),0)INTEREST_PAYMENT, " +
"ISNULL(" + floor +
@"(LIFE_INSURANCE),0)LIFE_INSURANCE, " +
"ISNULL(" + floor +
@"(FREE_HOLIDAY),0)FREE_HOLIDAY, " +
"ISNULL(" + floor +
@"(EDUCATIOANL_EXPENSE),0)EDUCATIOANL_EXPENSE, " +
"ISNULL(" + floor +
@"(NON_MONETORY_AWARD),0)NON_MONETORY_AWARD, " +
"ISNULL(" + floor +
@"(CLUD_FEE),0)CLUD_FEE, " +
"ISNULL(" + floor +
@"(ASSET_GAIN),0)ASSET_GAIN, " +
"ISNULL(" + floor +
@"(VEHICLE_COST),0)VEHICLE_COST, " +
"ISNULL(" + floor +
@"(CAR_BENEFIT1),0)CAR_BENEFIT1, " +
"ISNULL(" + floor +
@"(OTHER_BENEFIT1),0)OTHER_BENEFIT1, " +
"ISNULL(" + floor +
@"(TOTAL_BENEFIT),0)TOTAL_BENEFIT,
ISNULL(" + floor +
@"(PUBLICUTILITIES),0)PUBLICUTILITIES, " +
"ISNULL(" + floor +
@"(TEL),0)TEL, " +
"ISNULL(" + floor +
@"(PAGER),0)PAGER, " +
"ISNULL(" + floor +
@"(SUITCASE),0)SUITCASE, " +
"ISNULL(" + floor +
@"(GOLFBAG),0)GOLFBAG, " +
"ISNULL(" + floor +
@"(CAMERA),0)CAMERA, " +
"ISNULL(" + floor +
@"(SERVANT),0)SERVANT, " +
"ISNULL(" + floor +
@"(DRIVER),0)DRIVER, " +
"ISNULL(" + floor +
@"(UPKEEP),0)UPKEEP,BATCH_IND, 
EMPCODE FROM EMPLOYEE  
LEFT JOIN (SELECT REC_ID,RECORD_INDICATOR,ID_TYPE,BATCH_IND,ADDR1,ADDR2,ADDR3,POSTAL,OCCP_FROM,OCCP_TO,NO_OF_DAY,NO_OF_EMP_SHARE,
FURNITURE_RENT,FURNITURE_VALUE,FURNITURE_INDICATOR,AV_RENT_EMPLOYEE,AV_RENT_EMPLOYER,
HOME_PASSAGE_SELF,HOME_PASSAGE_WIFE,HOME_PASSAGE_CHILD,QHQ_STATUS,BENEFIT_REMARK,RESIDENCE_VALUE,
HOTEL_ACCOMMODATION,HOTEL_AMT,FUND_PAID_EMPLOYER,ACCRUED_2,DIRECTOR_FEE, 
OTHER_CPFER,OTHER_CPFEE,COST_OF_HOME,INTEREST_PAYMENT,LIFE_INSURANCE,FREE_HOLIDAY, 
EDUCATIOANL_EXPENSE,NON_MONETORY_AWARD,CLUD_FEE,ASSET_GAIN,VEHICLE_COST,CAR_BENEFIT1, 
OTHER_BENEFIT1,TOTAL_BENEFIT,PUBLICUTILITIES,TEL,PAGER,SUITCASE,GOLFBAG,CAMERA, 
SERVANT,DRIVER,UPKEEP,EMPCODE,COMPANYCODE FROM IRDX8A WHERE [YEAR]= '" + (item.sYear ?? "").Replace("'", "''") + @"')I 
 ON EMPLOYEE.EMP_NO = I.EMPCODE 
 LEFT JOIN (select EMP_PROS.COMPANYCODE , EMP_PROS.EMP_NO from EMP_PROS WHERE "
 + " EMP_PROS.PROGRESSION_DATE <= '" + new DateTime(int.Parse(item.sYear), 12, 31, 23, 59, 59).ToString("yyyy-MM-dd HH:mm:ss.fff")
 + "' GROUP BY EMP_PROS.COMPANYCODE,EMP_PROS.EMP_NO " +
@" ) as EMP_PROS_GROUP on EMPLOYEE.EMP_NO = EMP_PROS_GROUP.EMP_NO AND i.COMPANYCODE = EMP_PROS_GROUP.COMPANYCODE 
WHERE EMPLOYEE.EMP_NO IN ('" + QuoteInListValues(item.sEmployeeList) + @"') AND BATCH_IND IN ('"
+ QuoteInListValues(item.sBatchIndicator) + @"') AND REVISION IN ('" + item.iRevision.ToString() + @"') AND EMP_PROS_GROUP.COMPANYCODE='" + (item.sCompanyCode ?? "").Replace("'", "''") + @"' ";

            DataTable dtTemp = new DataTable();
            bResult = DbConn.FillTable(sSql, bWithTrans, ref dtTemp);
            if (!bResult) { sErrMsg = DbConn.ErrMsg; }

            // The columns are added after the fill, so they are absent from the SQL and start as
            // DBNull until the loop sets them.
            DataColumn G, H, I, AG;
            G = new DataColumn("G", typeof(double));
            H = new DataColumn("H", typeof(double));
            I = new DataColumn("I", typeof(double));
            AG = new DataColumn("AG", typeof(double));

            dtTemp.Columns.Add(G);
            dtTemp.Columns.Add(H);
            dtTemp.Columns.Add(I);
            dtTemp.Columns.Add(AG);
            if (dtTemp != null && dtTemp.Rows.Count > 0) {
                for (int i = 0; i < dtTemp.Rows.Count; i++) {
                    DataRow dr = dtTemp.Rows[i];

                    // Display formatting applies only to non-e-submission output. A postal code
                    // 123456 becomes " (123456)", and ADDR1 gets ", " appended when ADDR2 is not
                    // blank.
                    if (!item.IsESubmission) {
                        if (dr["POSTAL"] != null && dr["POSTAL"].ToString().Trim() != string.Empty) {
                            dr["POSTAL"] = " (" + dr["POSTAL"].ToString().Trim() + ")";
                        }

                        if (dr["ADDR2"] != null && dr["ADDR2"].ToString().Trim() != string.Empty) {
                            dr["ADDR1"] = dr["ADDR1"].ToString().Trim() + ", ";
                        }
                    }

                    double AV = 0;
                    double Property = 0;
                    double Driver = 0;
                    double Club = 0;
                    double Benefit = 0;

                    if (dr != null) {
                        // Example: utilities 100 plus tel 50 gives Property 150, and Driver is
                        // 200. Servant 30 plus upkeep 20 gives Club 50. Residence 1000 plus hotel
                        // accommodation 300 minus hotel amount 100 gives Benefit 1200, so AG is
                        // 1600.
                        Property = Convert.ToDouble(dr["PUBLICUTILITIES"]) + Convert.ToDouble(dr["TEL"]) + Convert.ToDouble(dr["PAGER"]) + Convert.ToDouble(dr["SUITCASE"]) + Convert.ToDouble(dr["GOLFBAG"]) + Convert.ToDouble(dr["CAMERA"]);
                        Driver = Convert.ToDouble(dr["DRIVER"]);
                        Club = Convert.ToDouble(dr["SERVANT"]) + Convert.ToDouble(dr["UPKEEP"]);
                        // HOTEL_AMT is subtracted from HOTEL_ACCOMMODATION rather than added, so
                        // only the difference counts toward Benefit.
                        Benefit = Convert.ToDouble(dr["RESIDENCE_VALUE"]) + (Convert.ToDouble(dr["HOTEL_ACCOMMODATION"]) - Convert.ToDouble(dr["HOTEL_AMT"])) + Convert.ToDouble(dr["COST_OF_HOME"]) + Convert.ToDouble(dr["INTEREST_PAYMENT"]) + Convert.ToDouble(dr["LIFE_INSURANCE"])
                              + Convert.ToDouble(dr["FREE_HOLIDAY"]) + Convert.ToDouble(dr["EDUCATIOANL_EXPENSE"]) + Convert.ToDouble(dr["NON_MONETORY_AWARD"]) + Convert.ToDouble(dr["CLUD_FEE"]) + Convert.ToDouble(dr["ASSET_GAIN"]) + Convert.ToDouble(dr["VEHICLE_COST"]) + Convert.ToDouble(dr["CAR_BENEFIT1"]) + Convert.ToDouble(dr["OTHER_BENEFIT1"]);
                    }

                    AV = Property + Driver + Club + Benefit;

                    dr["G"] = Property;
                    dr["H"] = Driver;
                    dr["I"] = Club;
                    dr["AG"] = AV;
                }
            }
            return dtTemp;
        }

        /// <summary>
        /// Expects values already joined by "','", matching how the query wraps the result in
        /// ('...'). A null list becomes an empty string, giving IN ('').
        /// </summary>
        private static string QuoteInListValues(string list)
        {
            // Splits on the "','" separator, doubles any remaining single quotes in each value,
            // and rejoins the pieces. For example, "A1','O'Neil" becomes "A1','O''Neil".
            return string.Join("','", (list ?? "").Split(new[] { "','" }, StringSplitOptions.None).Select(s => s.Replace("'", "''")));
        }
        #endregion
    }
}
