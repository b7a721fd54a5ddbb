/*
 * Reads and writes wage matrix headers (WAGE_MATRIX_H), their tiered MIN/MID/MAX detail rows
 * (WAGE_MATRIX_D) and tenure adjustments (WAGE_TENURE_ADJ) through a DbConnect the caller passes
 * in, running every statement on dbconn.dbTrans so the caller owns the connection and transaction.
 * Each method builds its SQL text, fills the shared param field with keys made from
 * dbconn.ParamSyntax plus a column name, calls FillTable, ExecuteScalar or ExecuteNonQuery, and
 * raises a non-empty dbconn.ErrMsg as an Exception. Several readers reshape detail rows with
 * UNPIVOT then PIVOT, so each occupation, education or grade code becomes one row with columns
 * MIN_1 through MAX_4. Because param is one instance field that every call replaces and then
 * nulls, overlapping calls on one instance would overwrite each other's parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;
using System.Globalization;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Apart from param it holds no state, and every public method takes the DbConnect to use, so
    /// one instance can serve calls made one after another.
    /// </summary>
    public class WageHeaderDAL
    {
        /// <summary>
        /// Parameter dictionary for the statement in progress; each method assigns a fresh one,
        /// hands it to DbConnect and sets it back to null in finally, whether or not the statement
        /// failed.
        /// </summary>
        Dictionary<string, object> param;
        /// <summary>
        /// Public compile-time constant, so code that references it gets the value copied in when
        /// that code is built.
        /// </summary>
        public const string tablename = "WAGE_MATRIX_H";

        public WageHeaderDAL() { }

        #region "Public Methods"

        /// <summary>
        /// Returns one row per occupation mapped under obj.OccuMap.Code with map type
        /// obj.OccuMap.mapType, with the amounts of the header matching obj.WAGE_TYPE,
        /// EMPLOYMENT_TYPE and SCHEME spread over MIN_1..MAX_4. obj.OccuMap must be set, because
        /// its members are read while the parameters are built.
        /// </summary>
        public DataTable GetWageDetailsByTypeAndEmploymentTypeAndScheme(WageHeader obj, DbConnect dbconn)
        {
            DataTable data = new DataTable();
            param = new Dictionary<string, object> { 
           { dbconn.ParamSyntax + "WAGE_TYPE",obj.WAGE_TYPE},
            {dbconn.ParamSyntax + "EMPLOYMENT_TYPE",obj.EMPLOYMENT_TYPE },
            {dbconn.ParamSyntax + "MAP_CODE1",obj.OccuMap.Code },
            { dbconn.ParamSyntax + "SCHEME",obj.SCHEME},
            {dbconn.ParamSyntax + "MAP_TYPE",obj.OccuMap.mapType },
            {dbconn.ParamSyntax + "CODETYPE",obj.CodeType}
           
            
            };

            // The inner query gives one row per mapped occupation and detail tier, with NULL
            // amounts turned into 0 because UNPIVOT drops NULL values and would otherwise lose
            // them. UNPIVOT yields three rows per tier, and [COLUMN]_TIER names the target column:
            // tier 2 with MIN_AMT 150 becomes DESC 'MIN_2', VALUE 150, which PIVOT puts in column
            // MIN_2. PIVOT groups by WAGE_ID, CODE, CODEDESC and JOBGRADE. MIN(VALUE) keeps the
            // smallest amount when two detail rows share a tier, and tiers outside 1 to 4 are not
            // in the IN list, so they are dropped.
            string sql = "SELECT * "
                    + "FROM  "
                    + "(  "
                    + "    SELECT WAGE_ID,CODE,CODEDESC,MAP_CODE3 JOBGRADE, "
                    + "    [COLUMN]+'_'+ CAST(TIER AS VARCHAR) [DESC],ISNULL(VALUE,0)VALUE   "
                     + "    FROM  "
                     + "    ( "
                     + "        SELECT D.WAGE_ID,C.MAP_CODE2 CODE,MAP_CODE3, "
                     + "            (SELECT [DESC] FROM CODE WHERE CODE = C.MAP_CODE2 AND CATEGORY = @CODETYPE  AND ISACTIVE ='1')CODEDESC, "
                     + "            TIER,ISNULL(MIN_AMT,0) [MIN],ISNULL(MID_AMT,0) [MID],ISNULL(MAX_AMT,0) [MAX]  "
                     + "            FROM OCCU_MAP C  "
                     + "        LEFT JOIN [WAGE_MATRIX_H] H ON C.MAP_CODE2=H.OCCUPATION_CODE  "
                     + "             AND H.EMPLOYMENT_TYPE = @EMPLOYMENT_TYPE AND SCHEME=@SCHEME  AND WAGE_TYPE=@WAGE_TYPE "
                     + "        LEFT JOIN [WAGE_MATRIX_D] D ON D.WAGE_ID=H.WAGE_ID  "
                     + "            WHERE "
                     + "            C.MAP_TYPE = @MAP_TYPE "
                     + "            AND C.MAP_CODE1 = @MAP_CODE1 "
                     + "    )D  "
                     + "    UNPIVOT  "
                     + "    ( "
                     + "         VALUE FOR [COLUMN] IN(MIN,MID,MAX)  "
                     + "    )P "
                     + ") [BASE]  "
                     + "PIVOT  "
                     + "(   "
                     + "    MIN(VALUE)  "
                     + "    FOR [DESC] IN "
                     + "    (MIN_1,MID_1,MAX_1,MIN_2,MID_2,MAX_2,MIN_3,MID_3,MAX_3,MIN_4,MID_4,MAX_4)  "
                     + ") [PVT]  ORDER BY CODEDESC";


            // FillTable can leave a message in dbconn.ErrMsg; a non-empty trimmed message is
            // raised as an Exception carrying that text, and the catch passes it on together with
            // anything the call itself threw.
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref data, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;

            }
            finally
            {
                // Runs on success and on failure, so no parameter dictionary outlives the call.
                param = null;
            }

            return data;



        }

        /// <summary>
        /// Gives the same pivoted layout as the occupation-map reader above, but the rows come
        /// straight from active CODE entries in category obj.CodeType, so every active code appears
        /// whether or not a header exists for it. No JOBGRADE column is produced. Result columns
        /// take their spelling from the IN list, so the maximum columns here are named
        /// Max_1..Max_4.
        /// </summary>
        public DataTable GetWageDetailsByTypeAndEmploymentTypeAndSchemeJobGrade(WageHeader obj, DbConnect dbconn)
        {
            DataTable data = new DataTable();
            param = new Dictionary<string, object> { 
          { dbconn.ParamSyntax + "WAGE_TYPE",obj.WAGE_TYPE},
            {dbconn.ParamSyntax + "EMPLOYMENT_TYPE",obj.EMPLOYMENT_TYPE },
            {dbconn.ParamSyntax + "SCHEME",obj.SCHEME},
            {dbconn.ParamSyntax + "CODETYPE",obj.CodeType}
           
            
            };

            // A code is matched to a header through C.CODE = OCCUPATION_CODE plus the three filter
            // parameters. As in the reader above, keeping those filters in ON rather than WHERE is
            // what keeps codes without a header in the output.
            string sql = @" 
 SELECT * 
 FROM 
 (  
select WAGE_ID,[CODEDESC],CODE,[column]+'_'+ CAST(TIER AS VARCHAR) [desc],ISNULL(value,0)value 
from 
( 
select D.WAGE_ID,C.[DESC] [CODEDESC],C.CODE,TIER,ISNULL(MIN_AMT,0) [MIN],ISNULL(MID_AMT,0) [MID],ISNULL(MAX_AMT,0) [MAX] 
from CODE C 
LEFT JOIN [WAGE_MATRIX_H] H ON C.CODE=H.OCCUPATION_CODE 
 AND WAGE_TYPE=@WAGE_TYPE 
 AND H.EMPLOYMENT_TYPE = @EMPLOYMENT_TYPE 
 AND SCHEME = @SCHEME 
LEFT JOIN [WAGE_MATRIX_D] D ON D.WAGE_ID=H.WAGE_ID 
WHERE C.CATEGORY=@CODETYPE  AND C.ISACTIVE = 1
)d 
unpivot 
( 
value for [column] in(MIN,MID,MAX) 
)p 
 )[base] 
PIVOT 
(  
Min(value) 
FOR [desc] IN 
(MIN_1,MID_1,Max_1,MIN_2,MID_2,Max_2,MIN_3,MID_3,Max_3,MIN_4,MID_4,Max_4) 
) [pvt] order by CODEDESC";


            



            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref data, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;

            }
            finally
            {
                param = null;
            }

            return data;



        }

        /// <summary>
        /// Unlike the pivoting readers, this one returns flat rows: one per detail tier for each
        /// occupation mapped under obj.OccuMap.Code with the fixed map type 'ETT_OCU', including
        /// the WAGE amount, with NULL amounts reported as 0. A mapped occupation with no header
        /// still gives a single row, with NULL WAGE_ID and NULL TIER.
        /// </summary>
        public DataTable GetWageDetailsByTypeAndEmploymentTypeAndSchemeHourlyToMonthly(WageHeader obj, DbConnect dbconn)
        {
            DataTable data = new DataTable();
            param = new Dictionary<string, object> { 
           { dbconn.ParamSyntax + "WAGE_TYPE",obj.WAGE_TYPE},
            {dbconn.ParamSyntax + "EMPLOYMENT_TYPE",obj.EMPLOYMENT_TYPE },
            {dbconn.ParamSyntax + "SCHEME",obj.SCHEME},
            {dbconn.ParamSyntax + "CODETYPE",obj.CodeType},
            {dbconn.ParamSyntax + "MAPCODE",obj.OccuMap.Code }
            
            };

            // Rows are ordered by the CODEDESC subquery result, so occupations with no active
            // description in category @CODETYPE come first, because SQL Server sorts NULL lowest
            // in ascending order.
            string sql = @"SELECT D.WAGE_ID,C.MAP_CODE2 CODE,MAP_CODE3,C.MAP_TYPE, 
 (SELECT [DESC] FROM CODE WHERE CODE = C.MAP_CODE2 AND CATEGORY = @CODETYPE  AND ISACTIVE ='1')CODEDESC,  
 TIER,ISNULL(MIN_AMT,0) [MIN],ISNULL(MID_AMT,0) [MID],ISNULL(MAX_AMT,0) [MAX],ISNULL(WAGE,0)[WAGE] 
 FROM OCCU_MAP C  
        LEFT JOIN [WAGE_MATRIX_H] H ON C.MAP_CODE2=H.OCCUPATION_CODE 
        AND H.EMPLOYMENT_TYPE = @EMPLOYMENT_TYPE AND WAGE_TYPE= @WAGE_TYPE AND H.SCHEME = @SCHEME 
        LEFT JOIN [WAGE_MATRIX_D] D ON D.WAGE_ID=H.WAGE_ID 
 WHERE C.MAP_CODE1 = @MAPCODE AND C.MAP_TYPE ='ETT_OCU'  order by CODEDESC ";


            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref data, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;

            }
            finally
            {
                param = null;
            }

            return data;



        }

        /// <summary>
        /// Adds one header row and returns the identity value it generated. The appended SELECT
        /// CAST(scope_identity() AS int) runs in the same batch, so the scalar is the identity
        /// created by this INSERT, not one produced by a trigger or by another session.
        /// </summary>
        public int Insert(WageHeader obj, DbConnect dbconn)
        {
            int result = 0;
            string sql = @"INSERT INTO WAGE_MATRIX_H ([EMPLOYMENT_TYPE]
 ,[SCHEME] 
 ,[OCCUPATION_CODE] 
 ,[EDUCATION_CODE] 
 ,[JOB_GRADE] 
 ,[WAGE_TYPE]) 
 VALUES(@EMPLOYMENT_TYPE,@SCHEME,@OCCUPATION_CODE,@EDUCATION_CODE,@JOB_GRADE,@WAGE_TYPE)";
            sql += ";SELECT CAST(scope_identity() AS int)";
            // Rewrites every "@" in the text to the connection's parameter prefix so the markers
            // match the dictionary keys built below; any literal "@" later added to this SQL would
            // be rewritten as well.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{ 
                          
                           { dbconn.ParamSyntax+"EMPLOYMENT_TYPE",obj.EMPLOYMENT_TYPE},
                           { dbconn.ParamSyntax+"SCHEME",obj.SCHEME},
                           { dbconn.ParamSyntax+"OCCUPATION_CODE",obj.OCCUPATION_CODE},
                           { dbconn.ParamSyntax+"EDUCATION_CODE",obj.EDUCATION_CODE},
                           { dbconn.ParamSyntax+"JOB_GRADE",obj.JOB_GRADE},
                            { dbconn.ParamSyntax+"WAGE_TYPE",obj.WAGE_TYPE}
                           
                         

                          };


            try
            {
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref result, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;

            }
            finally
            {
                param = null;
            }

            return result;
        }

        /// <summary>
        /// Overwrites all six descriptive columns of the header whose WAGE_ID equals obj.WAGE_ID.
        /// Every column is written, so fields left unset on obj replace the stored values too. The
        /// method returns nothing, so a WAGE_ID that matches no row produces no error.
        /// </summary>
        public void Update(WageHeader obj, DbConnect dbconn)
        {
            string sql = @"
 UPDATE WAGE_MATRIX_H
 SET  [EMPLOYMENT_TYPE]=@EMPLOYMENT_TYPE,
      [SCHEME]=@SCHEME,
      [OCCUPATION_CODE]=@OCCUPATION_CODE,
      [EDUCATION_CODE]=@EDUCATION_CODE,
      [JOB_GRADE]=@JOB_GRADE,
      [WAGE_TYPE]=@WAGE_TYPE
 WHERE  [WAGE_ID] = @WAGE_ID ";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{ 
                          
                           
                           { dbconn.ParamSyntax+"EMPLOYMENT_TYPE",obj.EMPLOYMENT_TYPE},
                           { dbconn.ParamSyntax+"SCHEME",obj.SCHEME},
                           { dbconn.ParamSyntax+"OCCUPATION_CODE",obj.OCCUPATION_CODE},
                           { dbconn.ParamSyntax+"EDUCATION_CODE",obj.EDUCATION_CODE},
                           { dbconn.ParamSyntax+"JOB_GRADE",obj.JOB_GRADE},
                           { dbconn.ParamSyntax+"WAGE_TYPE",obj.WAGE_TYPE},
                           { dbconn.ParamSyntax+"WAGE_ID",obj.WAGE_ID}

                          };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;

            }
            finally
            {
                param = null;
            }

        }

        /// <summary>
        /// Deletes the single header with obj.WAGE_ID; the statement touches only WAGE_MATRIX_H and
        /// issues no delete against WAGE_MATRIX_D.
        /// </summary>
        public void DeleteByWageID(WageHeader obj, DbConnect dbconn)
        {
            string sql = @"DELETE
FROM WAGE_MATRIX_H
WHERE
[WAGE_ID] = @WAGE_ID";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
                          
                           { dbconn.ParamSyntax+"WAGE_ID",obj.WAGE_ID}

                          };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;

            }
            finally
            {
                param = null;
            }

        }

        /// <summary>
        /// Deletes every header matching the wage type, employment type and scheme across all
        /// occupations; the method below adds OCCUPATION_CODE to limit the delete to one
        /// occupation.
        /// </summary>
        public void DeleteByByTypeAndEmploymentTypeAndScheme(WageHeader obj, DbConnect dbconn)
        {
            string sql = @"DELETE
FROM WAGE_MATRIX_H
WHERE
[WAGE_TYPE] = @WAGE_TYPE AND EMPLOYMENT_TYPE=@EMPLOYMENT_TYPE AND SCHEME=@SCHEME";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
                          
                           { dbconn.ParamSyntax+"WAGE_TYPE",obj.WAGE_TYPE},
                           { dbconn.ParamSyntax+"EMPLOYMENT_TYPE",obj.EMPLOYMENT_TYPE},
                           { dbconn.ParamSyntax+"SCHEME",obj.SCHEME},

                          };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;

            }
            finally
            {
                param = null;
            }

        }

        /// <summary>
        /// Removes the headers of one occupation within the given wage type, employment type and
        /// scheme. Education code and job grade are not in the WHERE clause, so several rows can
        /// still go if those differ.
        /// </summary>
        public void DeleteByByTypeAndEmploymentTypeAndSchemeAndOccupation(WageHeader obj, DbConnect dbconn)
        {
            string sql = @"DELETE
FROM WAGE_MATRIX_H
WHERE
[WAGE_TYPE] = @WAGE_TYPE AND EMPLOYMENT_TYPE=@EMPLOYMENT_TYPE AND SCHEME=@SCHEME AND OCCUPATION_CODE=@OCCUPATION_CODE";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
                          
                           { dbconn.ParamSyntax+"WAGE_TYPE",obj.WAGE_TYPE},
                           { dbconn.ParamSyntax+"EMPLOYMENT_TYPE",obj.EMPLOYMENT_TYPE},
                           { dbconn.ParamSyntax+"SCHEME",obj.SCHEME},
                           { dbconn.ParamSyntax+"OCCUPATION_CODE",obj.OCCUPATION_CODE},

                          };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;

            }
            finally
            {
                param = null;
            }

        }

        /// <summary>
        /// Returns every detail tier joined to its header with no filter, so each amount row
        /// carries its occupation, education, grade, tier, scheme, employment type and wage type.
        /// </summary>
        public DataTable GetWageDataForIncrement(DbConnect dbconn)
        {
            DataTable data = new DataTable();

            // The comma join with D.WAGE_ID = H.WAGE_ID in WHERE is an inner join, so headers
            // without detail rows are left out.
            string sql = " SELECT D.WAGE_ID,MIN_AMT,MID_AMT,MAX_AMT,H.OCCUPATION_CODE,H.EDUCATION_CODE,H.JOB_GRADE,D.TIER,H.SCHEME,H.EMPLOYMENT_TYPE,H.WAGE_TYPE "
                 + " FROM WAGE_MATRIX_D D,WAGE_MATRIX_H H "
                 + " WHERE D.WAGE_ID = H.WAGE_ID ";

            //binding data
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref data);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return data;
        }

        /// <summary>
        /// GET salary range of selected department for at present
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable GetSalaryRangeByDepartmentTier(WageHeader obj, DbConnect dbconn)
        {
            // A detail row must pass two checks: its header must match wage type, occupation,
            // scheme, employment type and, when given, education code, and its TIER must be one of
            // the MAPCODE values of the CODE row for obj.DEPARTMENT in category 'DEP'.
            DataTable data = new DataTable();


            // The education clause is added only when obj.EDUCATION_CODE differs from
            // string.Empty, and a null value also counts as different. The parameter is supplied
            // either way. The tier IN subquery returns no rows when the department has no 'DEP'
            // entry, so the result is empty.
            string sql = @"SELECT * FROM WAGE_MATRIX_D 
 WHERE WAGE_ID IN( 
  SELECT WAGE_ID FROM WAGE_MATRIX_H 
 WHERE WAGE_TYPE = @WAGE_TYPE 
 AND OCCUPATION_CODE = @OCCUPATION_CODE 
 AND SCHEME =@SCHEME 
 AND EMPLOYMENT_TYPE = @EMPLOYMENT_TYPE " + (obj.EDUCATION_CODE != string.Empty ? " AND EDUCATION_CODE=@EDUCATION_CODE" : "") + @"
 ) 
 AND TIER IN  
 (SELECT MAPCODE FROM CODE WHERE CODE = @DEPARTMENT_CODE AND CATEGORY ='DEP') ";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{ 
           { dbconn.ParamSyntax + "WAGE_TYPE",obj.WAGE_TYPE},
            {dbconn.ParamSyntax + "EMPLOYMENT_TYPE",obj.EMPLOYMENT_TYPE},
            {dbconn.ParamSyntax + "OCCUPATION_CODE",obj.OCCUPATION_CODE },
            {dbconn.ParamSyntax + "DEPARTMENT_CODE",obj.DEPARTMENT },
            {dbconn.ParamSyntax + "EDUCATION_CODE",obj.EDUCATION_CODE},
            { dbconn.ParamSyntax + "SCHEME",obj.SCHEME}
           
            
            };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref data, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;

            }
            finally
            {
                param = null;
            }

            return data;

        }

        /// <summary>
        /// Get wage data by tier at present
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable GetWageDataByAppraisalTier(WageHeader obj, DbConnect dbconn)
        {
            // Returns detail rows for the single tier obj.TIER under headers matching scheme,
            // employment type, occupation and wage type. Headers that differ only in education
            // code or job grade all match, so more than one row can come back.
            DataTable data = new DataTable();

            string sql = @" SELECT * FROM WAGE_MATRIX_D WHERE WAGE_ID IN ( 
 SELECT WAGE_ID from WAGE_MATRIX_H WHERE  
 SCHEME = @SCHEME 
 AND EMPLOYMENT_TYPE = @EMPLOYMENT_TYPE 
 AND OCCUPATION_CODE =@OCCUPATION_CODE 
 AND WAGE_TYPE = @WAGE_TYPE 
 ) 
 AND TIER = @TIER ";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{ 
                           { dbconn.ParamSyntax + "EMPLOYMENT_TYPE",obj.EMPLOYMENT_TYPE},
                           {dbconn.ParamSyntax + "SCHEME",obj.SCHEME},
                           { dbconn.ParamSyntax + "OCCUPATION_CODE",obj.OCCUPATION_CODE},
                           { dbconn.ParamSyntax + "WAGE_TYPE",obj.WAGE_TYPE},
                           {dbconn.ParamSyntax + "TIER",obj.TIER},
            
            };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, data, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;

            }
            finally
            {
                param = null;
            }

            return data;

        }

        /// <summary>
        /// GET WAGE DETAILS BY OCCUPATION AND EMPLOYMENT AND SCHEME
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable GetWageDataByOcuupationAndEmploymentAndScheme(WageHeader obj, DbConnect dbconn)
        {
            DataTable data = new DataTable();

            // Inner join of detail to header filtered by scheme, employment type and occupation,
            // returning the tiers of every wage type ordered by WAGE_TYPE.
            string sql = " SELECT D.*,H.WAGE_TYPE FROM WAGE_MATRIX_D D, WAGE_MATRIX_H H WHERE " +
                            " D.WAGE_ID = H.WAGE_ID " +
                            " AND SCHEME = @SCHEME ";

            // The education code must also match only for employment types SAEE and SATM; for
            // other types EDUCATION_CODE is in the dictionary but the SQL has no marker for it.
            // Each appended piece starts with a line break so it never runs into the previous
            // clause.
            if (obj.EMPLOYMENT_TYPE == "SAEE" || obj.EMPLOYMENT_TYPE == "SATM")
                sql += "\r\n AND EDUCATION_CODE =@EDUCATION_CODE";

            sql += "\r\n AND EMPLOYMENT_TYPE = @EMPLOYMENT_TYPE \r\n AND OCCUPATION_CODE =@OCCUPATION_CODE";
            sql += "\r\n ORDER BY WAGE_TYPE ";
                          
            sql = sql.Replace("@", dbconn.ParamSyntax);
            
            param = new Dictionary<string, object>
            {

             {dbconn.ParamSyntax + "EMPLOYMENT_TYPE",obj.EMPLOYMENT_TYPE},
             { dbconn.ParamSyntax + "SCHEME",obj.SCHEME},
             { dbconn.ParamSyntax + "OCCUPATION_CODE",obj.OCCUPATION_CODE},
             {dbconn.ParamSyntax + "EDUCATION_CODE",obj.EDUCATION_CODE}

            };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, data, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;

            }
            finally
            {
                param = null;
            }

            return data;

        }

        /// <summary>
        /// Same query as the reader above with an extra JOB_GRADE match, so only that grade's
        /// headers are returned; education still narrows the match only for SAEE and SATM.
        /// </summary>
        public DataTable GetWageDataByOcuupationAndEmploymentAndSchemeAndJobGrade(WageHeader obj, DbConnect dbconn)
        {
            DataTable data = new DataTable();

            string sql = " SELECT D.*,H.WAGE_TYPE FROM WAGE_MATRIX_D D, WAGE_MATRIX_H H WHERE " +
                            " D.WAGE_ID = H.WAGE_ID " +
                            " AND SCHEME = @SCHEME ";

            if (obj.EMPLOYMENT_TYPE == "SAEE" || obj.EMPLOYMENT_TYPE == "SATM")
            sql += "\r\n AND EDUCATION_CODE =@EDUCATION_CODE";

            sql += "\r\n AND EMPLOYMENT_TYPE = @EMPLOYMENT_TYPE  \r\n AND OCCUPATION_CODE =@OCCUPATION_CODE \r\n AND JOB_GRADE = @JOB_GRADE";
            sql += "\r\n ORDER BY WAGE_TYPE ";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {

             {dbconn.ParamSyntax + "EMPLOYMENT_TYPE",obj.EMPLOYMENT_TYPE},
             { dbconn.ParamSyntax + "SCHEME",obj.SCHEME},
             { dbconn.ParamSyntax + "JOB_GRADE",obj.JOB_GRADE},
             {dbconn.ParamSyntax + "EDUCATION_CODE",obj.EDUCATION_CODE},
             { dbconn.ParamSyntax + "OCCUPATION_CODE",obj.OCCUPATION_CODE},

            };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, data, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;

            }
            finally
            {
                param = null;
            }

            return data;

        }

        /// <summary>
        /// Builds the pivoted MIN_1..MAX_4 layout from active CODE entries in category
        /// obj.CodeType. When EMPLOYMENT_TYPE is 'SAGA' each code is matched to the header's
        /// JOB_GRADE, and for any other type to its EDUCATION_CODE. The match always stays within
        /// one occupation, scheme, employment type and wage type.
        /// </summary>
        public DataTable GetSalariedWages(WageHeader obj, DbConnect dbconn)
        {
            DataTable data = new DataTable();

            #region sqlscript
            // JOBGRADE comes from the header, so it is NULL for codes with no matching header,
            // while CODE and CODEDESC still come from the CODE row.
            string sql = @"SELECT * 
 FROM   
  (    
     SELECT WAGE_ID,CODE,CODEDESC,JOB_GRADE JOBGRADE, 
     [COLUMN]+'_'+ CAST(TIER AS VARCHAR) [DESC],ISNULL(VALUE,0)VALUE   
     FROM   
     (   
	      SELECT D.WAGE_ID,CODE,[DESC] CODEDESC,TIER, h.JOB_GRADE,
		  ISNULL(MIN_AMT,0) [MIN],ISNULL(MID_AMT,0) [MID],ISNULL(MAX_AMT,0) [MAX] 
		  FROM CODE C  
		 LEFT JOIN [WAGE_MATRIX_H] H ON " + (obj.EMPLOYMENT_TYPE == "SAGA" ? @"C.CODE=H.JOB_GRADE" : @" C.CODE=H.EDUCATION_CODE ") +
               @"
              AND H.EMPLOYMENT_TYPE = @EMPLOYMENT_TYPE AND SCHEME=@SCHEME  AND WAGE_TYPE=@WAGE_TYPE AND H.OCCUPATION_CODE = @OCCUPATION_CODE  
         LEFT JOIN [WAGE_MATRIX_D] D ON D.WAGE_ID=H.WAGE_ID   
		 WHERE C.CATEGORY = @CATEGORY  AND C.ISACTIVE ='1'
     )D   
     UNPIVOT   
     (  
          VALUE FOR [COLUMN] IN(MIN,MID,MAX)   
     )P   
 ) [BASE]   
 PIVOT   
 (    
     MIN(VALUE)   
     FOR [DESC] IN  
     (MIN_1,MID_1,MAX_1,MIN_2,MID_2,MAX_2,MIN_3,MID_3,MAX_3,MIN_4,MID_4,MAX_4)   
 ) [PVT]  ORDER BY CODEDESC ";
            #endregion

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{ 
           { dbconn.ParamSyntax + "EMPLOYMENT_TYPE",obj.EMPLOYMENT_TYPE},
           {dbconn.ParamSyntax + "CATEGORY",obj.CodeType},
           {dbconn.ParamSyntax + "SCHEME",obj.SCHEME},
           {dbconn.ParamSyntax + "WAGE_TYPE",obj.WAGE_TYPE},
           {dbconn.ParamSyntax + "OCCUPATION_CODE",obj.OCCUPATION_CODE}      
            };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, data, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;

            }
            finally
            {
                param = null;
            }

            return data;
        }


        /// <summary>
        /// Overload of the unfiltered reader above that keeps only headers with the given
        /// employment type, occupation and scheme; all wage types and tiers of those headers are
        /// returned.
        /// </summary>
        public DataTable GetWageDataForIncrement(WageHeader obj, DbConnect dbconn)
        {
            DataTable data = new DataTable();

            string sql = " SELECT D.WAGE_ID,MIN_AMT,MID_AMT,MAX_AMT,H.OCCUPATION_CODE,H.EDUCATION_CODE,H.JOB_GRADE,D.TIER,H.SCHEME,H.EMPLOYMENT_TYPE,H.WAGE_TYPE " +
                            " FROM WAGE_MATRIX_D D,WAGE_MATRIX_H H " +
                            " WHERE D.WAGE_ID = H.WAGE_ID " +
                            " AND EMPLOYMENT_TYPE = @EMPLOYMENT_TYPE " +
                            " AND OCCUPATION_CODE = @OCCUPATION_CODE " +
                            " AND SCHEME = @SCHEME ";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{ 
           { dbconn.ParamSyntax + "EMPLOYMENT_TYPE",obj.EMPLOYMENT_TYPE},
            {dbconn.ParamSyntax + "WAGE_TYPE",obj.WAGE_TYPE},
            {dbconn.ParamSyntax + "OCCUPATION_CODE",obj.OCCUPATION_CODE },
            { dbconn.ParamSyntax + "SCHEME",obj.SCHEME}, 
            {dbconn.ParamSyntax + "TIER",obj.TIER}
           
            
            };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, data, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;

            }
            finally
            {
                param = null;
            }

            return data;

        }

        /// <summary>
        /// Pivoted tier layout for occupations mapped under obj.OccuMap.Code, for the given
        /// employment type, wage type and scheme. The map type is fixed to 'ETT_OCU' and the
        /// descriptions come from CODE category 'OCU', so obj.CodeType and obj.OccuMap.mapType play
        /// no part here.
        /// </summary>
        public DataTable GetWageQuartile(WageHeader obj, DbConnect dbconn)
        {
            DataTable data = new DataTable();

            #region sqlscript
            param = new Dictionary<string, object>{ 
              { dbconn.ParamSyntax + "EMPLOYMENT_TYPE",obj.EMPLOYMENT_TYPE},
            {dbconn.ParamSyntax + "WAGE_TYPE",obj.WAGE_TYPE},
            {dbconn.ParamSyntax + "MAP_CODE1",obj.OccuMap.Code },
            { dbconn.ParamSyntax + "SCHEME",obj.SCHEME}
            };

            // Same UNPIVOT/PIVOT shape as the first reader. The description is a scalar subquery,
            // so a code with two active 'OCU' rows makes the whole query fail.
            string sql = @" SELECT * 
 FROM  
  (   
     SELECT WAGE_ID,CODE,CODEDESC,MAP_CODE3 JOBGRADE,  
     [COLUMN]+'_'+ CAST(TIER AS VARCHAR) [DESC],ISNULL(VALUE,0)VALUE    
     FROM    
     (    
         SELECT D.WAGE_ID,C.MAP_CODE2 CODE,MAP_CODE3,C.MAP_TYPE,   
             (SELECT [DESC] FROM CODE WHERE CODE = C.MAP_CODE2 AND CATEGORY = 'OCU'  AND ISACTIVE ='1')CODEDESC,   
             TIER,ISNULL(MIN_AMT,0) [MIN],ISNULL(MID_AMT,0) [MID],ISNULL(MAX_AMT,0) [MAX]    
             FROM OCCU_MAP C   
         LEFT JOIN [WAGE_MATRIX_H] H ON C.MAP_CODE2=H.OCCUPATION_CODE    
              AND H.EMPLOYMENT_TYPE = @EMPLOYMENT_TYPE AND WAGE_TYPE= @WAGE_TYPE AND H.SCHEME = @SCHEME 
         LEFT JOIN [WAGE_MATRIX_D] D ON D.WAGE_ID=H.WAGE_ID    
          WHERE C.MAP_CODE1 = @MAP_CODE1 AND C.MAP_TYPE ='ETT_OCU'  
     )D    
     UNPIVOT    
     (  
          VALUE FOR [COLUMN] IN(MIN,MID,MAX)    
     )P    
 ) [BASE]    
 PIVOT    
 (     
     MIN(VALUE)    
     FOR [DESC] IN   
     (MIN_1,MID_1,MAX_1,MIN_2,MID_2,MAX_2,MIN_3,MID_3,MAX_3,MIN_4,MID_4,MAX_4)    
 ) [PVT]  ORDER BY CODEDESC  ";
            #endregion

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref data, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return data;

        }

        /// <summary>
        /// Applies the same pivot to OCCU_MAP rows of map type 'RATING', matching each header
        /// through the rating code stored in OCCUPATION_CODE.
        /// </summary>
        public DataTable PdsRating(WageHeader obj, DbConnect dbconn)
        {
            DataTable data = new DataTable();

            #region sqlscript
            param = new Dictionary<string, object>{ 
              { dbconn.ParamSyntax + "EMPLOYMENT_TYPE",obj.EMPLOYMENT_TYPE},
            {dbconn.ParamSyntax + "WAGE_TYPE",obj.WAGE_TYPE},
            {dbconn.ParamSyntax + "MAP_CODE1",obj.OccuMap.Code },
            { dbconn.ParamSyntax + "SCHEME",obj.SCHEME}
            };

            // CODEDESC is taken from a CASE over four fixed codes; any other mapped code gets NULL
            // and therefore sorts first under ORDER BY CODEDESC.
            string sql = @" SELECT * 
 FROM  
  (   
     SELECT WAGE_ID,CODE,CODEDESC,MAP_CODE3 JOBGRADE,  
     [COLUMN]+'_'+ CAST(TIER AS VARCHAR) [DESC],ISNULL(VALUE,0)VALUE    
     FROM    
     (    
         SELECT D.WAGE_ID,C.MAP_CODE2 CODE,MAP_CODE3,C.MAP_TYPE,   
         CASE C.MAP_CODE2 
             WHEN 'UA' THEN 'Unacceptable' 
             WHEN 'EP' THEN 'Exceptional Performance' 
             WHEN 'SP' THEN 'Significant Performance' 
             WHEN 'SR' THEN 'Some Improvement Required Performance' 
         END AS CODEDESC, 
             TIER,ISNULL(MIN_AMT,0) [MIN],ISNULL(MID_AMT,0) [MID],ISNULL(MAX_AMT,0) [MAX]    
             FROM OCCU_MAP C   
         LEFT JOIN [WAGE_MATRIX_H] H ON C.MAP_CODE2=H.OCCUPATION_CODE    
              AND H.EMPLOYMENT_TYPE = @EMPLOYMENT_TYPE AND WAGE_TYPE= @WAGE_TYPE AND H.SCHEME = @SCHEME 
         LEFT JOIN [WAGE_MATRIX_D] D ON D.WAGE_ID=H.WAGE_ID    
          WHERE C.MAP_CODE1 = @MAP_CODE1 AND C.MAP_TYPE ='RATING'  
     )D    
     UNPIVOT    
     (  
          VALUE FOR [COLUMN] IN(MIN,MID,MAX)    
     )P    
 ) [BASE]    
 PIVOT    
 (     
     MIN(VALUE)    
     FOR [DESC] IN   
     (MIN_1,MID_1,MAX_1,MIN_2,MID_2,MAX_2,MIN_3,MID_3,MAX_3,MIN_4,MID_4,MAX_4)    
 ) [PVT]  ORDER BY CODEDESC  ";
            #endregion
            
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref data, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return data;
        }


        /// <summary>
        /// GET MAX AND MIN INCREMENT AMOUNT
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable GetMaxAndMinByOcuupationAndEmploymentAndSchemeAndDepartment(WageHeader obj, DbConnect dbconn)
        {
            // Returns only MIN_AMT and MAX_AMT, for wage type 1, in the one tier chosen from the
            // department's CODE row in category 'DEP'.
            DataTable data = new DataTable();

            string sql = " SELECT MIN_AMT, MAX_AMT FROM WAGE_MATRIX_D D, WAGE_MATRIX_H H WHERE " +
                            " D.WAGE_ID = H.WAGE_ID " +
                            " AND SCHEME = @SCHEME ";

            // As in the other readers, the education code narrows the match only for SAEE and
            // SATM, while employment type and occupation are always required.
            if (obj.EMPLOYMENT_TYPE == "SAEE" || obj.EMPLOYMENT_TYPE == "SATM")
                sql += "\r\n AND EDUCATION_CODE =@EDUCATION_CODE";

            sql += "\r\n AND EMPLOYMENT_TYPE = @EMPLOYMENT_TYPE \r\n AND OCCUPATION_CODE =@OCCUPATION_CODE";

            // For MRPE and MRPO the tier is read from MAPFIELD, and for all other types from
            // MAPCODE. TIER = (subquery) allows at most one CODE row per department code: with
            // none, no rows return, and with more than one, SQL Server raises an error.
            if (obj.EMPLOYMENT_TYPE == "MRPE" || obj.EMPLOYMENT_TYPE == "MRPO")
            {
                sql += "\r\n AND TIER = (SELECT MAPFIELD FROM CODE WHERE CATEGORY ='DEP' AND CODE = @DEPARTMENT)";
            }
            else
            {
                sql += "\r\n AND TIER = (SELECT MAPCODE FROM CODE WHERE CATEGORY ='DEP' AND CODE = @DEPARTMENT)";
            }
            sql += "\r\n AND WAGE_TYPE = 1 ORDER BY WAGE_TYPE ";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
             {dbconn.ParamSyntax + "EMPLOYMENT_TYPE",obj.EMPLOYMENT_TYPE},
             { dbconn.ParamSyntax + "SCHEME",obj.SCHEME},
             { dbconn.ParamSyntax + "OCCUPATION_CODE",obj.OCCUPATION_CODE},
             {dbconn.ParamSyntax + "EDUCATION_CODE",obj.EDUCATION_CODE},
             {dbconn.ParamSyntax + "DEPARTMENT",obj.DEPARTMENT}

            };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, data, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;

            }
            finally
            {
                param = null;
            }

            return data;

        }


        /// <summary>
        /// INSERT WORKING TENURE ADJUSTMENT
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public int InsertWTA(TenureAdjustment obj, DbConnect dbconn)
        {
            // Adds one tenure adjustment row holding a scheme and its three tier values, and
            // returns the new identity value through the same scope_identity batch that Insert
            // uses.
            int result = 0;
            string sql = @"INSERT INTO WAGE_TENURE_ADJ ([SCHEME]
 ,[TIER1] 
 ,[TIER2] 
 ,[TIER3] )
 VALUES(@SCHEME,@TIER1,@TIER2,@TIER3)";
            sql += ";SELECT CAST(scope_identity() AS int)";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{ 
                          
                           { dbconn.ParamSyntax+"SCHEME",obj.SCHEME},
                           { dbconn.ParamSyntax+"TIER1",obj.TIER1},
                           { dbconn.ParamSyntax+"TIER2",obj.TIER2},
                           { dbconn.ParamSyntax+"TIER3",obj.TIER3}
                         

                          };


            try
            {
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref result, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;

            }
            finally
            {
                param = null;
            }

            return result;
        }


        /// <summary>
        /// UPDATE WORKING TENURE ADJUSTMENT
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dbconn"></param>
        public void UpdateWTA(TenureAdjustment obj, DbConnect dbconn)
        {
            // Overwrites the scheme and all three tier values of the row whose ID equals obj.ID.
            string sql = @"
 UPDATE WAGE_TENURE_ADJ 
 SET  [SCHEME]=@SCHEME,
      [TIER1]=@TIER1,
      [TIER2]=@TIER2,
      [TIER3]=@TIER3
 WHERE  [ID] = @ID ";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{ 
                          
                           
                           { dbconn.ParamSyntax+"SCHEME",obj.SCHEME},
                           { dbconn.ParamSyntax+"TIER1",obj.TIER1},
                           { dbconn.ParamSyntax+"TIER2",obj.TIER2},
                           { dbconn.ParamSyntax+"TIER3",obj.TIER3},
                           { dbconn.ParamSyntax+"ID",obj.ID}

                          };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;

            }
            finally
            {
                param = null;
            }

        }

        /// <summary>
        /// LOAD WORKING TENURE ADJUSTMENT
        /// </summary>
        /// <param name="Scheme"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable LoadWTAByScheme(string Scheme, DbConnect dbconn)
        {
            // Returns every WAGE_TENURE_ADJ row whose SCHEME equals Scheme, with all columns.
            DataTable data = new DataTable();

            string sql = " SELECT * FROM WAGE_TENURE_ADJ WHERE SCHEME=@SCHEME";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {

             {
              dbconn.ParamSyntax + "SCHEME", Scheme
             }

            };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, data, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;

            }
            finally
            {
                param = null;
            }

            return data;

        }

        /// <summary>
        /// Returns header ids with their tier amounts for the fixed employment type 'SPAI' within
        /// one scheme, one row per detail tier; TIER itself is not selected.
        /// </summary>
        public DataTable GetSpecialAi(string Scheme, DbConnect dbconn)
        {
            DataTable data = new DataTable();

            string sql = @"SELECT H.WAGE_ID,MIN_AMT,MID_AMT,MAX_AMT FROM WAGE_MATRIX_D D, WAGE_MATRIX_H H 
 WHERE D.WAGE_ID = H.WAGE_ID 
 AND H.EMPLOYMENT_TYPE = 'SPAI' 
 AND H.SCHEME = @SCHEME";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
             { dbconn.ParamSyntax + "SCHEME", Scheme }
            };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, data, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;

            }
            finally
            {
                param = null;
            }

            return data;

        }

        /// <summary>
        /// UPDATED AT 29 MAY 2019 TO GET FIXED RATE
        /// </summary>
        /// <param name="EmpNo"></param>
        /// <param name="Period"></param>
        /// <param name="Cycle"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable GetFixRate(string EmpNo, string Period, string Cycle, DbConnect dbconn)
        {

            // Works in two steps. It first takes the employee's employment type, scheme,
            // occupation, department and education from the EMP_PROS record nearest the pay cycle
            // date, then reads MIN, MID and MAX for wage type 14 of the matching header and
            // department tier. The locals start empty, so an employee with no EMP_PROS row sends
            // the second query empty-string parameters.
            string EMPLOYMENT_TYPE = string.Empty, SCHEME = string.Empty, OCCUPATION = string.Empty, EDUCATION = string.Empty, DEPARTMENT = string.Empty, CYCLE = string.Empty;
            DataTable dtable = new DataTable();

            // Period must be six digits in yyyyMM form; anything else makes ParseExact throw
            // FormatException here, before either query runs.
            DateTime dt2 = DateTime.ParseExact(Period + "01", "yyyyMMdd", CultureInfo.InvariantCulture);

            //GET RATE BASED ON PAYROLL AND POST CONFIRMATION THIS SCRIPT USE EFFECTIVE DATE.....OTHER THAN THAT USE PERIOD
            //CHECK DATE IF PAYROLL OR POST CONFIRMATION 
            //CALC DIFF FOR PERIOD & EFFECTIVE DATE
            if (Cycle == "E")
                CYCLE = Convert.ToDateTime(DateTime.ParseExact(Period + DateTime.DaysInMonth(int.Parse(Period.Substring(0, 4)), int.Parse(Period.Substring(4, 2))).ToString(), "yyyyMMdd", CultureInfo.InvariantCulture)).ToShortDateString();//Monthly
            else
                CYCLE = DateTime.ParseExact(Period + "15", "yyyyMMdd", CultureInfo.InvariantCulture).ToShortDateString();//Semimonthly

            // CYCLE is the month's last day when Cycle is "E" (a 30-day month gives day 30) and
            // the 15th for any other Cycle. It is stored as a current-culture short date, then
            // parsed back by Convert.ToDateTime and written as yyyy-MM-dd into the SQL. DDIF is
            // the absolute day gap to PAY_EFFECTIVE_DATE, so TOP 1 picks the record nearest that
            // date on either side, and on a tie the highest CAREERID wins.
            string sql = " SELECT TOP 1 ABS(DATEDIFF(DAY, '" + Convert.ToDateTime(CYCLE).ToString("yyyy-MM-dd") + "',PAY_EFFECTIVE_DATE)) AS DDIF, EMPLOYMENT_TYPE,SCHEME,OCCUPATION,DEPARTMENT," +
                         " (SELECT EDUCATION_CODE FROM EMPLOYEE WHERE EMP_NO = @EMP_NO)AS EDUCATION " +
                         " FROM EMP_PROS WHERE EMP_NO = @EMP_NO ORDER BY DDIF, CAREERID DESC";

            // One EMP_NO entry serves both markers: the education subquery on EMPLOYEE and the
            // EMP_PROS filter.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {               
              { dbconn.ParamSyntax + "EMP_NO", EmpNo}
            };

            // This first query runs outside the try block, so a non-empty ErrMsg is thrown
            // straight to the caller and the later finally that clears param is not reached.
            dbconn.FillTable(sql, dbconn.dbTrans, dtable, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                // Only the first row is read, and with no rows all five profile values stay empty.
                if (dtable != null && dtable.Rows.Count > 0)
                {
                    EMPLOYMENT_TYPE = dtable.Rows[0]["EMPLOYMENT_TYPE"].ToString().Trim();
                    SCHEME = dtable.Rows[0]["SCHEME"].ToString().Trim();
                    OCCUPATION = dtable.Rows[0]["OCCUPATION"].ToString().Trim();
                    EDUCATION = dtable.Rows[0]["EDUCATION"].ToString().Trim();
                    DEPARTMENT = dtable.Rows[0]["DEPARTMENT"].ToString().Trim();
                }
 
            // A new table keeps the profile columns of the first query out of the rate result.
            dtable = new DataTable();
            sql = " SELECT MIN_AMT,MID_AMT, MAX_AMT FROM WAGE_MATRIX_D D, WAGE_MATRIX_H H WHERE " +
                  " D.WAGE_ID = H.WAGE_ID " +
                            " AND SCHEME = @SCHEME ";

            // The filters mirror GetMaxAndMinByOcuupationAndEmploymentAndSchemeAndDepartment,
            // using the looked-up profile instead of a WageHeader and wage type 14 instead of 1;
            // the department's tier rule for MRPE and MRPO is the same.
            if (EMPLOYMENT_TYPE == "SAEE" || EMPLOYMENT_TYPE == "SATM")
                sql += "\r\n AND EDUCATION_CODE =@EDUCATION_CODE";

            sql += "\r\n AND EMPLOYMENT_TYPE = @EMPLOYMENT_TYPE \r\n AND OCCUPATION_CODE =@OCCUPATION_CODE";

            if (EMPLOYMENT_TYPE == "MRPE" || EMPLOYMENT_TYPE == "MRPO")
            {
                sql += "\r\n AND TIER = (SELECT MAPFIELD FROM CODE WHERE CATEGORY ='DEP' AND CODE = @DEPARTMENT)";
            }
            else
            {
                sql += "\r\n AND TIER = (SELECT MAPCODE FROM CODE WHERE CATEGORY ='DEP' AND CODE = @DEPARTMENT)";
            }
            sql += "\r\n AND WAGE_TYPE = 14 ORDER BY WAGE_TYPE ";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
             { dbconn.ParamSyntax + "EMPLOYMENT_TYPE", EMPLOYMENT_TYPE},
             { dbconn.ParamSyntax + "SCHEME", SCHEME},
             { dbconn.ParamSyntax + "OCCUPATION_CODE", OCCUPATION},
             { dbconn.ParamSyntax + "EDUCATION_CODE", EDUCATION},
             { dbconn.ParamSyntax + "DEPARTMENT", DEPARTMENT}
            };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dtable, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;

            }
            finally
            {
                param = null;
            }

            // Holds MIN_AMT, MID_AMT and MAX_AMT for the matched header and tier. For employment
            // types other than SAEE and SATM education is not filtered, so several headers, and so
            // several rows, can match.
            return dtable;

        }
        #endregion

    }
}
