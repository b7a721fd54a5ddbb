using System;
using Lorrerex.DbUtil;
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
    }
}
