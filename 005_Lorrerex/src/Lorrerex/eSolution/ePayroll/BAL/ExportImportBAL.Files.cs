using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL : BaseBAL, IExportImportBAL, IDisposable
    {
        /// <summary>
        /// Keeps the employees that failed the import with the CSV files they came from: the
        /// interface's JSON store takes them (replacing earlier records of the same employees),
        /// the files are copied to the archive under their stamped names, and archived files no
        /// record names any more are deleted.
        /// </summary>
        private void SaveErrEmployeeAndImportFiles(List<SELVONEXCustomizeTempFile> errEmployees, PHeader pheader)
        {
            JsonFileStorage<SELVONEXCustomizeTempFile> storage = new JsonFileStorage<SELVONEXCustomizeTempFile>(pheader.InterfaceCompanies + "_" + pheader.PHID.ToString());
            List<SELVONEXCustomizeTempFile> records = storage.LoadFromFile();
            records.RemoveAll(r => errEmployees.Any(e => e.Emp_No == r.Emp_No));
            records.AddRange(errEmployees);

            if (!Directory.Exists(JsonFileStorage<SELVONEXCustomizeTempFile>.ArchieveDirectoryPath))
                Directory.CreateDirectory(JsonFileStorage<SELVONEXCustomizeTempFile>.ArchieveDirectoryPath);
            foreach (string file in Directory.GetFiles(Path.GetDirectoryName(pheader.PHFileName), "*.csv"))
            {
                string[] archived = JsonFileStorage<SELVONEXCustomizeTempFile>.SetTempFilePath(new[] { file });
                if (archived.Length > 0 && !File.Exists(archived[0])) File.Copy(file, archived[0]);
            }
            storage.SaveToFile(records);
            storage.DeleteUnusedFiles(records);
        }

        /// <summary>
        /// The organisation codes of the imported employees that the code table lacks are added
        /// (code and description both the imported value), as CareerCodeAutoInsert does for careers.
        /// </summary>
        public void EmployeeCodeAutoInsert(DataTable dtEmployee, string Period, string Cycle, DbConnect DbConn)
        {
            CodeDAL CodeDAL = new CodeDAL();
            string category = "CAT" + "','" + "CST" + "','" + "JOB" + "','" + "CLS" + "','" + "DEP" + "','" + "OCU" + "','" + "DIV";
            DataTable dtCodeBackup = CodeDAL.LoadAllCodeByCategory(category, DbConn);
            string[,] columns = { { "CAT", "CATEGORY_CODE" }, { "CST", "COST_CENTRE_CODE" }, { "JOB", "JOB_GRADE_CODE" }, { "CLS", "CLASSIFICATION_CODE" },
                { "DEP", "DEPARTMENT_CODE" }, { "OCU", "OCCUPATION_CODE" }, { "DIV", "DIVISION_CODE" } };
            for (int i = 0; i < columns.GetLength(0); i++)
            {
                DataTable dtDistinct = dtEmployee.Columns.Contains(columns[i, 1]) ? MiscBAL.DistinctColumns(dtEmployee, new List<string> { columns[i, 1] }) : new DataTable();
                CheckInCodeAndCreate(dtCodeBackup, dtDistinct, columns[i, 0], columns[i, 1], Period, Cycle, DbConn);
            }
        }

        /// <summary>
        /// A CSV file read by the order of the template's columns (no heading line unless
        /// hasHeading); the table joins ds and count grows by its rows.
        /// </summary>
        private DataSet ImportCsvByColumnSequence(PDetail pdetail, ref DataSet ds, ref string log, ref string exporttablename, ref int count, ref DataTable dtHeader, bool hasHeading)
        {
            DataTable dt = new CSVBAL(zo).ReadTemplateFile(pdetail, false, ref exporttablename, ref dtHeader);
            if (hasHeading && dt.Rows.Count > 0) dt.Rows.RemoveAt(0);
            if (ds == null) ds = new DataSet();
            if (ds.Tables.Contains(dt.TableName)) ds.Tables.Remove(dt.TableName);
            ds.Tables.Add(dt);
            count += dt.Rows.Count;
            log = (dt.Rows.Count > 0 ? "Data From CSV Template Collected" : "No Data") + Environment.NewLine + log;
            return ds;
        }

        /// <summary>
        /// The PeopleSoft export is a CSV file read through its template.
        /// </summary>
        private int ProcessPeoplesoftFile(PDetail pdetail, ref DataSet ds, ref string exporttablename, ref int count, ref DataTable dtHeader, AccessToken accesstoken)
        {
            return new CSVBAL(zo).ProcessCSVFileTable(pdetail, ref ds, ref exporttablename, ref count, ref dtHeader, accesstoken);
        }
    }
}
