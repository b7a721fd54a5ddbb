using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.EDocument
{
    /// <summary>
    /// A file the e-document pages upload for an employee: BO's EDocument (name, extension, content, employee,
    /// company, size) saved into EDOCUMENT through its DAL.
    /// </summary>
    public class SaveFile : Lorrerex.eSolution.ePayroll.BO.EDocument
    {
        /// <summary>
        /// Inserts the file, uploaded now, on the page's connection; the error stays in ErrMsg.
        /// </summary>
        public bool SaveFileInDB(ref DbConnect DbConn)
        {
            UPLOAD_DATE = DateTime.Now;
            try
            {
                new EDocumentDAL().Insert(this, DbConn);
                return true;
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The file ud.FILEID of EDOCUMENT (its FILECONTENT and FILENAME) into dt, through its DAL; the error stays in ErrMsg.
        /// </summary>
        public bool GetBinaryFileByFileID(ref DbConnect DbConn, bool bWithTrans, Lorrerex.eSolution.ePayroll.Adapter.EmployeeDataBind ud, ref DataTable dt)
        {
            FieldID = (int)ud.FILEID;
            try
            {
                dt = new EDocumentDAL().GetByFileID(this, DbConn);
                return true;
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The files of the employee ud.EMPNO (EDOCUMENT) into dt, through its DAL; the error stays in DbConn.ErrMsg.
        /// </summary>
        public bool GetEDocumentByEmpNo(ref DbConnect DbConn, bool bWithTrans, Lorrerex.eSolution.ePayroll.Adapter.EmployeeDataBind ud, ref DataTable dt)
        {
            try
            {
                dt = new EDocumentDAL().GetByEmpNo(new FilterBy { EmpNo = ud.EMPNO }, DbConn);
                return true;
            }
            catch (Exception ex)
            {
                ErrMsg = DbConn.ErrMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Deletes the file ud.FILEID from EDOCUMENT, through its DAL; the error stays in DbConn.ErrMsg.
        /// </summary>
        public bool DeleteBinaryFileByFileID(ref DbConnect DbConn, bool bWithTrans, Lorrerex.eSolution.ePayroll.Adapter.EmployeeDataBind ud)
        {
            FieldID = (int)ud.FILEID;
            try
            {
                new EDocumentDAL().DeleteByFieldID(this, DbConn);
                return true;
            }
            catch (Exception ex)
            {
                ErrMsg = DbConn.ErrMsg = ex.Message;
                return false;
            }
        }
    }
}
