/*
 * Builds fixed lookup tables for a labour survey mapping screen, each a DataSet holding one
 * two-column table filled from string literals in memory. LoadMappingCategory returns the menu of
 * category codes with their descriptions. LoadMappingbyCategory takes one of those codes and
 * routes it to a private builder that returns that category's options. Every builder's table has
 * textvalue and valuevalue columns and starts with a row that is empty in both, followed by fixed
 * label and value pairs. No state is kept between calls, and each call returns a newly built
 * DataSet.
 */
using System;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Both constructors only pass through to BaseBAL, and the lookup lists below are built from
    /// literals rather than read through a DbUtil.DbConnect.
    /// </summary>
    public class LabourSurveyBAL : BaseBAL, EpayrollServiceLibrary.ILabourSurveyBAL
    {
        public LabourSurveyBAL() : base() { }
        public LabourSurveyBAL(DbUtil.DbConnect dbconnect) : base(dbconnect) { }

        /// <summary>
        /// Returns the option table for a single category code. The code is compared with ==, so
        /// the match is exact and case-sensitive: "ocu" or " OCU" reaches the exception. A null
        /// category throws NullReferenceException when Code is read, after the token has already
        /// been built from accesstoken.
        /// </summary>
        public DataSet LoadMappingbyCategory(Lorrerex.eSolution.ePayroll.BO.Category category, eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            DataSet ds;
            DbUtil.DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            try
            {
                if (category.Code == "OCU")
                {
                    ds = LoadOccupation();
                }
                else if (category.Code == "TER")
                {
                    ds = LoadTermination();
                }
                else if (category.Code == "TEN")
                {
                    // TEN passes category.CodeComplete1 as the second argument, and
                    // LoadTenureofService picks its labels from that argument alone. If
                    // CodeComplete1 is "X", the result is Full-time Employee and Part-time
                    // Employee; if it were "TYPE", this list would show Permanent and Term
                    // Contract instead.
                    ds = LoadTenureofService(category.Code, category.CodeComplete1);
                }
                else if (category.Code == "TYPE")
                {
                    // TYPE passes its own code as the second argument, so code2 == "TYPE" holds
                    // and the labels are Permanent and Term Contract. These sit over the same
                    // COL_VAL1 and COL_VAL2 values that TEN uses.
                    ds = LoadTenureofService(category.Code, category.Code);
                }
                else if (category.Code == "GR#")
                {
                    ds = LoadWeeklyPattern();
                }
                else if (category.Code == "OCU_A")
                {
                    // OCU_A is accepted here whatever format the menu was built with, although
                    // LoadMappingCategory lists it only when format is "2".
                    ds = LoadOccupation_ANNEX_A();
                }
                else if (category.Code == "EDU_A")
                {
                    // EDU_A returns a table that holds only the empty leading row, so a caller
                    // sees one option with both columns empty.
                    ds = LoadEducation();
                }
                else if (category.Code == "EDU")
                {
                    ds = LoadHighestEducation();
                }
                else if (category.Code == "CAT")
                {
                    // CAT is routed here, but the menu built by LoadMappingCategory has no CAT
                    // row, so a caller has to supply this code itself.
                    ds = LoadCategory();
                }
                else
                {
                    // Any other value ends here, including an empty or null Code, because null ==
                    // "OCU" and every other comparison above is false. The catch below passes the
                    // exception on to the caller.
                    throw (new Exception("Invalid Category Code"));
                }

            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {

            }
            // ds is assigned on every path that reaches this return, because the only branch
            // without an assignment throws.
            return ds;
        }

        /// <summary>
        /// Builds the category menu as one table whose Code column holds exactly the strings
        /// LoadMappingbyCategory compares against, so a chosen row's Code can be passed back as
        /// category.Code. With format "2" the rows are OCU, OCU_A, TER, TEN, TYPE, GR#, EDU_A and
        /// EDU, which makes 8. Any other format, null included, gives OCU, TER, TEN, TYPE and GR#,
        /// which makes 5. Unlike the option builders, this menu has no empty leading row.
        /// </summary>
        public DataSet LoadMappingCategory(string format, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            DbUtil.DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet returnValue = new DataSet();
            try
            {
                // Tables.Add() with no argument gives the table a default name, so here and in
                // every builder it is reached by index 0.
                returnValue.Tables.Add();
                returnValue.Tables[0].Columns.Add("Desc");
                returnValue.Tables[0].Columns.Add("Code");
                // Cells are set by position, so the order of the two Columns.Add calls decides
                // that index 0 is Desc and index 1 is Code.
                DataRow row0 = returnValue.Tables[0].NewRow();
                row0[0] = "OCCUPATION";
                row0[1] = "OCU";
                returnValue.Tables[0].Rows.Add(row0);
                // Only the exact string "2" inserts OCU_A directly after OCU. " 2", "02" or null
                // all produce the short menu.
                if (format == "2")
                {
                    row0 = returnValue.Tables[0].NewRow();
                    row0[0] = "OCCUPATION (ANNEX A)";
                    row0[1] = "OCU_A";
                    returnValue.Tables[0].Rows.Add(row0);
                }
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "RESIGNATION CODE";
                row0[1] = "TER";
                returnValue.Tables[0].Rows.Add(row0);

                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "EMPLOYMENT STATUS";
                row0[1] = "TEN";
                returnValue.Tables[0].Rows.Add(row0);

                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "EMPLOYEE TYPE";
                row0[1] = "TYPE";
                returnValue.Tables[0].Rows.Add(row0);

                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "WEEKLY PATTERN";
                row0[1] = "GR#";
                returnValue.Tables[0].Rows.Add(row0);

                // The same check appends the two education entries at the end, so EDU_A always
                // comes before EDU when both appear.
                if (format == "2")
                {
                    row0 = returnValue.Tables[0].NewRow();
                    row0[0] = "HIGHEST EDUCATION (ANNEX A)";
                    row0[1] = "EDU_A";
                    returnValue.Tables[0].Rows.Add(row0);

                    row0 = returnValue.Tables[0].NewRow();
                    row0[0] = "HIGHEST EDUCATION";
                    row0[1] = "EDU";
                    returnValue.Tables[0].Rows.Add(row0);
                }


            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {

            }
            return returnValue;
        }
        /// <summary>
        /// Returns five rows: the empty row, then four occupation groups whose values are COL_VAL1
        /// to COL_VAL4 in the order added.
        /// </summary>
        private DataSet LoadOccupation()
        {
            DataSet returnValue = new DataSet();
            try
            {
                // The columns are added without a type, so DataTable makes them string columns.
                // Every value in these tables, numeric-looking ones included, is stored and
                // compared as text.
                returnValue.Tables.Add();
                returnValue.Tables[0].Columns.Add("textvalue");
                returnValue.Tables[0].Columns.Add("valuevalue");
                DataRow row0 = returnValue.Tables[0].NewRow();
                // This empty row is always first in each builder's table, so the real options
                // start at row index 1. For example, "Managers and Professionals" is row 1 here,
                // not row 0.
                row0[0] = "";
                row0[1] = "";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "Managers and Professionals";
                row0[1] = "COL_VAL1";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "Associate professionals and technicians";
                row0[1] = "COL_VAL2";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "Clerical, sales and service workers";
                row0[1] = "COL_VAL3";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "Production & transport operators, tradesmen, cleaners and labourers";
                row0[1] = "COL_VAL4";
                returnValue.Tables[0].Rows.Add(row0);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {

            }
            return returnValue;
        }
        /// <summary>
        /// Returns only the empty leading row and no options, giving a one-row table with empty
        /// textvalue and valuevalue.
        /// </summary>
        private DataSet LoadEducation()
        {
            DataSet returnValue = new DataSet();
            try
            {
                returnValue.Tables.Add();
                returnValue.Tables[0].Columns.Add("textvalue");
                returnValue.Tables[0].Columns.Add("valuevalue");
                DataRow row0 = returnValue.Tables[0].NewRow();
                row0[0] = "";
                row0[1] = "";
                returnValue.Tables[0].Rows.Add(row0);

            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {

            }
            return returnValue;
        }
        /// <summary>
        /// Returns six rows: the empty row, then five education bands from Below Secondary to
        /// Degree and above, valued COL_VAL1 to COL_VAL5. This shares the COL_VAL naming of
        /// LoadOccupation, so a value such as COL_VAL2 means different things depending on the
        /// category it was loaded for.
        /// </summary>
        private DataSet LoadHighestEducation()
        {
            DataSet returnValue = new DataSet();
            try
            {
                returnValue.Tables.Add();
                returnValue.Tables[0].Columns.Add("textvalue");
                returnValue.Tables[0].Columns.Add("valuevalue");
                DataRow row0 = returnValue.Tables[0].NewRow();
                row0[0] = "";
                row0[1] = "";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "Below Secondary";
                row0[1] = "COL_VAL1";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "Secondary";
                row0[1] = "COL_VAL2";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "Post-Secondary (Non-Tertiary)";
                row0[1] = "COL_VAL3";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "Diploma & Professional Qualifications";
                row0[1] = "COL_VAL4";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "Degree and above";
                row0[1] = "COL_VAL5";
                returnValue.Tables[0].Rows.Add(row0);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {

            }
            return returnValue;
        }
        /// <summary>
        /// Returns eleven rows: the empty row, then ten occupation groups valued "1" to "10".
        /// Because the column is a string column, "10" sorts before "2" in a text sort, and a
        /// caller that needs numeric order must convert first.
        /// </summary>
        private DataSet LoadOccupation_ANNEX_A()
        {
            DataSet returnValue = new DataSet();
            try
            {
                returnValue.Tables.Add();
                returnValue.Tables[0].Columns.Add("textvalue");
                returnValue.Tables[0].Columns.Add("valuevalue");
                DataRow row0 = returnValue.Tables[0].NewRow();
                row0[0] = "";
                row0[1] = "";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "Legislators, Senior Officials and Managers";
                row0[1] = "1";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "Professionals";
                row0[1] = "2";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "Associate Professionals and Technicians";
                row0[1] = "3";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "Clerical Support Workers";
                row0[1] = "4";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "Service and Sales Workers";
                row0[1] = "5";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "Agricultural and Fishery Workers";
                row0[1] = "6";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "Craftsmen and Related Trades Workers";
                row0[1] = "7";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "Plant and Machine Operators and Assemblers";
                row0[1] = "8";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "Cleaners, Labourers and Related Workers";
                row0[1] = "9";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "Armed Forces and Foreign Diplomatic Personnel";
                row0[1] = "10";
                returnValue.Tables[0].Rows.Add(row0);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {

            }
            return returnValue;
        }
        /// <summary>
        /// Returns eleven rows: the empty row, then ten reasons valued C1 to C10. The roman and
        /// letter prefixes, i. to viii. then f. and g., belong to the display text only; the values
        /// continue the C sequence unbroken, so "f. Laid-off Temporarily" is C9.
        /// </summary>
        private DataSet LoadTermination()
        {
            DataSet returnValue = new DataSet();
            try
            {
                returnValue.Tables.Add();
                returnValue.Tables[0].Columns.Add("textvalue");
                returnValue.Tables[0].Columns.Add("valuevalue");
                DataRow row0 = returnValue.Tables[0].NewRow();
                row0[0] = "";
                row0[1] = "";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "i. Resignation";
                row0[1] = "C1";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "ii. Expiry of Contracts";
                row0[1] = "C2";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "iii. Retirements";
                row0[1] = "C3";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "iv. Retrenchment";
                row0[1] = "C4";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "v. Early release of contract worker";
                row0[1] = "C5";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "vi. Dismissal";
                row0[1] = "C6";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "vii. Transfer";
                row0[1] = "C7";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "viii. Others";
                row0[1] = "C8";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "f. Laid-off Temporarily";
                row0[1] = "C9";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "g. Short Work-Week";
                row0[1] = "C10";
                returnValue.Tables[0].Rows.Add(row0);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {

            }
            return returnValue;
        }

        /// <summary>
        /// Builds the three-row TEN and TYPE list: the empty row plus COL_VAL1 and COL_VAL2. The
        /// labels are chosen only by code2, and the values are the same for both categories.
        /// </summary>
        private DataSet LoadTenureofService(string code, string code2)
        {
            DataSet returnValue = new DataSet();
            try
            {
                returnValue.Tables.Add();
                returnValue.Tables[0].Columns.Add("textvalue");
                returnValue.Tables[0].Columns.Add("valuevalue");
                DataRow row0 = returnValue.Tables[0].NewRow();
                row0[0] = "";
                row0[1] = "";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                // For example, code2 "TYPE" makes row 1 "Permanent" and row 2 "Term Contract". Any
                // other code2, null included, makes them "Full-time Employee" and "Part-time
                // Employee".
                row0[0] = code2 == "TYPE" ? "Permanent" : "Full-time Employee";
                row0[1] = "COL_VAL1";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = code2 == "TYPE" ? "Term Contract" : "Part-time Employee";
                row0[1] = "COL_VAL2";
                returnValue.Tables[0].Rows.Add(row0);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {

            }
            return returnValue;
        }

        /// <summary>
        /// Returns eight rows: the empty row, then seven weekly patterns valued "1" to "7". The
        /// labels keep their exact spacing and spelling, including the double spaces after 5 and 6,
        /// so any matching done on textvalue has to use these strings unchanged.
        /// </summary>
        private DataSet LoadWeeklyPattern()
        {
            DataSet returnValue = new DataSet();
            try
            {
                returnValue.Tables.Add();
                returnValue.Tables[0].Columns.Add("textvalue");
                returnValue.Tables[0].Columns.Add("valuevalue");
                DataRow row0 = returnValue.Tables[0].NewRow();
                row0[0] = "";
                row0[1] = "";
                returnValue.Tables[0].Rows.Add(row0);
                // Values rise with the number of working days, with "7" reserved for Other. For
                // example, "5  1/2 days" is "4" and "6 days" is "6".
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "Less than 5 days";
                row0[1] = "1";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "5 days";
                row0[1] = "2";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "5  1/2 days (alternate,once in three week etc)";
                row0[1] = "3";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "5  1/2 days";
                row0[1] = "4";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "6  days (altenate, once in three week etc)";
                row0[1] = "5";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "6 days";
                row0[1] = "6";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "Other";
                row0[1] = "7";
                returnValue.Tables[0].Rows.Add(row0);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {

            }
            return returnValue;
        }

        /// <summary>
        /// Returns four rows: the empty row, then Rank-and-File "1", Junior management "2" and
        /// Senior management "3". It is reached only through the CAT code of LoadMappingbyCategory.
        /// </summary>
        private DataSet LoadCategory()
        {
            DataSet returnValue = new DataSet();
            try
            {
                returnValue.Tables.Add();
                returnValue.Tables[0].Columns.Add("textvalue");
                returnValue.Tables[0].Columns.Add("valuevalue");
                DataRow row0 = returnValue.Tables[0].NewRow();
                row0[0] = "";
                row0[1] = "";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "Rank-and-File";
                row0[1] = "1";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "Junior management";
                row0[1] = "2";
                returnValue.Tables[0].Rows.Add(row0);
                row0 = returnValue.Tables[0].NewRow();
                row0[0] = "Senior management";
                row0[1] = "3";
                returnValue.Tables[0].Rows.Add(row0);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {

            }
            return returnValue;
        }
    }
}
