using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// EMP_PROS members the export/import service (ExportImportBAL) uses.
    /// </summary>
    public partial class EmployeeProgressionDAL
    {
        /// <summary>
        /// The imported career row takes its sub-code key: "PRO_" + progression code + "_" +
        /// sub-code, the way a termination's sub-reason key is built ("TER_" + reason + "_" + sub).
        /// </summary>
        public void UpdateSubCode(DbConnect dbconn, int CareerID)
        {
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "CAREERID", CareerID } };
            ExecutePros("UPDATE EMP_PROS SET SUB_PRO_CODE = 'PRO_' + RTRIM(CODE) + '_' + RTRIM(SUB_PRO_CODE) WHERE CAREERID = @CAREERID AND ISNULL(SUB_PRO_CODE, '') <> ''", dbconn);
        }

        /// <summary>
        /// The career row (AutoID) takes the organisation codes of the imported employee record.
        /// </summary>
        public void UpdateEmpProsFromImportEmployee(EmployeeProgression emppros, DbConnect dbconn)
        {
            string strSql = @"UPDATE EMP_PROS SET [DEPARTMENT] = @DEPARTMENT, [SECTION] = @SECTION, [JOBGRADE] = @JOBGRADE, [CATEGORY] = @CATEGORY,
  [OCCUPATION] = @OCCUPATION, [GRADE] = @GRADE, [COST_CENTRE] = @COST_CENTRE, [DIVISION] = @DIVISION, [CLASSIFICATION_CODE] = @CLASSIFICATION_CODE,
  [COMPANYCODE] = @COMPANYCODE, [PROFESSION_CODE] = @PROFESSION_CODE, [JOB_BAND_CODE] = @JOB_BAND_CODE, [OLD_COST_CENTRE] = @OLD_COST_CENTRE,
  [OLD_OCCUPATION] = @OLD_OCCUPATION,";
            if (emppros.Employee.Esetup0.LoginCountry == "MALAYSIA")
                strSql += " [LOCATION] = @LOCATION, [BRANCH] = @BRANCH,";
            if (emppros.Employee.Esetup0.Customize_Company == "CHEERS")
                strSql += " [SUPERVISOR_CODE] = @SUPERVISOR_CODE,";
            if (emppros.Employee.Esetup0.Customize_Company == "LORREVEX")
                strSql += " [EMPLOYMENT_TYPE] = @EMPLOYMENT_TYPE, [WORKGROUP] = @WORKGROUP,";
            strSql += " [LASTUPDATEDATE] = @LASTUPDATEDATE WHERE [CAREERID] = @CAREERID";
            param = new Dictionary<string, object>()
            {
                 { dbconn.ParamSyntax + "DEPARTMENT", emppros.Employee.Department.Value},
                 { dbconn.ParamSyntax + "SECTION", emppros.Employee.Section.Value},
                 { dbconn.ParamSyntax + "JOBGRADE", emppros.Employee.JobGrade.Value},
                 { dbconn.ParamSyntax + "CATEGORY", emppros.Employee.Category.Value},
                 { dbconn.ParamSyntax + "OCCUPATION", emppros.Employee.Occupation.Value},
                 { dbconn.ParamSyntax + "GRADE", emppros.Employee.Grade.Value},
                 { dbconn.ParamSyntax + "COST_CENTRE", emppros.Employee.CostCenter.Value},
                 { dbconn.ParamSyntax + "DIVISION", emppros.Employee.Division.Value},
                 { dbconn.ParamSyntax + "CLASSIFICATION_CODE", emppros.Employee.Classification.Value},
                 { dbconn.ParamSyntax + "COMPANYCODE", emppros.Employee.Company.Code},
                 { dbconn.ParamSyntax + "PROFESSION_CODE", emppros.PROFESSION_CODE},
                 { dbconn.ParamSyntax + "JOB_BAND_CODE", emppros.JOB_BAND_CODE},
                 { dbconn.ParamSyntax + "OLD_COST_CENTRE", emppros.OldCostCenter},
                 { dbconn.ParamSyntax + "OLD_OCCUPATION", emppros.OldOccupation},
                 { dbconn.ParamSyntax + "LOCATION", emppros.Employee.LocationCode.Value},
                 { dbconn.ParamSyntax + "BRANCH", emppros.Employee.Branch.Value},
                 { dbconn.ParamSyntax + "SUPERVISOR_CODE", emppros.Employee.SupervisorCode.Value},
                 { dbconn.ParamSyntax + "EMPLOYMENT_TYPE", emppros.EmploymentType},
                 { dbconn.ParamSyntax + "WORKGROUP", emppros.WorkGroup},
                 { dbconn.ParamSyntax + "LASTUPDATEDATE", emppros.LastupdateDate},
                 { dbconn.ParamSyntax + "CAREERID", emppros.AutoID},
            };
            ExecutePros(strSql, dbconn);
        }
    }
}
