/*
 * Looks up report-writer code definitions and returns them as the first table of a DataSet. The
 * employee loader fixes its filter to in-use codes of type EMP. LoadDataByTableName translates a
 * table name into a code type and picks the all-codes or single-type DAL query. For the
 * transaction table it also appends back-pay groups as extra numeric codes. Both methods use the
 * inherited dbconnect field and open a connection only when it is null.
 */
using EpayrollServiceLibrary;
using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class ReportCodeMasterBAL : BaseBAL, IReportCodeMasterBAL
    {

        #region Constructors
        public ReportCodeMasterBAL()
        {

        }
        public ReportCodeMasterBAL(DbConnect dbconnect)
            : base(dbconnect)
        {

        }

        #endregion
        /// <summary>
        /// Returns employee code definitions: the filter values are set on a fresh ReportCodeMaster
        /// ('1' for IsUsing, 'EMP' for CodeType) and 'EMPLOYEE' is passed along with them to the
        /// DAL.
        /// </summary>
        public DataSet LoadCodeandDescriptionandHeaderforEmployee(AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            ReportCodeMasterDAL dal = new ReportCodeMasterDAL();
            SQLDAL sqldal = new SQLDAL();
            ReportCodeMaster obj = new ReportCodeMaster();
            bool shouldCloseDBConn = false;
            try
            {
                if (dbconnect == null)
                {
                    shouldCloseDBConn = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(token);
                }
                obj.IsUsing = "1";
                obj.CodeType = "EMP";
                DataTable dt = dal.LoadCodeandDescriptionandHeaderbyIsUsingandCodeTypeandDatatypenotequalDateTime(obj, dbconnect, "EMPLOYEE");
                ds.Tables.Add(dt);
                /*DS.Tables[0] = dt
                */
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (shouldCloseDBConn)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
                // Runs whether or not the query threw, after any connection opened here has been
                // closed.
                dal = null;
            }
            return ds;
        }
        /// <summary>
        /// The caller sets TABLENAME; this method writes obj.CODETYPE on the caller's own object,
        /// so the object comes back changed.
        /// </summary>
        public DataSet LoadDataByTableName(ReportCodeM obj, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            ReportMainDAL dal = new ReportMainDAL();
            DataSet ds = new DataSet();
            try
            {
                // There is no close flag here: a connection opened in this method stays in the
                // dbconnect field after it returns, and later calls on the same instance reuse it.
                if (dbconnect == null)
                {
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(token);
                }
                DataTable dt = new DataTable();

                // Maps a table name to its code type, e.g. 'EMPLOYMT' gives 'EPMT' and 'LEAV_TRX'
                // gives 'LVTX'. Matching is exact and case-sensitive, and a name with no case
                // leaves CODETYPE as the caller set it, so 'employee' falls through unchanged.
                switch (obj.TABLENAME)
                {
                    case "ALL":
                        obj.CODETYPE = "ALL";
                        break;
                    case "EMPLOYEE":
                        obj.CODETYPE = "EMP";
                        break;
                    case "P_HTRX":
                        obj.CODETYPE = "TRX";
                        break;
                    case "EMPMISC":
                        obj.CODETYPE = "MISC";
                        break;
                    case "EMPLOYMT":
                        obj.CODETYPE = "EPMT";
                        break;
                    case "EMPSERV":
                        obj.CODETYPE = "EMSV";
                        break;
                    case "EMP_ALW":
                        obj.CODETYPE = "ALW";
                        break;
                    case "FAMILY":
                        obj.CODETYPE = "FAMY";
                        break;
                    case "ASSETS":
                        obj.CODETYPE = "ASSET";
                        break;
                    case "ACCIDENT":
                        obj.CODETYPE = "ACCID";
                        break;
                    case "BENEFIT":
                        obj.CODETYPE = "BENEF";
                        break;
                    case "INSURAN":
                        obj.CODETYPE = "INSUR";
                        break;
                    case "LOANS":
                        obj.CODETYPE = "LOANS";
                        break;
                    case "MEDICAL":
                        obj.CODETYPE = "MED";
                        break;
                    case "MEDINFO":
                        obj.CODETYPE = "MINFO";
                        break;
                    case "MEMBER":
                        obj.CODETYPE = "MBR";
                        break;
                    case "APPR":
                        obj.CODETYPE = "APPR";
                        break;
                    case "SKILLS":
                        obj.CODETYPE = "SKILL";
                        break;
                    case "NSMAN":
                        obj.CODETYPE = "NSMAN";
                        break;
                    case "ACTIVITY":
                        obj.CODETYPE = "ACTIV";
                        break;
                    case "JOB_EVAL":
                        obj.CODETYPE = "JEVAL";
                        break;
                    case "PROJECT":
                        obj.CODETYPE = "PROJ";
                        break;
                    case "SHARE":
                        obj.CODETYPE = "SHARE";
                        break;
                    case "VACCINATION":
                        obj.CODETYPE = "VACCI";
                        break;
                    case "HR_ATTACHMENT":
                        obj.CODETYPE = "HRATT";
                        break;
                    case "EMP_PROS":
                        obj.CODETYPE = "PROS";
                        break;
                    case "LEAV_TRX":
                        obj.CODETYPE = "LVTX";
                        break;
                    case "TRAINING":
                        obj.CODETYPE = "TRAIN";
                        break;
                    case "EDUCATE":
                        obj.CODETYPE = "EDU";
                        break;
                    case "DISC":
                        obj.CODETYPE = "DIS";
                        break;
                    case "ACHIEVE":
                        obj.CODETYPE = "ACHE";
                        break;
                    case "EMP_PAYITEM_MY":
                        obj.CODETYPE = "STATU";
                        break;
                    case "TERMINATION":
                        obj.CODETYPE = "TER";
                        break;
                    case "JOB_HIS":
                        obj.CODETYPE = "JOBHIS";
                        break;
                    case "EMPLEAVE":
                        obj.CODETYPE = "EMPLV";
                        break;
                    case "EMP_LVTX":
                        obj.CODETYPE = "E_LVTX";
                        break;
                    case "CFG_APPROVAL_VIEW":
                        obj.CODETYPE = "CFGAP";
                        break;
                }

                ReportCodeMasterDAL reportCodeMasterDAL = new ReportCodeMasterDAL();
                // 'ALL' uses the query across every code type; any other name, matched above or
                // not, goes to the single-type query with whatever CODETYPE the object now holds.
                if (obj.TABLENAME == "ALL")
                {
                    dt = reportCodeMasterDAL.GetAllReportCodeFromReportWriter(obj, dbconnect);
                }
                else
                {
                    dt = reportCodeMasterDAL.GetReportCodeFromReportWriter(obj, dbconnect);
                }

                // For the transaction table, each back-pay group becomes one extra row whose CODE,
                // DESCRIPTION and HEADER all hold the group text. Each row is marked in use,
                // DOUBLE and length 20, e.g. a group 'G1' yields a row G1/G1/G1.
                if (obj.TABLENAME == "P_HTRX")
                {
                    BackPayDAL bDal = new BackPayDAL();
                    DataTable backPayDt = bDal.GetGroupExcludeFrom(dbconnect);

                    if (backPayDt != null && backPayDt.Rows.Count > 0)
                    {
                        for (int i = 0; i < backPayDt.Rows.Count; i++)
                        {
                            // NewRow takes dt's schema, so the DAL result must have all six
                            // columns named below or the assignments throw; a null or empty group
                            // table adds no rows.
                            DataRow nRow = dt.NewRow();
                            nRow["CODE"] = backPayDt.Rows[i]["GROUP"].ToString();
                            nRow["DESCRIPTION"] = backPayDt.Rows[i]["GROUP"].ToString();
                            nRow["HEADER"] = backPayDt.Rows[i]["GROUP"].ToString();
                            nRow["ISUSING"] = "1";
                            nRow["DATATYPE"] = "DOUBLE";
                            nRow["LENGTH"] = "20";

                            dt.Rows.Add(nRow);
                        }
                    }
                }

                // The one table is always at index 0 of the returned DataSet.
                ds.Tables.Add(dt);
                /*DS.Tables[0] = dt
               */

            }
            catch (Exception)
            {

                // A bare throw rethrows the exception with its original stack trace.
                throw;
            }
            return ds;
        }
    }
}
