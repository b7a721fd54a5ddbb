/*
 * Builds one SQL text that reads the GL header mapping from GLHEADER_NEW and fills a DataTable
 * with the result. GLHEADER_NEW is joined twice to GLCODE: GC1 for the stored debit account and
 * GC2 for the stored credit account. Get_GLHeaderNewPerformance picks one of two query shapes from
 * glObj, then chains SELECTs with UNION. Most of them take only listed pay items and report them
 * with debit and credit reversed and IsSwap 'true'; the last takes every row as stored with IsSwap
 * 'false'. The same client-specific column fragments go into every SELECT of a shape, because
 * UNION pairs columns by position and needs equal counts. The finished text runs once through the
 * DbConnect passed in.
 */
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using System.Data.Common;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class GlheadernewDAL
    {
        /// <summary>
        /// Reads four members of glObj: CODE, HasGLLine, HasSubCode and CustomGLReportType. A null
        /// glObj fails on the first CODE access with a NullReferenceException, before any SQL is
        /// built. A null dbconn fails only at the FillTable call. The returned columns change with
        /// these inputs, so callers that read columns by name must expect the set that matches the
        /// client. Example: GHOTEL with HasGLLine true, CustomGLReportType "customexcel" and
        /// HasSubCode false takes the second shape. It gets 23 base columns plus 9 line group,
        /// order and ID columns, 32 in all.
        /// </summary>
        public DataTable Get_GLHeaderNewPerformance(GL glObj, DbConnect dbconn)
        {
            // The table starts with no columns or rows. FillTable receives this same instance, and
            // the method returns it as that call leaves it. Its schema therefore comes from
            // whichever SQL text the branches below built, not from any fixed definition here.
            DataTable dtReturn = new DataTable();
            // Both shapes open with a plain assignment and then append with +, so this empty
            // starting value is always replaced before use. Every SELECT except the last in a
            // shape ends in "UNION ", which makes the order of appends matter. A SELECT added
            // after the final unswapped one would need that one to end in UNION as well, or the
            // new SELECT would not be part of the combined query.
            string strSql = string.Empty;

            // There are two query shapes. CHEER, GB, GARVILIO, BS and BMWL, and any client whose
            // HasGLLine is false, get the shape with no GLLINE lookups. Every other client gets
            // the shape that reads line descriptions from GLLINE. The shapes also swap different
            // pay items: the second adds VOLCPFER, RESTAMT, OTAMT, #AWCPFEMPER, #OWCPFEMPER and
            // two UEMS-only items. Only the first carries the BS cost-centre columns, and since BS
            // is listed here it never reaches the second shape. The comparisons are ordinal and
            // case-sensitive, so a code in other casing matches none of these literals and follows
            // HasGLLine alone. A null CODE likewise matches nothing and raises no error.
            if ((glObj.CODE == "CHEER" || glObj.CODE == "GB" || glObj.CODE == "GARVILIO" || glObj.CODE == "BS"|| glObj.CODE == "BMWL") || !glObj.HasGLLine)
            {
                // First SELECT of the first shape. Its aliases name every column of the combined
                // result, because UNION takes names from the first SELECT and pairs later columns
                // by position. For CPFER and JKNER it reports CR_ACCOUNT as GLCODE_DR with GC2's
                // description and type, and DR_ACCOUNT as GLCODE_CR with GC1's, so the posting
                // sides are reversed. IsSwap is a string literal, so the result column holds the
                // text 'true' or 'false'. The LEFT JOINs keep a header row whose account has no
                // GLCODE match, with NULL description and type.
                strSql = @"SELECT CATEGORY,ALLOW_CODE,'true' as IsSwap, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc, " +
                    "DRCtr, CRCtr, DRProfit, CRProfit,DRBREAK,CRBREAK " +
                    (((glObj.CODE == "BS"))
                    ? ",DR_COSTCTR,CR_COSTCTR,FUNCTIONAL_AREA " : "") +
                    ((glObj.HasSubCode)
                    ? ", DRSubCodeID CRSubCodeID, CRSubCodeID DRSubCodeID, '' SubCodeID " : "") +
                    ((glObj.CODE == "SEA")
                    ? " ,CompanySplit " : "") +
                    ((glObj.CODE == "SMIT")
                    ? " ,[DESCRIPTION] PayItemDesc ,DR_EXCLUDE ,CR_EXCLUDE " : "") +
                    ((glObj.CODE == "RAKUTEN")
                    ? " ,WELFARE,REIMBURSE,BENEFIT,DEPOSIT " : "") +
                    ((glObj.CODE == "EXCLITAS")
                    ? ", '' GLCODE_COST_CENTRE , '' GLCODE_PROFIT_CENTRE , '' GLCODE_BUSINESS_AREA ,ISNULL(GHN.DR_CostCentre,'') GLCODE_DR_COST_CENTRE,ISNULL(GHN.CR_CostCentre,'') GLCODE_CR_COST_CENTRE,ISNULL(GC1.PROFIT_CENTRE,'') GLCODE_DR_PROFIT_CENTRE,ISNULL(GC2.PROFIT_CENTRE,'') GLCODE_CR_PROFIT_CENTRE,ISNULL(GC1.BUSINESS_AREA,'') GLCODE_DR_BUSINESS_AREA,ISNULL(GC2.BUSINESS_AREA,'') GLCODE_CR_BUSINESS_AREA " : "") +
                     (glObj.CODE == "RES"
                    ? ", TRANSFER,DEP_MAPCODE " : "") +
                    (glObj.CODE == "DMES"
                    ? ", DR_VENDOR_CODE,CR_VENDOR_CODE,DRLineID,CRLineID " : "") +
                    (glObj.CODE == "PLPP"
                    ? ", GC1.SEQ DEBIT_SEQ , GC2.SEQ CREDIT_SEQ " : "") +
                    (glObj.CODE == "SASS"
                    ? ", GC1.IS_SPLIT IS_DEBIT_SPLIT , GC2.IS_SPLIT IS_CREDIT_SPLIT , GHN.DESCRIPTION PAYCODE_DESCRIPTION " : "") +
                    (glObj.CODE == "GEPL"
                    ? ", GC1.CUSTOM_FIELD CR_GL_INTERNAL_ID, GC2.CUSTOM_FIELD DR_GL_INTERNAL_ID " : "") +
                    (glObj.CODE == "TSA_SAP"
                    ? ", GC1.CUSTOM_FIELD CR_PROFIT_CENTER, GC2.CUSTOM_FIELD DR_PROFIT_CENTER " : "") +
                    (glObj.CODE == "WICA"
                    ? ", GC1.CUSTOM_FIELD CR_ACCOUNT_TYPE, GC2.CUSTOM_FIELD DR_ACCOUNT_TYPE " : "") +
                    (glObj.CODE == "WLE"
                    ? ", DR_CUSTOMCODE1, DR_CUSTOMCODE2,  CR_CUSTOMCODE1, CR_CUSTOMCODE2, GHN.IS_SPLIT " : "") +
                    (glObj.CODE == "GARVOVAN"
                    ? ",GC1.[SAP_TEXT_CODE] SAP_TEXT_CODE_DR,GC2.[SAP_TEXT_CODE] SAP_TEXT_CODE_CR, SAP_INTERNAL_CODE " : "") +
                    (glObj.CODE == "APBS"
                    ? ", DRGLRemark,CRGLRemark, PayItemGroupCode " : "") +
                    (glObj.CODE == "ROCKET"
                    ? ", GC2.CONTROL CONTROL " : "") +
                    "FROM GLHEADER_NEW GHN " +
                    ((glObj.CODE == "EXCLITAS")
                    ? "LEFT JOIN GLCODE GC1 ON GHN.DRACCOUNT_ID = GC1.[ID] "
                    : "LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE ") +
                    ((glObj.CODE == "EXCLITAS")
                    ? "LEFT JOIN GLCODE GC2 ON GHN.CRACCOUNT_ID = GC2.[ID] "
                    : "LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE ") +
                    "WHERE   ALLOW_CODE in ('CPFER','JKNER') UNION ";

                // Swapped rows for CPFEE, JKNEE and VOLCPFEE. JKNEE also appears in the SDF branch
                // that follows, and both branches produce identical columns for the same header
                // row. Plain UNION drops rows that match in every column, so a JKNEE row comes
                // back once, not twice. The same de-duplication also merges any two GLHEADER_NEW
                // rows whose selected values are all equal, even if the table stores them as
                // separate rows. Replacing UNION with UNION ALL would change both of these
                // results.
                strSql = strSql + @"SELECT CATEGORY,ALLOW_CODE,'true' as IsSwap, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc, " +
                    "DRCtr, CRCtr, DRProfit, CRProfit,DRBREAK,CRBREAK " +
                    (((glObj.CODE == "BS"))
                    ? ",DR_COSTCTR,CR_COSTCTR,FUNCTIONAL_AREA " : "") +
                    ((glObj.HasSubCode)
                    ? ", DRSubCodeID CRSubCodeID, CRSubCodeID DRSubCodeID, '' SubCodeID " : "") +
                    ((glObj.CODE == "SEA")
                    ? " ,CompanySplit " : "") +
                    ((glObj.CODE == "SMIT")
                    ? " ,[DESCRIPTION] PayItemDesc ,DR_EXCLUDE ,CR_EXCLUDE " : "") +
                    ((glObj.CODE == "RAKUTEN")
                    ? " ,WELFARE,REIMBURSE,BENEFIT,DEPOSIT " : "") +
                    ((glObj.CODE == "EXCLITAS")
                    ? ", '' GLCODE_COST_CENTRE , '' GLCODE_PROFIT_CENTRE , '' GLCODE_BUSINESS_AREA ,ISNULL(GHN.DR_CostCentre,'') GLCODE_DR_COST_CENTRE,ISNULL(GHN.CR_CostCentre,'') GLCODE_CR_COST_CENTRE,ISNULL(GC1.PROFIT_CENTRE,'') GLCODE_DR_PROFIT_CENTRE,ISNULL(GC2.PROFIT_CENTRE,'') GLCODE_CR_PROFIT_CENTRE,ISNULL(GC1.BUSINESS_AREA,'') GLCODE_DR_BUSINESS_AREA,ISNULL(GC2.BUSINESS_AREA,'') GLCODE_CR_BUSINESS_AREA " : "") +
                     (glObj.CODE == "RES"
                    ? ", TRANSFER,DEP_MAPCODE " : "") +
                    (glObj.CODE == "DMES"
                    ? ", DR_VENDOR_CODE,CR_VENDOR_CODE,DRLineID,CRLineID " : "") +
                    (glObj.CODE == "PLPP"
                    ? ", GC1.SEQ DEBIT_SEQ , GC2.SEQ CREDIT_SEQ " : "") +
                    (glObj.CODE == "SASS"
                    ? ", GC1.IS_SPLIT IS_DEBIT_SPLIT , GC2.IS_SPLIT IS_CREDIT_SPLIT , GHN.DESCRIPTION PAYCODE_DESCRIPTION " : "") +
                    (glObj.CODE == "GEPL"
                    ? ", GC1.CUSTOM_FIELD CR_GL_INTERNAL_ID, GC2.CUSTOM_FIELD DR_GL_INTERNAL_ID " : "") +
                    (glObj.CODE == "TSA_SAP"
                    ? ", GC1.CUSTOM_FIELD CR_PROFIT_CENTER, GC2.CUSTOM_FIELD DR_PROFIT_CENTER " : "") +
                    (glObj.CODE == "WICA"
                    ? ", GC1.CUSTOM_FIELD CR_ACCOUNT_TYPE, GC2.CUSTOM_FIELD DR_ACCOUNT_TYPE " : "") +
                    (glObj.CODE == "WLE"
                    ? ", DR_CUSTOMCODE1, DR_CUSTOMCODE2,  CR_CUSTOMCODE1, CR_CUSTOMCODE2, GHN.IS_SPLIT " : "") +
                    (glObj.CODE == "GARVOVAN"
                    ? ",GC1.[SAP_TEXT_CODE] SAP_TEXT_CODE_DR,GC2.[SAP_TEXT_CODE] SAP_TEXT_CODE_CR, SAP_INTERNAL_CODE " : "") +
                    (glObj.CODE == "APBS"
                    ? ", DRGLRemark,CRGLRemark, PayItemGroupCode " : "") +
                    (glObj.CODE == "ROCKET"
                    ? ", GC2.CONTROL CONTROL " : "") +
                    "FROM GLHEADER_NEW GHN " +
                    ((glObj.CODE == "EXCLITAS")
                    ? "LEFT JOIN GLCODE GC1 ON GHN.DRACCOUNT_ID = GC1.[ID] "
                    : "LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE ") +
                    ((glObj.CODE == "EXCLITAS")
                    ? "LEFT JOIN GLCODE GC2 ON GHN.CRACCOUNT_ID = GC2.[ID] "
                    : "LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE ") +
                    "WHERE   ALLOW_CODE IN ('CPFEE','JKNEE','VOLCPFEE') UNION ";

                // Swapped rows for SDF, with JKNEE listed again. Taking JKNEE out of this list
                // would not change the result, since the branch above already yields the same
                // rows. In this shape the HasSubCode fragment selects DRSubCodeID under the name
                // CRSubCodeID and CRSubCodeID under DRSubCodeID. Because this is not the first
                // SELECT, those names do not reach the result; only the position of the two values
                // counts.
                strSql = strSql + @"SELECT CATEGORY,ALLOW_CODE,'true' as IsSwap, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc , " +
                    "DRCtr, CRCtr, DRProfit, CRProfit,DRBREAK,CRBREAK " +
                    (((glObj.CODE == "BS"))
                    ? ",DR_COSTCTR,CR_COSTCTR,FUNCTIONAL_AREA " : "") +
                    ((glObj.HasSubCode)
                    ? ", DRSubCodeID CRSubCodeID, CRSubCodeID DRSubCodeID, '' SubCodeID " : "") +
                    ((glObj.CODE == "SEA")
                    ? " ,CompanySplit " : "") +
                    ((glObj.CODE == "SMIT")
                    ? " ,[DESCRIPTION] PayItemDesc ,DR_EXCLUDE ,CR_EXCLUDE " : "") +
                    ((glObj.CODE == "RAKUTEN")
                    ? " ,WELFARE,REIMBURSE,BENEFIT,DEPOSIT " : "") +
                    ((glObj.CODE == "EXCLITAS")
                    ? ", '' GLCODE_COST_CENTRE , '' GLCODE_PROFIT_CENTRE , '' GLCODE_BUSINESS_AREA ,ISNULL(GHN.DR_CostCentre,'') GLCODE_DR_COST_CENTRE,ISNULL(GHN.CR_CostCentre,'') GLCODE_CR_COST_CENTRE,ISNULL(GC1.PROFIT_CENTRE,'') GLCODE_DR_PROFIT_CENTRE,ISNULL(GC2.PROFIT_CENTRE,'') GLCODE_CR_PROFIT_CENTRE,ISNULL(GC1.BUSINESS_AREA,'') GLCODE_DR_BUSINESS_AREA,ISNULL(GC2.BUSINESS_AREA,'') GLCODE_CR_BUSINESS_AREA " : "") +
                     (glObj.CODE == "RES"
                    ? ", TRANSFER,DEP_MAPCODE " : "") +
                    (glObj.CODE == "DMES"
                    ? ", DR_VENDOR_CODE,CR_VENDOR_CODE,DRLineID,CRLineID " : "") +
                    (glObj.CODE == "PLPP"
                    ? ", GC1.SEQ DEBIT_SEQ , GC2.SEQ CREDIT_SEQ " : "") +
                    (glObj.CODE == "SASS"
                    ? ", GC1.IS_SPLIT IS_DEBIT_SPLIT , GC2.IS_SPLIT IS_CREDIT_SPLIT , GHN.DESCRIPTION PAYCODE_DESCRIPTION " : "") +
                    (glObj.CODE == "GEPL"
                    ? ", GC1.CUSTOM_FIELD CR_GL_INTERNAL_ID, GC2.CUSTOM_FIELD DR_GL_INTERNAL_ID " : "") +
                    (glObj.CODE == "TSA_SAP"
                    ? ", GC1.CUSTOM_FIELD CR_PROFIT_CENTER, GC2.CUSTOM_FIELD DR_PROFIT_CENTER " : "") +
                    (glObj.CODE == "WICA"
                    ? ", GC1.CUSTOM_FIELD CR_ACCOUNT_TYPE, GC2.CUSTOM_FIELD DR_ACCOUNT_TYPE " : "") +
                    (glObj.CODE == "WLE"
                    ? ", DR_CUSTOMCODE1, DR_CUSTOMCODE2,  CR_CUSTOMCODE1, CR_CUSTOMCODE2, GHN.IS_SPLIT " : "") +
                    (glObj.CODE == "GARVOVAN"
                    ? ",GC1.[SAP_TEXT_CODE] SAP_TEXT_CODE_DR,GC2.[SAP_TEXT_CODE] SAP_TEXT_CODE_CR, SAP_INTERNAL_CODE " : "") +
                    (glObj.CODE == "APBS"
                    ? ", DRGLRemark,CRGLRemark, PayItemGroupCode " : "") +
                    (glObj.CODE == "ROCKET"
                    ? ", GC2.CONTROL CONTROL " : "") +
                    "FROM GLHEADER_NEW GHN " +
                    ((glObj.CODE == "EXCLITAS")
                    ? "LEFT JOIN GLCODE GC1 ON GHN.DRACCOUNT_ID = GC1.[ID] "
                    : "LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE ") +
                    ((glObj.CODE == "EXCLITAS")
                    ? "LEFT JOIN GLCODE GC2 ON GHN.CRACCOUNT_ID = GC2.[ID] "
                    : "LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE ") +
                    "WHERE   ALLOW_CODE IN ('SDF','JKNEE') UNION ";

                // Swapped rows for FWL. Each code-tested fragment, BS included, compares CODE with
                // a different literal, so at most one of them adds columns to a given SELECT,
                // alongside the HasSubCode fragment when it applies. The counts therefore stay
                // equal as long as every SELECT in the shape carries the same fragments. Adding a
                // column to one branch only makes the database reject the UNION for unequal column
                // counts. Example: SMIT with HasSubCode gives 21 base columns plus 3 plus 3, 27 in
                // each branch.
                strSql = strSql + @"SELECT CATEGORY,ALLOW_CODE,'true' as IsSwap, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc , " +
                    "DRCtr, CRCtr, DRProfit, CRProfit,DRBREAK,CRBREAK " +
                    (((glObj.CODE == "BS"))
                    ? ",DR_COSTCTR,CR_COSTCTR,FUNCTIONAL_AREA " : "") +
                    ((glObj.HasSubCode)
                    ? ", DRSubCodeID CRSubCodeID, CRSubCodeID DRSubCodeID, '' SubCodeID " : "") +
                    ((glObj.CODE == "SEA")
                    ? " ,CompanySplit " : "") +
                    ((glObj.CODE == "SMIT")
                    ? " ,[DESCRIPTION] PayItemDesc ,DR_EXCLUDE ,CR_EXCLUDE " : "") +
                    ((glObj.CODE == "RAKUTEN")
                    ? " ,WELFARE,REIMBURSE,BENEFIT,DEPOSIT " : "") +
                    ((glObj.CODE == "EXCLITAS")
                    ? ", '' GLCODE_COST_CENTRE , '' GLCODE_PROFIT_CENTRE , '' GLCODE_BUSINESS_AREA ,ISNULL(GHN.DR_CostCentre,'') GLCODE_DR_COST_CENTRE,ISNULL(GHN.CR_CostCentre,'') GLCODE_CR_COST_CENTRE,ISNULL(GC1.PROFIT_CENTRE,'') GLCODE_DR_PROFIT_CENTRE,ISNULL(GC2.PROFIT_CENTRE,'') GLCODE_CR_PROFIT_CENTRE,ISNULL(GC1.BUSINESS_AREA,'') GLCODE_DR_BUSINESS_AREA,ISNULL(GC2.BUSINESS_AREA,'') GLCODE_CR_BUSINESS_AREA " : "") +
                     (glObj.CODE == "RES"
                    ? ", TRANSFER,DEP_MAPCODE " : "") +
                    (glObj.CODE == "DMES"
                    ? ", DR_VENDOR_CODE,CR_VENDOR_CODE,DRLineID,CRLineID " : "") +
                    (glObj.CODE == "PLPP"
                    ? ", GC1.SEQ DEBIT_SEQ , GC2.SEQ CREDIT_SEQ " : "") +
                    (glObj.CODE == "SASS"
                    ? ", GC1.IS_SPLIT IS_DEBIT_SPLIT , GC2.IS_SPLIT IS_CREDIT_SPLIT , GHN.DESCRIPTION PAYCODE_DESCRIPTION " : "") +
                    (glObj.CODE == "GEPL"
                    ? ", GC1.CUSTOM_FIELD CR_GL_INTERNAL_ID, GC2.CUSTOM_FIELD DR_GL_INTERNAL_ID " : "") +
                    (glObj.CODE == "TSA_SAP"
                    ? ", GC1.CUSTOM_FIELD CR_PROFIT_CENTER, GC2.CUSTOM_FIELD DR_PROFIT_CENTER " : "") +
                    (glObj.CODE == "WICA"
                    ? ", GC1.CUSTOM_FIELD CR_ACCOUNT_TYPE, GC2.CUSTOM_FIELD DR_ACCOUNT_TYPE " : "") +
                    (glObj.CODE == "WLE"
                    ? ", DR_CUSTOMCODE1, DR_CUSTOMCODE2,  CR_CUSTOMCODE1, CR_CUSTOMCODE2, GHN.IS_SPLIT " : "") +
                    (glObj.CODE == "GARVOVAN"
                    ? ",GC1.[SAP_TEXT_CODE] SAP_TEXT_CODE_DR,GC2.[SAP_TEXT_CODE] SAP_TEXT_CODE_CR, SAP_INTERNAL_CODE " : "") +
                    (glObj.CODE == "APBS"
                    ? ", DRGLRemark,CRGLRemark, PayItemGroupCode " : "") +
                    (glObj.CODE == "ROCKET"
                    ? ", GC2.CONTROL CONTROL " : "") +
                    "FROM GLHEADER_NEW GHN " +
                    ((glObj.CODE == "EXCLITAS")
                    ? "LEFT JOIN GLCODE GC1 ON GHN.DRACCOUNT_ID = GC1.[ID] "
                    : "LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE ") +
                    ((glObj.CODE == "EXCLITAS")
                    ? "LEFT JOIN GLCODE GC2 ON GHN.CRACCOUNT_ID = GC2.[ID] "
                    : "LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE ") +
                    "WHERE   ALLOW_CODE IN ('FWL') UNION ";

                // Swapped rows for CDAC. For EXCLITAS the joins match GHN.DRACCOUNT_ID and
                // GHN.CRACCOUNT_ID against GLCODE.[ID]. Every other client matches DR_ACCOUNT and
                // CR_ACCOUNT against GLCODE.GLCODE. In both cases GC1 is bound to the stored debit
                // side and GC2 to the stored credit side in every branch, so the reversal is done
                // only in the select list. If a join key matches several GLCODE rows, the header
                // row is repeated once per match.
                strSql = strSql + @"SELECT CATEGORY,ALLOW_CODE,'true' as IsSwap, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc , " +
                    "DRCtr, CRCtr, DRProfit, CRProfit,DRBREAK,CRBREAK " +
                    (((glObj.CODE == "BS"))
                    ? ",DR_COSTCTR,CR_COSTCTR,FUNCTIONAL_AREA " : "") +
                    ((glObj.HasSubCode)
                    ? ", DRSubCodeID CRSubCodeID, CRSubCodeID DRSubCodeID, '' SubCodeID " : "") +
                    ((glObj.CODE == "SEA")
                    ? " ,CompanySplit " : "") +
                    ((glObj.CODE == "SMIT")
                    ? " ,[DESCRIPTION] PayItemDesc ,DR_EXCLUDE ,CR_EXCLUDE " : "") +
                    ((glObj.CODE == "RAKUTEN")
                    ? " ,WELFARE,REIMBURSE,BENEFIT,DEPOSIT " : "") +
                    ((glObj.CODE == "EXCLITAS")
                    ? ", '' GLCODE_COST_CENTRE , '' GLCODE_PROFIT_CENTRE , '' GLCODE_BUSINESS_AREA ,ISNULL(GHN.DR_CostCentre,'') GLCODE_DR_COST_CENTRE,ISNULL(GHN.CR_CostCentre,'') GLCODE_CR_COST_CENTRE,ISNULL(GC1.PROFIT_CENTRE,'') GLCODE_DR_PROFIT_CENTRE,ISNULL(GC2.PROFIT_CENTRE,'') GLCODE_CR_PROFIT_CENTRE,ISNULL(GC1.BUSINESS_AREA,'') GLCODE_DR_BUSINESS_AREA,ISNULL(GC2.BUSINESS_AREA,'') GLCODE_CR_BUSINESS_AREA " : "") +
                     (glObj.CODE == "RES"
                    ? ", TRANSFER,DEP_MAPCODE " : "") +
                    (glObj.CODE == "DMES"
                    ? ", DR_VENDOR_CODE,CR_VENDOR_CODE,DRLineID,CRLineID " : "") +
                    (glObj.CODE == "PLPP"
                    ? ", GC1.SEQ DEBIT_SEQ , GC2.SEQ CREDIT_SEQ " : "") +
                    (glObj.CODE == "SASS"
                    ? ", GC1.IS_SPLIT IS_DEBIT_SPLIT , GC2.IS_SPLIT IS_CREDIT_SPLIT , GHN.DESCRIPTION PAYCODE_DESCRIPTION " : "") +
                    (glObj.CODE == "GEPL"
                    ? ", GC1.CUSTOM_FIELD CR_GL_INTERNAL_ID, GC2.CUSTOM_FIELD DR_GL_INTERNAL_ID " : "") +
                    (glObj.CODE == "TSA_SAP"
                    ? ", GC1.CUSTOM_FIELD CR_PROFIT_CENTER, GC2.CUSTOM_FIELD DR_PROFIT_CENTER " : "") +
                    (glObj.CODE == "WICA"
                    ? ", GC1.CUSTOM_FIELD CR_ACCOUNT_TYPE, GC2.CUSTOM_FIELD DR_ACCOUNT_TYPE " : "") +
                    (glObj.CODE == "WLE"
                    ? ", DR_CUSTOMCODE1, DR_CUSTOMCODE2,  CR_CUSTOMCODE1, CR_CUSTOMCODE2, GHN.IS_SPLIT " : "") +
                    (glObj.CODE == "GARVOVAN"
                    ? ",GC1.[SAP_TEXT_CODE] SAP_TEXT_CODE_DR,GC2.[SAP_TEXT_CODE] SAP_TEXT_CODE_CR, SAP_INTERNAL_CODE " : "") +
                    (glObj.CODE == "APBS"
                    ? ", DRGLRemark,CRGLRemark, PayItemGroupCode " : "") +
                    (glObj.CODE == "ROCKET"
                    ? ", GC2.CONTROL CONTROL " : "") +
                    "FROM GLHEADER_NEW GHN " +
                    ((glObj.CODE == "EXCLITAS")
                    ? "LEFT JOIN GLCODE GC1 ON GHN.DRACCOUNT_ID = GC1.[ID] "
                    : "LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE ") +
                    ((glObj.CODE == "EXCLITAS")
                    ? "LEFT JOIN GLCODE GC2 ON GHN.CRACCOUNT_ID = GC2.[ID] "
                    : "LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE ") +
                    "WHERE   ALLOW_CODE IN ('CDAC') UNION ";

                // Swapped rows for MOSQ. The empty-string columns GLCODE, GLCodeDesc,
                // DEBIT_CREDIT, GLTYPE, LINE and LineDesc are present in every SELECT, and no
                // SELECT here fills them with data. Because UNION compares whole rows, these
                // constant columns never make two rows differ. IsSwap is what keeps a swapped row
                // apart from the unswapped copy of the same header row that the final SELECT
                // returns.
                strSql = strSql + @"SELECT CATEGORY,ALLOW_CODE,'true' as IsSwap, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc , " +
                    "DRCtr, CRCtr, DRProfit, CRProfit,DRBREAK,CRBREAK " +
                    (((glObj.CODE == "BS"))
                    ? ",DR_COSTCTR,CR_COSTCTR,FUNCTIONAL_AREA " : "") +
                    ((glObj.HasSubCode)
                    ? ", DRSubCodeID CRSubCodeID, CRSubCodeID DRSubCodeID, '' SubCodeID " : "") +
                    ((glObj.CODE == "SEA")
                    ? " ,CompanySplit " : "") +
                    ((glObj.CODE == "SMIT")
                    ? " ,[DESCRIPTION] PayItemDesc ,DR_EXCLUDE ,CR_EXCLUDE " : "") +
                    ((glObj.CODE == "RAKUTEN")
                    ? " ,WELFARE,REIMBURSE,BENEFIT,DEPOSIT " : "") +
                    ((glObj.CODE == "EXCLITAS")
                    ? ", '' GLCODE_COST_CENTRE , '' GLCODE_PROFIT_CENTRE , '' GLCODE_BUSINESS_AREA ,ISNULL(GHN.DR_CostCentre,'') GLCODE_DR_COST_CENTRE,ISNULL(GHN.CR_CostCentre,'') GLCODE_CR_COST_CENTRE,ISNULL(GC1.PROFIT_CENTRE,'') GLCODE_DR_PROFIT_CENTRE,ISNULL(GC2.PROFIT_CENTRE,'') GLCODE_CR_PROFIT_CENTRE,ISNULL(GC1.BUSINESS_AREA,'') GLCODE_DR_BUSINESS_AREA,ISNULL(GC2.BUSINESS_AREA,'') GLCODE_CR_BUSINESS_AREA " : "") +
                     (glObj.CODE == "RES"
                    ? ", TRANSFER,DEP_MAPCODE " : "") +
                    (glObj.CODE == "DMES"
                    ? ", DR_VENDOR_CODE,CR_VENDOR_CODE,DRLineID,CRLineID " : "") +
                    (glObj.CODE == "PLPP"
                    ? ", GC1.SEQ DEBIT_SEQ , GC2.SEQ CREDIT_SEQ " : "") +
                    (glObj.CODE == "SASS"
                    ? ", GC1.IS_SPLIT IS_DEBIT_SPLIT , GC2.IS_SPLIT IS_CREDIT_SPLIT , GHN.DESCRIPTION PAYCODE_DESCRIPTION " : "") +
                    (glObj.CODE == "GEPL"
                    ? ", GC1.CUSTOM_FIELD CR_GL_INTERNAL_ID, GC2.CUSTOM_FIELD DR_GL_INTERNAL_ID " : "") +
                    (glObj.CODE == "TSA_SAP"
                    ? ", GC1.CUSTOM_FIELD CR_PROFIT_CENTER, GC2.CUSTOM_FIELD DR_PROFIT_CENTER " : "") +
                    (glObj.CODE == "WICA"
                    ? ", GC1.CUSTOM_FIELD CR_ACCOUNT_TYPE, GC2.CUSTOM_FIELD DR_ACCOUNT_TYPE " : "") +
                    (glObj.CODE == "WLE"
                    ? ", DR_CUSTOMCODE1, DR_CUSTOMCODE2,  CR_CUSTOMCODE1, CR_CUSTOMCODE2, GHN.IS_SPLIT " : "") +
                    (glObj.CODE == "GARVOVAN"
                    ? ",GC1.[SAP_TEXT_CODE] SAP_TEXT_CODE_DR,GC2.[SAP_TEXT_CODE] SAP_TEXT_CODE_CR, SAP_INTERNAL_CODE " : "") +
                    (glObj.CODE == "APBS"
                    ? ", DRGLRemark,CRGLRemark, PayItemGroupCode " : "") +
                    (glObj.CODE == "ROCKET"
                    ? ", GC2.CONTROL CONTROL " : "") +
                    "FROM GLHEADER_NEW GHN " +
                    ((glObj.CODE == "EXCLITAS")
                    ? "LEFT JOIN GLCODE GC1 ON GHN.DRACCOUNT_ID = GC1.[ID] "
                    : "LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE ") +
                    ((glObj.CODE == "EXCLITAS")
                    ? "LEFT JOIN GLCODE GC2 ON GHN.CRACCOUNT_ID = GC2.[ID] "
                    : "LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE ") +
                    "WHERE   ALLOW_CODE IN ('MOSQ') UNION ";

                // Swapped rows for SINDA. For GEPL, TSA_SAP and WICA, the swapped branches read
                // GC1.CUSTOM_FIELD under a CR_ name and GC2.CUSTOM_FIELD under a DR_ name. The
                // final branch does the reverse, reading GC1 under DR_ and GC2 under CR_. Since
                // GC1 is the stored debit account, the CR_ label in these rows follows the
                // reversed sides. ROCKET likewise reads GC2.CONTROL here, the stored credit
                // account's value, and GC1.CONTROL in the final branch.
                strSql = strSql + @"SELECT CATEGORY,ALLOW_CODE,'true' as IsSwap, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc , " +
                    "DRCtr, CRCtr, DRProfit, CRProfit,DRBREAK,CRBREAK " +
                    (((glObj.CODE == "BS"))
                    ? ",DR_COSTCTR,CR_COSTCTR,FUNCTIONAL_AREA " : "") +
                    ((glObj.HasSubCode)
                    ? ", DRSubCodeID CRSubCodeID, CRSubCodeID DRSubCodeID, '' SubCodeID " : "") +
                    ((glObj.CODE == "SEA")
                    ? " ,CompanySplit " : "") +
                    ((glObj.CODE == "SMIT")
                    ? " ,[DESCRIPTION] PayItemDesc ,DR_EXCLUDE ,CR_EXCLUDE " : "") +
                    ((glObj.CODE == "RAKUTEN")
                    ? " ,WELFARE,REIMBURSE,BENEFIT,DEPOSIT " : "") +
                    ((glObj.CODE == "EXCLITAS")
                    ? ", '' GLCODE_COST_CENTRE , '' GLCODE_PROFIT_CENTRE , '' GLCODE_BUSINESS_AREA ,ISNULL(GHN.DR_CostCentre,'') GLCODE_DR_COST_CENTRE,ISNULL(GHN.CR_CostCentre,'') GLCODE_CR_COST_CENTRE,ISNULL(GC1.PROFIT_CENTRE,'') GLCODE_DR_PROFIT_CENTRE,ISNULL(GC2.PROFIT_CENTRE,'') GLCODE_CR_PROFIT_CENTRE,ISNULL(GC1.BUSINESS_AREA,'') GLCODE_DR_BUSINESS_AREA,ISNULL(GC2.BUSINESS_AREA,'') GLCODE_CR_BUSINESS_AREA " : "") +
                     (glObj.CODE == "RES"
                    ? ", TRANSFER,DEP_MAPCODE " : "") +
                    (glObj.CODE == "DMES"
                    ? ", DR_VENDOR_CODE,CR_VENDOR_CODE,DRLineID,CRLineID " : "") +
                    (glObj.CODE == "PLPP"
                    ? ", GC1.SEQ DEBIT_SEQ , GC2.SEQ CREDIT_SEQ " : "") +
                    (glObj.CODE == "SASS"
                    ? ", GC1.IS_SPLIT IS_DEBIT_SPLIT , GC2.IS_SPLIT IS_CREDIT_SPLIT , GHN.DESCRIPTION PAYCODE_DESCRIPTION " : "") +
                    (glObj.CODE == "GEPL"
                    ? ", GC1.CUSTOM_FIELD CR_GL_INTERNAL_ID, GC2.CUSTOM_FIELD DR_GL_INTERNAL_ID " : "") +
                    (glObj.CODE == "TSA_SAP"
                    ? ", GC1.CUSTOM_FIELD CR_PROFIT_CENTER, GC2.CUSTOM_FIELD DR_PROFIT_CENTER " : "") +
                    (glObj.CODE == "WICA"
                    ? ", GC1.CUSTOM_FIELD CR_ACCOUNT_TYPE, GC2.CUSTOM_FIELD DR_ACCOUNT_TYPE " : "") +
                    (glObj.CODE == "WLE"
                    ? ", DR_CUSTOMCODE1, DR_CUSTOMCODE2,  CR_CUSTOMCODE1, CR_CUSTOMCODE2, GHN.IS_SPLIT " : "") +
                    (glObj.CODE == "GARVOVAN"
                    ? ",GC1.[SAP_TEXT_CODE] SAP_TEXT_CODE_DR,GC2.[SAP_TEXT_CODE] SAP_TEXT_CODE_CR, SAP_INTERNAL_CODE " : "") +
                    (glObj.CODE == "APBS"
                    ? ", DRGLRemark,CRGLRemark, PayItemGroupCode " : "") +
                    (glObj.CODE == "ROCKET"
                    ? ", GC2.CONTROL CONTROL " : "") +
                    "FROM GLHEADER_NEW GHN " +
                    ((glObj.CODE == "EXCLITAS")
                    ? "LEFT JOIN GLCODE GC1 ON GHN.DRACCOUNT_ID = GC1.[ID] "
                    : "LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE ") +
                    ((glObj.CODE == "EXCLITAS")
                    ? "LEFT JOIN GLCODE GC2 ON GHN.CRACCOUNT_ID = GC2.[ID] "
                    : "LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE ") +
                    "WHERE   ALLOW_CODE IN ('SINDA') UNION ";

                // Swapped rows for EUCF, the last filtered branch of this shape. The literal
                // closes with ')' and the next piece begins with 'UNION' with no space between.
                // The parenthesis ends the token, so the text still parses. Only the unswapped
                // SELECT follows from here. A new pay item to be reversed belongs in a branch
                // added before it, with its own trailing UNION and with the same fragments in the
                // same order as the other branches.
                strSql = strSql + @"SELECT CATEGORY,ALLOW_CODE,'true' as IsSwap, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc , " +
                    "DRCtr, CRCtr, DRProfit, CRProfit,DRBREAK,CRBREAK " +
                    (((glObj.CODE == "BS"))
                    ? ",DR_COSTCTR,CR_COSTCTR,FUNCTIONAL_AREA " : "") +
                    ((glObj.HasSubCode)
                    ? ", DRSubCodeID CRSubCodeID, CRSubCodeID DRSubCodeID, '' SubCodeID " : "") +
                    ((glObj.CODE == "SEA")
                    ? " ,CompanySplit " : "") +
                    ((glObj.CODE == "SMIT")
                    ? " ,[DESCRIPTION] PayItemDesc ,DR_EXCLUDE ,CR_EXCLUDE " : "") +
                    ((glObj.CODE == "RAKUTEN")
                    ? " ,WELFARE,REIMBURSE,BENEFIT,DEPOSIT " : "") +
                    ((glObj.CODE == "EXCLITAS")
                    ? ", '' GLCODE_COST_CENTRE , '' GLCODE_PROFIT_CENTRE , '' GLCODE_BUSINESS_AREA ,ISNULL(GHN.DR_CostCentre,'') GLCODE_DR_COST_CENTRE,ISNULL(GHN.CR_CostCentre,'') GLCODE_CR_COST_CENTRE,ISNULL(GC1.PROFIT_CENTRE,'') GLCODE_DR_PROFIT_CENTRE,ISNULL(GC2.PROFIT_CENTRE,'') GLCODE_CR_PROFIT_CENTRE,ISNULL(GC1.BUSINESS_AREA,'') GLCODE_DR_BUSINESS_AREA,ISNULL(GC2.BUSINESS_AREA,'') GLCODE_CR_BUSINESS_AREA " : "") +
                     (glObj.CODE == "RES"
                    ? ", TRANSFER,DEP_MAPCODE " : "") +
                    (glObj.CODE == "DMES"
                    ? ", DR_VENDOR_CODE,CR_VENDOR_CODE,DRLineID,CRLineID " : "") +
                    (glObj.CODE == "PLPP"
                    ? ", GC1.SEQ DEBIT_SEQ , GC2.SEQ CREDIT_SEQ " : "") +
                    (glObj.CODE == "SASS"
                    ? ", GC1.IS_SPLIT IS_DEBIT_SPLIT , GC2.IS_SPLIT IS_CREDIT_SPLIT , GHN.DESCRIPTION PAYCODE_DESCRIPTION " : "") +
                    (glObj.CODE == "GEPL"
                    ? ", GC1.CUSTOM_FIELD CR_GL_INTERNAL_ID, GC2.CUSTOM_FIELD DR_GL_INTERNAL_ID " : "") +
                    (glObj.CODE == "TSA_SAP"
                    ? ", GC1.CUSTOM_FIELD CR_PROFIT_CENTER, GC2.CUSTOM_FIELD DR_PROFIT_CENTER " : "") +
                    (glObj.CODE == "WICA"
                    ? ", GC1.CUSTOM_FIELD CR_ACCOUNT_TYPE, GC2.CUSTOM_FIELD DR_ACCOUNT_TYPE " : "") +
                    (glObj.CODE == "WLE"
                    ? ", DR_CUSTOMCODE1, DR_CUSTOMCODE2,  CR_CUSTOMCODE1, CR_CUSTOMCODE2, GHN.IS_SPLIT " : "") +
                    (glObj.CODE == "GARVOVAN"
                    ? ",GC1.[SAP_TEXT_CODE] SAP_TEXT_CODE_DR,GC2.[SAP_TEXT_CODE] SAP_TEXT_CODE_CR, SAP_INTERNAL_CODE " : "") +
                    (glObj.CODE == "APBS"
                    ? ", DRGLRemark,CRGLRemark, PayItemGroupCode " : "") +
                    (glObj.CODE == "ROCKET"
                    ? ", GC2.CONTROL CONTROL " : "") +
                    "FROM GLHEADER_NEW GHN " +
                    ((glObj.CODE == "EXCLITAS")
                    ? "LEFT JOIN GLCODE GC1 ON GHN.DRACCOUNT_ID = GC1.[ID] "
                    : "LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE ") +
                    ((glObj.CODE == "EXCLITAS")
                    ? "LEFT JOIN GLCODE GC2 ON GHN.CRACCOUNT_ID = GC2.[ID] "
                    : "LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE ") +
                    "WHERE   ALLOW_CODE in ('EUCF')" + "UNION ";


                // Final SELECT of the first shape. It has no WHERE clause, so every GLHEADER_NEW
                // row comes back with accounts as stored and IsSwap 'false'. Pay items listed in
                // the branches above therefore appear twice, once reversed and once as stored, and
                // IsSwap keeps the two rows distinct under UNION. Here the ROCKET fragment comes
                // after EXCLITAS rather than last. Because only one code-tested fragment can fire,
                // a ROCKET row still has CONTROL right after the base and subcode columns, where
                // the swapped branches put it. This piece has no trailing UNION and closes the
                // text.
                strSql = strSql + @"SELECT CATEGORY,ALLOW_CODE,'false' as IsSwap, DR_ACCOUNT GLCODE_DR, GC1.[DESC] GLCODE_DR_DESC, GC1.GLTYPE GLCODE_DR_GLTYPE, CR_ACCOUNT GLCODE_CR, GC2.[DESC] GLCODE_CR_DESC, GC2.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc , " +
                       "DRCtr, CRCtr, DRProfit, CRProfit,DRBREAK,CRBREAK " +
                       (((glObj.CODE == "BS"))
                       ? ",DR_COSTCTR,CR_COSTCTR,FUNCTIONAL_AREA " : "") +
                       ((glObj.HasSubCode)
                       ? ", DRSubCodeID, CRSubCodeID, '' SubCodeID " : "") +
                       ((glObj.CODE == "SEA")
                       ? " ,CompanySplit " : "") +
                       ((glObj.CODE == "SMIT")
                       ? " ,[DESCRIPTION] PayItemDesc ,DR_EXCLUDE ,CR_EXCLUDE " : "") +
                       ((glObj.CODE == "RAKUTEN")
                       ? " ,WELFARE,REIMBURSE,BENEFIT,DEPOSIT " : "") +
                       ((glObj.CODE == "EXCLITAS")
                       ? ", '' GLCODE_COST_CENTRE , '' GLCODE_PROFIT_CENTRE , '' GLCODE_BUSINESS_AREA ,ISNULL(GHN.DR_CostCentre,'') GLCODE_DR_COST_CENTRE,ISNULL(GHN.CR_CostCentre,'') GLCODE_CR_COST_CENTRE,ISNULL(GC1.PROFIT_CENTRE,'') GLCODE_DR_PROFIT_CENTRE,ISNULL(GC2.PROFIT_CENTRE,'') GLCODE_CR_PROFIT_CENTRE,ISNULL(GC1.BUSINESS_AREA,'') GLCODE_DR_BUSINESS_AREA,ISNULL(GC2.BUSINESS_AREA,'') GLCODE_CR_BUSINESS_AREA " : "") +
                        (glObj.CODE == "ROCKET"
                       ? ", GC1.CONTROL CONTROL " : "") +
                        (glObj.CODE == "RES"
                       ? ", TRANSFER,DEP_MAPCODE " : "") +
                       (glObj.CODE == "DMES"
                       ? ", DR_VENDOR_CODE,CR_VENDOR_CODE,DRLineID,CRLineID " : "") +
                       (glObj.CODE == "PLPP"
                       ? ", GC1.SEQ DEBIT_SEQ , GC2.SEQ CREDIT_SEQ " : "") +
                       (glObj.CODE == "SASS"
                       ? ", GC1.IS_SPLIT IS_DEBIT_SPLIT , GC2.IS_SPLIT IS_CREDIT_SPLIT , GHN.DESCRIPTION PAYCODE_DESCRIPTION " : "") +
                       (glObj.CODE == "GEPL"
                       ? ", GC1.CUSTOM_FIELD DR_GL_INTERNAL_ID, GC2.CUSTOM_FIELD CR_GL_INTERNAL_ID " : "") +
                       (glObj.CODE == "TSA_SAP"
                       ? ", GC1.CUSTOM_FIELD DR_PROFIT_CENTER , GC2.CUSTOM_FIELD CR_PROFIT_CENTER " : "") +
                       (glObj.CODE == "WICA"
                       ? ", GC1.CUSTOM_FIELD DR_ACCOUNT_TYPE , GC2.CUSTOM_FIELD CR_ACCOUNT_TYPE " : "") +
                       (glObj.CODE == "WLE"
                       ? ", DR_CUSTOMCODE1, DR_CUSTOMCODE2,  CR_CUSTOMCODE1, CR_CUSTOMCODE2, GHN.IS_SPLIT " : "") +
                       (glObj.CODE == "GARVOVAN"
                       ? ",GC1.[SAP_TEXT_CODE] SAP_TEXT_CODE_DR,GC2.[SAP_TEXT_CODE] SAP_TEXT_CODE_CR, SAP_INTERNAL_CODE " : "") +
                       (glObj.CODE == "APBS"
                       ? ", DRGLRemark,CRGLRemark, PayItemGroupCode " : "") +
                       "FROM GLHEADER_NEW GHN " +
                       ((glObj.CODE == "EXCLITAS")
                       ? "LEFT JOIN GLCODE GC1 ON GHN.DRACCOUNT_ID = GC1.[ID] "
                       : "LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE ") +
                       ((glObj.CODE == "EXCLITAS")
                       ? "LEFT JOIN GLCODE GC2 ON GHN.CRACCOUNT_ID = GC2.[ID] "
                       : "LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE ");
            }
            else
            {

                // This shape is for clients with GL lines. DRLineDesc is looked up through
                // CRLineID and CRLineDesc through DRLineID, matching the swapped account columns.
                // DRBreak and CRBreak are left as stored. TOP 1 keeps each lookup a single value
                // even if GLLINE holds more than one row with the same ID; without ORDER BY, which
                // of those rows supplies the value is not fixed. A null or unmatched line ID
                // yields NULL rather than dropping the row. VOLCPFER is swapped only in this
                // shape. Column count is 23 base, plus 3 with HasSubCode, plus 3 for GARVOVAN.
                // GARVOVAN with customexcel adds 6 more, and GHOTEL or YORK with customexcel add
                // 9. Example: GARVOVAN with customexcel and HasSubCode gives 23 + 3 + 3 + 6 = 35
                // columns in every branch.
                strSql = @"SELECT CATEGORY,ALLOW_CODE,'true' as IsSwap, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc, " +
                "DRCtr, CRCtr, DRProfit, CRProfit, DRBreak, (SELECT TOP 1 [DESC] FROM GLLINE WHERE GLLINE.ID=GHN.CRLineID) DRLineDesc, CRBreak, (SELECT TOP 1 [DESC] FROM GLLINE WHERE GLLINE.ID=GHN.DRLineID) CRLineDesc " +
                ((glObj.HasSubCode)
                ? ", DRSubCodeID CRSubCodeID, CRSubCodeID DRSubCodeID, '' SubCodeID " : "") +
                ((glObj.CODE == "SEA")
                ? " ,CompanySplit " : "") +
                ((glObj.CODE == "SMIT")
                ? " ,[DESCRIPTION] PayItemDesc ,DR_EXCLUDE ,CR_EXCLUDE " : "") +
                ((glObj.CODE == "RAKUTEN")
                ? " ,WELFARE,REIMBURSE,BENEFIT,DEPOSIT " : "") +
                ((glObj.CODE == "EXCLITAS")
                ? ", '' GLCODE_COST_CENTRE , '' GLCODE_PROFIT_CENTRE , '' GLCODE_BUSINESS_AREA ,ISNULL(GHN.DR_CostCentre,'') GLCODE_DR_COST_CENTRE,ISNULL(GHN.CR_CostCentre,'') GLCODE_CR_COST_CENTRE,ISNULL(GC1.PROFIT_CENTRE,'') GLCODE_DR_PROFIT_CENTRE,ISNULL(GC2.PROFIT_CENTRE,'') GLCODE_CR_PROFIT_CENTRE,ISNULL(GC1.BUSINESS_AREA,'') GLCODE_DR_BUSINESS_AREA,ISNULL(GC2.BUSINESS_AREA,'') GLCODE_CR_BUSINESS_AREA " : "") +
                 (glObj.CODE == "RES" 
                ? ", TRANSFER,DEP_MAPCODE " : "") +
                (glObj.CODE == "DMES"
                ? ", DR_VENDOR_CODE,CR_VENDOR_CODE,DRLineID,CRLineID " : "") +
                (glObj.CODE == "PLPP"
                ? ", GC1.SEQ DEBIT_SEQ , GC2.SEQ CREDIT_SEQ " : "") +
                (glObj.CODE == "SASS"
                ? ", GC1.IS_SPLIT IS_DEBIT_SPLIT , GC2.IS_SPLIT IS_CREDIT_SPLIT , GHN.DESCRIPTION PAYCODE_DESCRIPTION " : "") +
                (glObj.CODE == "GEPL"
                ? ", GC1.CUSTOM_FIELD CR_GL_INTERNAL_ID, GC2.CUSTOM_FIELD DR_GL_INTERNAL_ID " : "") +
                (glObj.CODE == "TSA_SAP"
                ? ", GC1.CUSTOM_FIELD CR_PROFIT_CENTER , GC2.CUSTOM_FIELD DR_PROFIT_CENTER " : "") +
                (glObj.CODE == "WICA"
                ? ", GC1.CUSTOM_FIELD CR_ACCOUNT_TYPE , GC2.CUSTOM_FIELD DR_ACCOUNT_TYPE " : "") +
                (glObj.CODE == "WLE"
                ? ", DR_CUSTOMCODE1, DR_CUSTOMCODE2,  CR_CUSTOMCODE1, CR_CUSTOMCODE2, GHN.IS_SPLIT " : "") +
                (glObj.CODE == "GARVOVAN"
                ? ",GC1.[SAP_TEXT_CODE] SAP_TEXT_CODE_DR,GC2.[SAP_TEXT_CODE] SAP_TEXT_CODE_CR, SAP_INTERNAL_CODE " : "") +
                ((glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                ? ",'' LineSorting,(SELECT TOP 1 Report_Sorting FROM GLLINE WHERE GLLINE.ID=GHN.DRLineID) DRLineSorting,(SELECT TOP 1 Report_Sorting FROM GLLINE WHERE GLLINE.ID=GHN.CRLineID) CRLineSorting ,'' LineID,ISNULL(GHN.DRLineID,'') DRLineID,ISNULL(GHN.CRLineID,'') CRLineID " : "") +
                ((((glObj.CODE == "GHOTEL") || (glObj.CODE == "YORK")) && glObj.CustomGLReportType == "customexcel")
                ? ",'' REPORT_GROUP,(SELECT TOP 1 REPORT_GROUP FROM GLLINE WHERE GLLINE.ID = GHN.DRLineID) DRLineGROUP,(SELECT TOP 1 REPORT_GROUP FROM GLLINE WHERE GLLINE.ID = GHN.CRLineID) CRLineGROUP ,'' REPORT_ORDER,(SELECT TOP 1 REPORT_ORDER FROM GLLINE WHERE GLLINE.ID = GHN.DRLineID) DRLineORDER,(SELECT TOP 1 REPORT_ORDER FROM GLLINE WHERE GLLINE.ID = GHN.CRLineID) CRLineORDER ,'' LineID,ISNULL(GHN.DRLineID, '') DRLineID,ISNULL(GHN.CRLineID, '') CRLineID " : "") +
                (glObj.CODE == "APBS"
                ? ", DRGLRemark,CRGLRemark, PayItemGroupCode " : "") +
                (glObj.CODE == "ROCKET"
                ? ", GC2.CONTROL CONTROL " : "") +
                "FROM GLHEADER_NEW GHN " +
                ((glObj.CODE == "EXCLITAS")
                ? "LEFT JOIN GLCODE GC1 ON GHN.DRACCOUNT_ID = GC1.[ID] "
                : "LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE ") +
                ((glObj.CODE == "EXCLITAS")
                ? "LEFT JOIN GLCODE GC2 ON GHN.CRACCOUNT_ID = GC2.[ID] "
                : "LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE ") +
                "WHERE   ALLOW_CODE in ('CPFER','JKNER','VOLCPFER')" + "UNION ";

                // Swapped rows for CPFEE, JKNEE and VOLCPFEE in the GL-line shape. The two GLLINE
                // subqueries are correlated: each is evaluated for every header row and looks up
                // the line ID stored on the opposite side. In this shape JKNEE is listed only
                // here, since the SDF branch below lists SDF alone. The de-duplication that merged
                // repeated JKNEE rows in the first shape therefore has nothing to merge between
                // branches in this one.
                strSql = strSql + @"SELECT CATEGORY,ALLOW_CODE,'true' as IsSwap, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc, " +
                "DRCtr, CRCtr, DRProfit, CRProfit , DRBreak, (SELECT TOP 1 [DESC] FROM GLLINE WHERE GLLINE.ID=GHN.CRLineID) DRLineDesc, CRBreak, (SELECT TOP 1 [DESC] FROM GLLINE WHERE GLLINE.ID=GHN.DRLineID) CRLineDesc " +
                ((glObj.HasSubCode)
                ? ", DRSubCodeID CRSubCodeID, CRSubCodeID DRSubCodeID, '' SubCodeID " : "") +
                ((glObj.CODE == "SEA")
                ? " ,CompanySplit " : "") +
                ((glObj.CODE == "SMIT")
                ? " ,[DESCRIPTION] PayItemDesc ,DR_EXCLUDE ,CR_EXCLUDE " : "") +
                ((glObj.CODE == "RAKUTEN")
                ? " ,WELFARE,REIMBURSE,BENEFIT,DEPOSIT " : "") +
                ((glObj.CODE == "EXCLITAS")
                ? ", '' GLCODE_COST_CENTRE , '' GLCODE_PROFIT_CENTRE , '' GLCODE_BUSINESS_AREA ,ISNULL(GHN.DR_CostCentre,'') GLCODE_DR_COST_CENTRE,ISNULL(GHN.CR_CostCentre,'') GLCODE_CR_COST_CENTRE,ISNULL(GC1.PROFIT_CENTRE,'') GLCODE_DR_PROFIT_CENTRE,ISNULL(GC2.PROFIT_CENTRE,'') GLCODE_CR_PROFIT_CENTRE,ISNULL(GC1.BUSINESS_AREA,'') GLCODE_DR_BUSINESS_AREA,ISNULL(GC2.BUSINESS_AREA,'') GLCODE_CR_BUSINESS_AREA " : "") +
                 (glObj.CODE == "RES" 
                ? ", TRANSFER,DEP_MAPCODE " : "") +
                (glObj.CODE == "DMES"
                ? ", DR_VENDOR_CODE,CR_VENDOR_CODE,DRLineID,CRLineID " : "") +
                (glObj.CODE == "PLPP"
                ? ", GC1.SEQ DEBIT_SEQ , GC2.SEQ CREDIT_SEQ " : "") +
                (glObj.CODE == "SASS"
                ? ", GC1.IS_SPLIT IS_DEBIT_SPLIT , GC2.IS_SPLIT IS_CREDIT_SPLIT , GHN.DESCRIPTION PAYCODE_DESCRIPTION " : "") +
                (glObj.CODE == "GEPL"
                ? ", GC1.CUSTOM_FIELD CR_GL_INTERNAL_ID, GC2.CUSTOM_FIELD DR_GL_INTERNAL_ID " : "") +
                (glObj.CODE == "TSA_SAP"
                ? ", GC1.CUSTOM_FIELD CR_PROFIT_CENTER , GC2.CUSTOM_FIELD DR_PROFIT_CENTER " : "") +
                (glObj.CODE == "WICA"
                ? ", GC1.CUSTOM_FIELD CR_ACCOUNT_TYPE , GC2.CUSTOM_FIELD DR_ACCOUNT_TYPE " : "") +
                (glObj.CODE == "WLE"
                ? ", DR_CUSTOMCODE1, DR_CUSTOMCODE2,  CR_CUSTOMCODE1, CR_CUSTOMCODE2, GHN.IS_SPLIT " : "") +
                (glObj.CODE == "GARVOVAN"
                ? ",GC1.[SAP_TEXT_CODE] SAP_TEXT_CODE_DR,GC2.[SAP_TEXT_CODE] SAP_TEXT_CODE_CR, SAP_INTERNAL_CODE " : "") +
                ((glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                ? ",'' LineSorting,(SELECT TOP 1 Report_Sorting FROM GLLINE WHERE GLLINE.ID=GHN.DRLineID) DRLineSorting,(SELECT TOP 1 Report_Sorting FROM GLLINE WHERE GLLINE.ID=GHN.CRLineID) CRLineSorting,'' LineID,ISNULL(GHN.DRLineID,'') DRLineID,ISNULL(GHN.CRLineID,'') CRLineID " : "") +
                ((((glObj.CODE == "GHOTEL") || (glObj.CODE == "YORK")) && glObj.CustomGLReportType == "customexcel")
                ? ",'' REPORT_GROUP,(SELECT TOP 1 REPORT_GROUP FROM GLLINE WHERE GLLINE.ID = GHN.DRLineID) DRLineGROUP,(SELECT TOP 1 REPORT_GROUP FROM GLLINE WHERE GLLINE.ID = GHN.CRLineID) CRLineGROUP ,'' REPORT_ORDER,(SELECT TOP 1 REPORT_ORDER FROM GLLINE WHERE GLLINE.ID = GHN.DRLineID) DRLineORDER,(SELECT TOP 1 REPORT_ORDER FROM GLLINE WHERE GLLINE.ID = GHN.CRLineID) CRLineORDER ,'' LineID,ISNULL(GHN.DRLineID, '') DRLineID,ISNULL(GHN.CRLineID, '') CRLineID " : "") +
                (glObj.CODE == "APBS"
                ? ", DRGLRemark,CRGLRemark, PayItemGroupCode " : "") +
                (glObj.CODE == "ROCKET"
                ? ", GC2.CONTROL CONTROL " : "") +
                "FROM GLHEADER_NEW GHN " +
                ((glObj.CODE == "EXCLITAS")
                ? "LEFT JOIN GLCODE GC1 ON GHN.DRACCOUNT_ID = GC1.[ID] "
                : "LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE ") +
                ((glObj.CODE == "EXCLITAS")
                ? "LEFT JOIN GLCODE GC2 ON GHN.CRACCOUNT_ID = GC2.[ID] "
                : "LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE ") +
                "WHERE   ALLOW_CODE IN ('CPFEE','JKNEE','VOLCPFEE') UNION ";

                // Swapped rows for SDF alone. In the first shape, DRBREAK and CRBREAK sit side by
                // side at columns 20 and 21. This shape interleaves them with the line
                // descriptions: DRBreak, DRLineDesc, CRBreak and CRLineDesc at columns 20 to 23. A
                // caller that reads columns by index rather than by name finds different data at
                // the same index depending on which shape was chosen.
                strSql = strSql + @"SELECT CATEGORY,ALLOW_CODE,'true' as IsSwap, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc, " +
                "DRCtr, CRCtr, DRProfit, CRProfit ,DRBreak, (SELECT TOP 1 [DESC] FROM GLLINE WHERE GLLINE.ID=GHN.CRLineID) DRLineDesc, CRBreak, (SELECT TOP 1 [DESC] FROM GLLINE WHERE GLLINE.ID=GHN.DRLineID) CRLineDesc " +
                ((glObj.HasSubCode)
                ? ", DRSubCodeID CRSubCodeID, CRSubCodeID DRSubCodeID, '' SubCodeID " : "") +
                ((glObj.CODE == "SEA")
                ? " ,CompanySplit " : "") +
                ((glObj.CODE == "SMIT")
                ? " ,[DESCRIPTION] PayItemDesc ,DR_EXCLUDE ,CR_EXCLUDE " : "") +
                ((glObj.CODE == "RAKUTEN")
                ? " ,WELFARE,REIMBURSE,BENEFIT,DEPOSIT " : "") +
                ((glObj.CODE == "EXCLITAS")
                ? ", '' GLCODE_COST_CENTRE , '' GLCODE_PROFIT_CENTRE , '' GLCODE_BUSINESS_AREA ,ISNULL(GHN.DR_CostCentre,'') GLCODE_DR_COST_CENTRE,ISNULL(GHN.CR_CostCentre,'') GLCODE_CR_COST_CENTRE,ISNULL(GC1.PROFIT_CENTRE,'') GLCODE_DR_PROFIT_CENTRE,ISNULL(GC2.PROFIT_CENTRE,'') GLCODE_CR_PROFIT_CENTRE,ISNULL(GC1.BUSINESS_AREA,'') GLCODE_DR_BUSINESS_AREA,ISNULL(GC2.BUSINESS_AREA,'') GLCODE_CR_BUSINESS_AREA " : "") +
                 (glObj.CODE == "RES" 
                ? ", TRANSFER,DEP_MAPCODE " : "") +
                (glObj.CODE == "DMES"
                ? ", DR_VENDOR_CODE,CR_VENDOR_CODE,DRLineID,CRLineID " : "") +
                (glObj.CODE == "PLPP"
                ? ", GC1.SEQ DEBIT_SEQ , GC2.SEQ CREDIT_SEQ " : "") +
                (glObj.CODE == "SASS"
                ? ", GC1.IS_SPLIT IS_DEBIT_SPLIT , GC2.IS_SPLIT IS_CREDIT_SPLIT , GHN.DESCRIPTION PAYCODE_DESCRIPTION " : "") +

                (glObj.CODE == "GEPL"
                ? ", GC1.CUSTOM_FIELD CR_GL_INTERNAL_ID, GC2.CUSTOM_FIELD DR_GL_INTERNAL_ID " : "") +
                (glObj.CODE == "TSA_SAP"
                ? ", GC1.CUSTOM_FIELD CR_PROFIT_CENTER , GC2.CUSTOM_FIELD DR_PROFIT_CENTER " : "") +
                (glObj.CODE == "WICA"
                ? ", GC1.CUSTOM_FIELD CR_ACCOUNT_TYPE , GC2.CUSTOM_FIELD DR_ACCOUNT_TYPE " : "") +
                (glObj.CODE == "WLE"
                ? ", DR_CUSTOMCODE1, DR_CUSTOMCODE2,  CR_CUSTOMCODE1, CR_CUSTOMCODE2, GHN.IS_SPLIT " : "") +
                (glObj.CODE == "GARVOVAN"
                ? ",GC1.[SAP_TEXT_CODE] SAP_TEXT_CODE_DR,GC2.[SAP_TEXT_CODE] SAP_TEXT_CODE_CR, SAP_INTERNAL_CODE " : "") +
                ((glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                ? ",'' LineSorting,(SELECT TOP 1 Report_Sorting FROM GLLINE WHERE GLLINE.ID=GHN.DRLineID) DRLineSorting,(SELECT TOP 1 Report_Sorting FROM GLLINE WHERE GLLINE.ID=GHN.CRLineID) CRLineSorting,'' LineID,ISNULL(GHN.DRLineID,'') DRLineID,ISNULL(GHN.CRLineID,'') CRLineID " : "") +
                ((((glObj.CODE == "GHOTEL") || (glObj.CODE == "YORK")) && glObj.CustomGLReportType == "customexcel")
                ? ",'' REPORT_GROUP,(SELECT TOP 1 REPORT_GROUP FROM GLLINE WHERE GLLINE.ID = GHN.DRLineID) DRLineGROUP,(SELECT TOP 1 REPORT_GROUP FROM GLLINE WHERE GLLINE.ID = GHN.CRLineID) CRLineGROUP ,'' REPORT_ORDER,(SELECT TOP 1 REPORT_ORDER FROM GLLINE WHERE GLLINE.ID = GHN.DRLineID) DRLineORDER,(SELECT TOP 1 REPORT_ORDER FROM GLLINE WHERE GLLINE.ID = GHN.CRLineID) CRLineORDER ,'' LineID,ISNULL(GHN.DRLineID, '') DRLineID,ISNULL(GHN.CRLineID, '') CRLineID " : "") +
                (glObj.CODE == "APBS"
                ? ", DRGLRemark,CRGLRemark, PayItemGroupCode " : "") +
                (glObj.CODE == "ROCKET"
                ? ", GC2.CONTROL CONTROL " : "") +
                "FROM GLHEADER_NEW GHN " +
                ((glObj.CODE == "EXCLITAS")
                ? "LEFT JOIN GLCODE GC1 ON GHN.DRACCOUNT_ID = GC1.[ID] "
                : "LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE ") +
                ((glObj.CODE == "EXCLITAS")
                ? "LEFT JOIN GLCODE GC2 ON GHN.CRACCOUNT_ID = GC2.[ID] "
                : "LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE ") +
                "WHERE   ALLOW_CODE IN ('SDF') UNION ";

                // Swapped rows for FWL, matched with = instead of IN. With a single value both
                // forms select the same rows. This is the only branch in either shape written this
                // way, so adding a second item here needs the IN form with a list. As in every
                // filtered branch, a header row with a NULL ALLOW_CODE matches nothing and appears
                // only once, from the final unswapped SELECT.
                strSql = strSql + @"SELECT CATEGORY,ALLOW_CODE,'true' as IsSwap, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc, " +
                "DRCtr, CRCtr, DRProfit, CRProfit ,DRBreak, (SELECT TOP 1 [DESC] FROM GLLINE WHERE GLLINE.ID=GHN.CRLineID) DRLineDesc, CRBreak, (SELECT TOP 1 [DESC] FROM GLLINE WHERE GLLINE.ID=GHN.DRLineID) CRLineDesc " +
                ((glObj.HasSubCode)
                ? ", DRSubCodeID CRSubCodeID, CRSubCodeID DRSubCodeID, '' SubCodeID " : "") +
                ((glObj.CODE == "SEA")
                ? " ,CompanySplit " : "") +
                ((glObj.CODE == "SMIT")
                ? " ,[DESCRIPTION] PayItemDesc ,DR_EXCLUDE ,CR_EXCLUDE " : "") +
                ((glObj.CODE == "RAKUTEN")
                ? " ,WELFARE,REIMBURSE,BENEFIT,DEPOSIT " : "") +
                ((glObj.CODE == "EXCLITAS")
                ? ", '' GLCODE_COST_CENTRE , '' GLCODE_PROFIT_CENTRE , '' GLCODE_BUSINESS_AREA ,ISNULL(GHN.DR_CostCentre,'') GLCODE_DR_COST_CENTRE,ISNULL(GHN.CR_CostCentre,'') GLCODE_CR_COST_CENTRE,ISNULL(GC1.PROFIT_CENTRE,'') GLCODE_DR_PROFIT_CENTRE,ISNULL(GC2.PROFIT_CENTRE,'') GLCODE_CR_PROFIT_CENTRE,ISNULL(GC1.BUSINESS_AREA,'') GLCODE_DR_BUSINESS_AREA,ISNULL(GC2.BUSINESS_AREA,'') GLCODE_CR_BUSINESS_AREA " : "") +
                 (glObj.CODE == "RES" 
                ? ", TRANSFER,DEP_MAPCODE " : "") +
                (glObj.CODE == "DMES"
                ? ", DR_VENDOR_CODE,CR_VENDOR_CODE,DRLineID,CRLineID " : "") +
                (glObj.CODE == "PLPP"
                ? ", GC1.SEQ DEBIT_SEQ , GC2.SEQ CREDIT_SEQ " : "") +
                (glObj.CODE == "SASS"
                ? ", GC1.IS_SPLIT IS_DEBIT_SPLIT , GC2.IS_SPLIT IS_CREDIT_SPLIT , GHN.DESCRIPTION PAYCODE_DESCRIPTION " : "") +
                (glObj.CODE == "GEPL"
                ? ", GC1.CUSTOM_FIELD CR_GL_INTERNAL_ID, GC2.CUSTOM_FIELD DR_GL_INTERNAL_ID " : "") +
                (glObj.CODE == "TSA_SAP"
                ? ", GC1.CUSTOM_FIELD CR_PROFIT_CENTER , GC2.CUSTOM_FIELD DR_PROFIT_CENTER " : "") +
                (glObj.CODE == "WICA"
                ? ", GC1.CUSTOM_FIELD CR_ACCOUNT_TYPE , GC2.CUSTOM_FIELD DR_ACCOUNT_TYPE " : "") +
                (glObj.CODE == "WLE"
                ? ", DR_CUSTOMCODE1, DR_CUSTOMCODE2,  CR_CUSTOMCODE1, CR_CUSTOMCODE2, GHN.IS_SPLIT " : "") +
                (glObj.CODE == "GARVOVAN"
                ? ",GC1.[SAP_TEXT_CODE] SAP_TEXT_CODE_DR,GC2.[SAP_TEXT_CODE] SAP_TEXT_CODE_CR, SAP_INTERNAL_CODE " : "") +
                ((glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                ? ",'' LineSorting,(SELECT TOP 1 Report_Sorting FROM GLLINE WHERE GLLINE.ID=GHN.DRLineID) DRLineSorting,(SELECT TOP 1 Report_Sorting FROM GLLINE WHERE GLLINE.ID=GHN.CRLineID) CRLineSorting,'' LineID,ISNULL(GHN.DRLineID,'') DRLineID,ISNULL(GHN.CRLineID,'') CRLineID " : "") +
                ((((glObj.CODE == "GHOTEL") || (glObj.CODE == "YORK")) && glObj.CustomGLReportType == "customexcel")
                ? ",'' REPORT_GROUP,(SELECT TOP 1 REPORT_GROUP FROM GLLINE WHERE GLLINE.ID = GHN.DRLineID) DRLineGROUP,(SELECT TOP 1 REPORT_GROUP FROM GLLINE WHERE GLLINE.ID = GHN.CRLineID) CRLineGROUP ,'' REPORT_ORDER,(SELECT TOP 1 REPORT_ORDER FROM GLLINE WHERE GLLINE.ID = GHN.DRLineID) DRLineORDER,(SELECT TOP 1 REPORT_ORDER FROM GLLINE WHERE GLLINE.ID = GHN.CRLineID) CRLineORDER ,'' LineID,ISNULL(GHN.DRLineID, '') DRLineID,ISNULL(GHN.CRLineID, '') CRLineID " : "") +
                (glObj.CODE == "APBS"
                ? ", DRGLRemark,CRGLRemark, PayItemGroupCode " : "") +
                (glObj.CODE == "ROCKET"
                ? ", GC2.CONTROL CONTROL " : "") +
                "FROM GLHEADER_NEW GHN " +
                ((glObj.CODE == "EXCLITAS")
                ? "LEFT JOIN GLCODE GC1 ON GHN.DRACCOUNT_ID = GC1.[ID] "
                : "LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE ") +
                ((glObj.CODE == "EXCLITAS")
                ? "LEFT JOIN GLCODE GC2 ON GHN.CRACCOUNT_ID = GC2.[ID] "
                : "LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE ") +
                "WHERE   ALLOW_CODE = 'FWL' UNION ";

                // Swapped rows for CDAC. For GARVOVAN with customexcel, the sorting lookups and ID
                // columns are not reversed in any branch. DRLineSorting reads GLLINE through
                // DRLineID, CRLineSorting through CRLineID, and DRLineID and CRLineID are returned
                // as stored. Only the descriptions follow the reversal. For GARVOVAN both of its
                // fragments fire together, adding 3 and then 6 columns in that order.
                strSql = strSql + @"SELECT CATEGORY,ALLOW_CODE,'true' as IsSwap,  CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc, " +
                "DRCtr, CRCtr, DRProfit, CRProfit ,DRBreak, (SELECT TOP 1 [DESC] FROM GLLINE WHERE GLLINE.ID=GHN.CRLineID) DRLineDesc, CRBreak, (SELECT TOP 1 [DESC] FROM GLLINE WHERE GLLINE.ID=GHN.DRLineID) CRLineDesc " +
                ((glObj.HasSubCode)
                ? ", DRSubCodeID CRSubCodeID, CRSubCodeID DRSubCodeID, '' SubCodeID " : "") +
                ((glObj.CODE == "SEA")
                ? " ,CompanySplit " : "") +
                ((glObj.CODE == "SMIT")
                ? " ,[DESCRIPTION] PayItemDesc ,DR_EXCLUDE ,CR_EXCLUDE " : "") +
                ((glObj.CODE == "RAKUTEN")
                ? " ,WELFARE,REIMBURSE,BENEFIT,DEPOSIT " : "") +
                ((glObj.CODE == "EXCLITAS")
                ? ", '' GLCODE_COST_CENTRE , '' GLCODE_PROFIT_CENTRE , '' GLCODE_BUSINESS_AREA ,ISNULL(GHN.DR_CostCentre,'') GLCODE_DR_COST_CENTRE,ISNULL(GHN.CR_CostCentre,'') GLCODE_CR_COST_CENTRE,ISNULL(GC1.PROFIT_CENTRE,'') GLCODE_DR_PROFIT_CENTRE,ISNULL(GC2.PROFIT_CENTRE,'') GLCODE_CR_PROFIT_CENTRE,ISNULL(GC1.BUSINESS_AREA,'') GLCODE_DR_BUSINESS_AREA,ISNULL(GC2.BUSINESS_AREA,'') GLCODE_CR_BUSINESS_AREA " : "") +
                 (glObj.CODE == "RES" 
                ? ", TRANSFER,DEP_MAPCODE " : "") +
                (glObj.CODE == "DMES"
                ? ", DR_VENDOR_CODE,CR_VENDOR_CODE,DRLineID,CRLineID " : "") +
                (glObj.CODE == "PLPP"
                ? ", GC1.SEQ DEBIT_SEQ , GC2.SEQ CREDIT_SEQ " : "") +
                (glObj.CODE == "SASS"
                ? ", GC1.IS_SPLIT IS_DEBIT_SPLIT , GC2.IS_SPLIT IS_CREDIT_SPLIT , GHN.DESCRIPTION PAYCODE_DESCRIPTION " : "") +
                (glObj.CODE == "GEPL"
                ? ", GC1.CUSTOM_FIELD CR_GL_INTERNAL_ID, GC2.CUSTOM_FIELD DR_GL_INTERNAL_ID " : "") +
                (glObj.CODE == "TSA_SAP"
                ? ", GC1.CUSTOM_FIELD CR_PROFIT_CENTER , GC2.CUSTOM_FIELD DR_PROFIT_CENTER " : "") +
                (glObj.CODE == "WICA"
                ? ", GC1.CUSTOM_FIELD CR_ACCOUNT_TYPE , GC2.CUSTOM_FIELD DR_ACCOUNT_TYPE " : "") +
                (glObj.CODE == "WLE"
                ? ", DR_CUSTOMCODE1, DR_CUSTOMCODE2,  CR_CUSTOMCODE1, CR_CUSTOMCODE2, GHN.IS_SPLIT " : "") +
                (glObj.CODE == "GARVOVAN"
                ? ",GC1.[SAP_TEXT_CODE] SAP_TEXT_CODE_DR,GC2.[SAP_TEXT_CODE] SAP_TEXT_CODE_CR, SAP_INTERNAL_CODE " : "") +
                ((glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                ? ",'' LineSorting,(SELECT TOP 1 Report_Sorting FROM GLLINE WHERE GLLINE.ID=GHN.DRLineID) DRLineSorting,(SELECT TOP 1 Report_Sorting FROM GLLINE WHERE GLLINE.ID=GHN.CRLineID) CRLineSorting,'' LineID,ISNULL(GHN.DRLineID,'') DRLineID,ISNULL(GHN.CRLineID,'') CRLineID " : "") +
                ((((glObj.CODE == "GHOTEL") || (glObj.CODE == "YORK")) && glObj.CustomGLReportType == "customexcel")
                ? ",'' REPORT_GROUP,(SELECT TOP 1 REPORT_GROUP FROM GLLINE WHERE GLLINE.ID = GHN.DRLineID) DRLineGROUP,(SELECT TOP 1 REPORT_GROUP FROM GLLINE WHERE GLLINE.ID = GHN.CRLineID) CRLineGROUP ,'' REPORT_ORDER,(SELECT TOP 1 REPORT_ORDER FROM GLLINE WHERE GLLINE.ID = GHN.DRLineID) DRLineORDER,(SELECT TOP 1 REPORT_ORDER FROM GLLINE WHERE GLLINE.ID = GHN.CRLineID) CRLineORDER ,'' LineID,ISNULL(GHN.DRLineID, '') DRLineID,ISNULL(GHN.CRLineID, '') CRLineID " : "") +
                (glObj.CODE == "APBS"
                ? ", DRGLRemark,CRGLRemark, PayItemGroupCode " : "") +
                (glObj.CODE == "ROCKET"
                ? ", GC2.CONTROL CONTROL " : "") +
                "FROM GLHEADER_NEW GHN " +
                ((glObj.CODE == "EXCLITAS")
                ? "LEFT JOIN GLCODE GC1 ON GHN.DRACCOUNT_ID = GC1.[ID] "
                : "LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE ") +
                ((glObj.CODE == "EXCLITAS")
                ? "LEFT JOIN GLCODE GC2 ON GHN.CRACCOUNT_ID = GC2.[ID] "
                : "LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE ") +
                "WHERE   ALLOW_CODE IN ('CDAC') UNION ";

                // Swapped rows for MOSQ. For GHOTEL or YORK with customexcel, the fragment puts an
                // empty placeholder, REPORT_GROUP, REPORT_ORDER or LineID, before each DR and CR
                // pair. Group and order are read from GLLINE through the stored DRLineID and
                // CRLineID, so, like the sorting columns, they are not reversed. Each of the four
                // lookups is its own TOP 1 subquery, adding four correlated GLLINE lookups per
                // header row on top of the two for descriptions.
                strSql = strSql + @"SELECT CATEGORY,ALLOW_CODE,'true' as IsSwap, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc, " +
                "DRCtr, CRCtr, DRProfit, CRProfit ,DRBreak, (SELECT TOP 1 [DESC] FROM GLLINE WHERE GLLINE.ID=GHN.CRLineID) DRLineDesc, CRBreak, (SELECT TOP 1 [DESC] FROM GLLINE WHERE GLLINE.ID=GHN.DRLineID) CRLineDesc " +
                ((glObj.HasSubCode)
                ? ", DRSubCodeID CRSubCodeID, CRSubCodeID DRSubCodeID, '' SubCodeID " : "") +
                ((glObj.CODE == "SEA")
                ? " ,CompanySplit " : "") +
                ((glObj.CODE == "SMIT")
                ? " ,[DESCRIPTION] PayItemDesc ,DR_EXCLUDE ,CR_EXCLUDE " : "") +
                ((glObj.CODE == "RAKUTEN")
                ? " ,WELFARE,REIMBURSE,BENEFIT,DEPOSIT " : "") +
                ((glObj.CODE == "EXCLITAS")
                ? ", '' GLCODE_COST_CENTRE , '' GLCODE_PROFIT_CENTRE , '' GLCODE_BUSINESS_AREA ,ISNULL(GHN.DR_CostCentre,'') GLCODE_DR_COST_CENTRE,ISNULL(GHN.CR_CostCentre,'') GLCODE_CR_COST_CENTRE,ISNULL(GC1.PROFIT_CENTRE,'') GLCODE_DR_PROFIT_CENTRE,ISNULL(GC2.PROFIT_CENTRE,'') GLCODE_CR_PROFIT_CENTRE,ISNULL(GC1.BUSINESS_AREA,'') GLCODE_DR_BUSINESS_AREA,ISNULL(GC2.BUSINESS_AREA,'') GLCODE_CR_BUSINESS_AREA " : "") +
                 (glObj.CODE == "RES" 
                ? ", TRANSFER,DEP_MAPCODE " : "") +
                (glObj.CODE == "DMES"
                ? ", DR_VENDOR_CODE,CR_VENDOR_CODE,DRLineID,CRLineID " : "") +
                (glObj.CODE == "PLPP"
                ? ", GC1.SEQ DEBIT_SEQ , GC2.SEQ CREDIT_SEQ " : "") +
                (glObj.CODE == "SASS"
                ? ", GC1.IS_SPLIT IS_DEBIT_SPLIT , GC2.IS_SPLIT IS_CREDIT_SPLIT , GHN.DESCRIPTION PAYCODE_DESCRIPTION " : "") +
                (glObj.CODE == "GEPL"
                ? ", GC1.CUSTOM_FIELD CR_GL_INTERNAL_ID, GC2.CUSTOM_FIELD DR_GL_INTERNAL_ID " : "") +
                (glObj.CODE == "TSA_SAP"
                ? ", GC1.CUSTOM_FIELD CR_PROFIT_CENTER , GC2.CUSTOM_FIELD DR_PROFIT_CENTER " : "") +
                (glObj.CODE == "WICA"
                ? ", GC1.CUSTOM_FIELD CR_ACCOUNT_TYPE , GC2.CUSTOM_FIELD DR_ACCOUNT_TYPE " : "") +
                (glObj.CODE == "WLE"
                ? ", DR_CUSTOMCODE1, DR_CUSTOMCODE2,  CR_CUSTOMCODE1, CR_CUSTOMCODE2, GHN.IS_SPLIT " : "") +
                (glObj.CODE == "GARVOVAN"
                ? ",GC1.[SAP_TEXT_CODE] SAP_TEXT_CODE_DR,GC2.[SAP_TEXT_CODE] SAP_TEXT_CODE_CR, SAP_INTERNAL_CODE " : "") +
                ((glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                ? ",'' LineSorting,(SELECT TOP 1 Report_Sorting FROM GLLINE WHERE GLLINE.ID=GHN.DRLineID) DRLineSorting,(SELECT TOP 1 Report_Sorting FROM GLLINE WHERE GLLINE.ID=GHN.CRLineID) CRLineSorting,'' LineID,ISNULL(GHN.DRLineID,'') DRLineID,ISNULL(GHN.CRLineID,'') CRLineID " : "") +
                ((((glObj.CODE == "GHOTEL") || (glObj.CODE == "YORK")) && glObj.CustomGLReportType == "customexcel")
                ? ",'' REPORT_GROUP,(SELECT TOP 1 REPORT_GROUP FROM GLLINE WHERE GLLINE.ID = GHN.DRLineID) DRLineGROUP,(SELECT TOP 1 REPORT_GROUP FROM GLLINE WHERE GLLINE.ID = GHN.CRLineID) CRLineGROUP ,'' REPORT_ORDER,(SELECT TOP 1 REPORT_ORDER FROM GLLINE WHERE GLLINE.ID = GHN.DRLineID) DRLineORDER,(SELECT TOP 1 REPORT_ORDER FROM GLLINE WHERE GLLINE.ID = GHN.CRLineID) CRLineORDER ,'' LineID,ISNULL(GHN.DRLineID, '') DRLineID,ISNULL(GHN.CRLineID, '') CRLineID " : "") +
                (glObj.CODE == "APBS"
                ? ", DRGLRemark,CRGLRemark, PayItemGroupCode " : "") +
                (glObj.CODE == "ROCKET"
                ? ", GC2.CONTROL CONTROL " : "") +
                "FROM GLHEADER_NEW GHN " +
                ((glObj.CODE == "EXCLITAS")
                ? "LEFT JOIN GLCODE GC1 ON GHN.DRACCOUNT_ID = GC1.[ID] "
                : "LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE ") +
                ((glObj.CODE == "EXCLITAS")
                ? "LEFT JOIN GLCODE GC2 ON GHN.CRACCOUNT_ID = GC2.[ID] "
                : "LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE ") +
                "WHERE   ALLOW_CODE IN ('MOSQ') UNION ";

                // Swapped rows for SINDA. CustomGLReportType is compared with == against
                // "customexcel", an exact, case-sensitive match. Any other value, including null
                // or a different casing, adds none of the line sorting, group or order columns,
                // and the client gets only what its CODE fragment gives. GARVOVAN still gets its
                // three SAP columns either way, since that fragment tests CODE alone.
                strSql = strSql + @"SELECT CATEGORY,ALLOW_CODE,'true' as IsSwap, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc, " +
                "DRCtr, CRCtr, DRProfit, CRProfit ,DRBreak, (SELECT TOP 1 [DESC] FROM GLLINE WHERE GLLINE.ID=GHN.CRLineID) DRLineDesc, CRBreak, (SELECT TOP 1 [DESC] FROM GLLINE WHERE GLLINE.ID=GHN.DRLineID) CRLineDesc " +
                ((glObj.HasSubCode)
                ? ", DRSubCodeID CRSubCodeID, CRSubCodeID DRSubCodeID, '' SubCodeID " : "") +
                ((glObj.CODE == "SEA")
                ? " ,CompanySplit " : "") +
                ((glObj.CODE == "SMIT")
                ? " ,[DESCRIPTION] PayItemDesc ,DR_EXCLUDE ,CR_EXCLUDE " : "") +
                ((glObj.CODE == "RAKUTEN")
                ? " ,WELFARE,REIMBURSE,BENEFIT,DEPOSIT " : "") +
                ((glObj.CODE == "EXCLITAS")
                ? ", '' GLCODE_COST_CENTRE , '' GLCODE_PROFIT_CENTRE , '' GLCODE_BUSINESS_AREA ,ISNULL(GHN.DR_CostCentre,'') GLCODE_DR_COST_CENTRE,ISNULL(GHN.CR_CostCentre,'') GLCODE_CR_COST_CENTRE,ISNULL(GC1.PROFIT_CENTRE,'') GLCODE_DR_PROFIT_CENTRE,ISNULL(GC2.PROFIT_CENTRE,'') GLCODE_CR_PROFIT_CENTRE,ISNULL(GC1.BUSINESS_AREA,'') GLCODE_DR_BUSINESS_AREA,ISNULL(GC2.BUSINESS_AREA,'') GLCODE_CR_BUSINESS_AREA " : "") +
                 (glObj.CODE == "RES" 
                ? ", TRANSFER,DEP_MAPCODE " : "") +
                (glObj.CODE == "DMES"
                ? ", DR_VENDOR_CODE,CR_VENDOR_CODE,DRLineID,CRLineID " : "") +
                (glObj.CODE == "PLPP"
                ? ", GC1.SEQ DEBIT_SEQ , GC2.SEQ CREDIT_SEQ " : "") +
                (glObj.CODE == "SASS"
                ? ", GC1.IS_SPLIT IS_DEBIT_SPLIT , GC2.IS_SPLIT IS_CREDIT_SPLIT , GHN.DESCRIPTION PAYCODE_DESCRIPTION " : "") +
                (glObj.CODE == "GEPL"
                ? ", GC1.CUSTOM_FIELD CR_GL_INTERNAL_ID, GC2.CUSTOM_FIELD DR_GL_INTERNAL_ID " : "") +
                (glObj.CODE == "TSA_SAP"
                ? ", GC1.CUSTOM_FIELD CR_PROFIT_CENTER , GC2.CUSTOM_FIELD DR_PROFIT_CENTER " : "") +
                (glObj.CODE == "WICA"
                ? ", GC1.CUSTOM_FIELD CR_ACCOUNT_TYPE , GC2.CUSTOM_FIELD DR_ACCOUNT_TYPE " : "") +
                (glObj.CODE == "WLE"
                ? ", DR_CUSTOMCODE1, DR_CUSTOMCODE2,  CR_CUSTOMCODE1, CR_CUSTOMCODE2, GHN.IS_SPLIT " : "") +
                (glObj.CODE == "GARVOVAN"
                ? ",GC1.[SAP_TEXT_CODE] SAP_TEXT_CODE_DR,GC2.[SAP_TEXT_CODE] SAP_TEXT_CODE_CR, SAP_INTERNAL_CODE " : "") +
                ((glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                ? ",'' LineSorting,(SELECT TOP 1 Report_Sorting FROM GLLINE WHERE GLLINE.ID=GHN.DRLineID) DRLineSorting,(SELECT TOP 1 Report_Sorting FROM GLLINE WHERE GLLINE.ID=GHN.CRLineID) CRLineSorting,'' LineID,ISNULL(GHN.DRLineID,'') DRLineID,ISNULL(GHN.CRLineID,'') CRLineID " : "") +
                ((((glObj.CODE == "GHOTEL") || (glObj.CODE == "YORK")) && glObj.CustomGLReportType == "customexcel")
                ? ",'' REPORT_GROUP,(SELECT TOP 1 REPORT_GROUP FROM GLLINE WHERE GLLINE.ID = GHN.DRLineID) DRLineGROUP,(SELECT TOP 1 REPORT_GROUP FROM GLLINE WHERE GLLINE.ID = GHN.CRLineID) CRLineGROUP ,'' REPORT_ORDER,(SELECT TOP 1 REPORT_ORDER FROM GLLINE WHERE GLLINE.ID = GHN.DRLineID) DRLineORDER,(SELECT TOP 1 REPORT_ORDER FROM GLLINE WHERE GLLINE.ID = GHN.CRLineID) CRLineORDER ,'' LineID,ISNULL(GHN.DRLineID, '') DRLineID,ISNULL(GHN.CRLineID, '') CRLineID " : "") +
                (glObj.CODE == "APBS"
                ? ", DRGLRemark,CRGLRemark, PayItemGroupCode " : "") +
                (glObj.CODE == "ROCKET"
                ? ", GC2.CONTROL CONTROL " : "") +
                "FROM GLHEADER_NEW GHN " +
                ((glObj.CODE == "EXCLITAS")
                ? "LEFT JOIN GLCODE GC1 ON GHN.DRACCOUNT_ID = GC1.[ID] "
                : "LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE ") +
                ((glObj.CODE == "EXCLITAS")
                ? "LEFT JOIN GLCODE GC2 ON GHN.CRACCOUNT_ID = GC2.[ID] "
                : "LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE ") +
                "WHERE   ALLOW_CODE IN ('SINDA') UNION ";

                // Swapped rows for EUCF. The EXCLITAS fragment fills three placeholder columns
                // with '' and reads the cost centres from GHN and the profit centre and business
                // area from GC1 and GC2. Those six values keep the stored sides in swapped and
                // unswapped rows alike. ISNULL turns a NULL into '', including when the LEFT JOIN
                // found no GLCODE row, so those nine columns are never NULL.
                strSql = strSql + @"SELECT CATEGORY,ALLOW_CODE,'true' as IsSwap,  CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc, " +
                "DRCtr, CRCtr, DRProfit, CRProfit ,DRBreak, (SELECT TOP 1 [DESC] FROM GLLINE WHERE GLLINE.ID=GHN.CRLineID) DRLineDesc, CRBreak, (SELECT TOP 1 [DESC] FROM GLLINE WHERE GLLINE.ID=GHN.DRLineID) CRLineDesc " +
                ((glObj.HasSubCode)
                ? ", DRSubCodeID CRSubCodeID, CRSubCodeID DRSubCodeID, '' SubCodeID " : "") +
                ((glObj.CODE == "SEA")
                ? " ,CompanySplit " : "") +
                ((glObj.CODE == "SMIT")
                ? " ,[DESCRIPTION] PayItemDesc ,DR_EXCLUDE ,CR_EXCLUDE " : "") +
                ((glObj.CODE == "RAKUTEN")
                ? " ,WELFARE,REIMBURSE,BENEFIT,DEPOSIT " : "") +
                ((glObj.CODE == "EXCLITAS")
                ? ", '' GLCODE_COST_CENTRE , '' GLCODE_PROFIT_CENTRE , '' GLCODE_BUSINESS_AREA ,ISNULL(GHN.DR_CostCentre,'') GLCODE_DR_COST_CENTRE,ISNULL(GHN.CR_CostCentre,'') GLCODE_CR_COST_CENTRE,ISNULL(GC1.PROFIT_CENTRE,'') GLCODE_DR_PROFIT_CENTRE,ISNULL(GC2.PROFIT_CENTRE,'') GLCODE_CR_PROFIT_CENTRE,ISNULL(GC1.BUSINESS_AREA,'') GLCODE_DR_BUSINESS_AREA,ISNULL(GC2.BUSINESS_AREA,'') GLCODE_CR_BUSINESS_AREA " : "") +
                 (glObj.CODE == "RES" 
                ? ", TRANSFER,DEP_MAPCODE " : "") +
                (glObj.CODE == "DMES"
                ? ", DR_VENDOR_CODE,CR_VENDOR_CODE,DRLineID,CRLineID " : "") +
                (glObj.CODE == "PLPP"
                ? ", GC1.SEQ DEBIT_SEQ , GC2.SEQ CREDIT_SEQ " : "") +
                (glObj.CODE == "SASS"
                ? ", GC1.IS_SPLIT IS_DEBIT_SPLIT , GC2.IS_SPLIT IS_CREDIT_SPLIT , GHN.DESCRIPTION PAYCODE_DESCRIPTION " : "") +
                (glObj.CODE == "GEPL"
                ? ", GC1.CUSTOM_FIELD CR_GL_INTERNAL_ID, GC2.CUSTOM_FIELD DR_GL_INTERNAL_ID " : "") +
                (glObj.CODE == "TSA_SAP"
                ? ", GC1.CUSTOM_FIELD CR_PROFIT_CENTER , GC2.CUSTOM_FIELD DR_PROFIT_CENTER " : "") +
                (glObj.CODE == "WICA"
                ? ", GC1.CUSTOM_FIELD CR_ACCOUNT_TYPE , GC2.CUSTOM_FIELD DR_ACCOUNT_TYPE " : "") +
                (glObj.CODE == "WLE"
                ? ", DR_CUSTOMCODE1, DR_CUSTOMCODE2,  CR_CUSTOMCODE1, CR_CUSTOMCODE2, GHN.IS_SPLIT " : "") +
                (glObj.CODE == "GARVOVAN"
                ? ",GC1.[SAP_TEXT_CODE] SAP_TEXT_CODE_DR,GC2.[SAP_TEXT_CODE] SAP_TEXT_CODE_CR, SAP_INTERNAL_CODE " : "") +
                ((glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                ? ",'' LineSorting,(SELECT TOP 1 Report_Sorting FROM GLLINE WHERE GLLINE.ID=GHN.DRLineID) DRLineSorting,(SELECT TOP 1 Report_Sorting FROM GLLINE WHERE GLLINE.ID=GHN.CRLineID) CRLineSorting,'' LineID,ISNULL(GHN.DRLineID,'') DRLineID,ISNULL(GHN.CRLineID,'') CRLineID " : "") +
                ((((glObj.CODE == "GHOTEL") || (glObj.CODE == "YORK")) && glObj.CustomGLReportType == "customexcel")
                ? ",'' REPORT_GROUP,(SELECT TOP 1 REPORT_GROUP FROM GLLINE WHERE GLLINE.ID = GHN.DRLineID) DRLineGROUP,(SELECT TOP 1 REPORT_GROUP FROM GLLINE WHERE GLLINE.ID = GHN.CRLineID) CRLineGROUP ,'' REPORT_ORDER,(SELECT TOP 1 REPORT_ORDER FROM GLLINE WHERE GLLINE.ID = GHN.DRLineID) DRLineORDER,(SELECT TOP 1 REPORT_ORDER FROM GLLINE WHERE GLLINE.ID = GHN.CRLineID) CRLineORDER ,'' LineID,ISNULL(GHN.DRLineID, '') DRLineID,ISNULL(GHN.CRLineID, '') CRLineID " : "") +
                (glObj.CODE == "APBS"
                ? ", DRGLRemark,CRGLRemark, PayItemGroupCode " : "") +
                (glObj.CODE == "ROCKET"
                ? ", GC2.CONTROL CONTROL " : "") +
                "FROM GLHEADER_NEW GHN " +
                ((glObj.CODE == "EXCLITAS")
                ? "LEFT JOIN GLCODE GC1 ON GHN.DRACCOUNT_ID = GC1.[ID] "
                : "LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE ") +
                ((glObj.CODE == "EXCLITAS")
                ? "LEFT JOIN GLCODE GC2 ON GHN.CRACCOUNT_ID = GC2.[ID] "
                : "LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE ") +
                "WHERE   ALLOW_CODE IN ('EUCF') UNION ";

                // Swapped rows for RESTAMT, an item this shape reverses and the first shape does
                // not. Example: with one RESTAMT header row, a client in this shape gets two rows,
                // IsSwap 'true' and 'false'. A client in the first shape gets only the unswapped
                // row from its final SELECT. The same holds for VOLCPFER, OTAMT, #AWCPFEMPER and
                // #OWCPFEMPER.
                strSql = strSql + @"SELECT CATEGORY,ALLOW_CODE,'true' as IsSwap,  CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc, " +
                "DRCtr, CRCtr, DRProfit, CRProfit ,DRBreak, (SELECT TOP 1 [DESC] FROM GLLINE WHERE GLLINE.ID=GHN.CRLineID) DRLineDesc, CRBreak, (SELECT TOP 1 [DESC] FROM GLLINE WHERE GLLINE.ID=GHN.DRLineID) CRLineDesc " +
                ((glObj.HasSubCode)
                ? ", DRSubCodeID CRSubCodeID, CRSubCodeID DRSubCodeID, '' SubCodeID " : "") +
                ((glObj.CODE == "SEA")
                ? " ,CompanySplit " : "") +
                ((glObj.CODE == "SMIT")
                ? " ,[DESCRIPTION] PayItemDesc ,DR_EXCLUDE ,CR_EXCLUDE " : "") +
                ((glObj.CODE == "RAKUTEN")
                ? " ,WELFARE,REIMBURSE,BENEFIT,DEPOSIT " : "") +
                ((glObj.CODE == "EXCLITAS")
                ? ", '' GLCODE_COST_CENTRE , '' GLCODE_PROFIT_CENTRE , '' GLCODE_BUSINESS_AREA ,ISNULL(GHN.DR_CostCentre,'') GLCODE_DR_COST_CENTRE,ISNULL(GHN.CR_CostCentre,'') GLCODE_CR_COST_CENTRE,ISNULL(GC1.PROFIT_CENTRE,'') GLCODE_DR_PROFIT_CENTRE,ISNULL(GC2.PROFIT_CENTRE,'') GLCODE_CR_PROFIT_CENTRE,ISNULL(GC1.BUSINESS_AREA,'') GLCODE_DR_BUSINESS_AREA,ISNULL(GC2.BUSINESS_AREA,'') GLCODE_CR_BUSINESS_AREA " : "") +
                 (glObj.CODE == "RES" 
                ? ", TRANSFER,DEP_MAPCODE " : "") +
                (glObj.CODE == "DMES"
                ? ", DR_VENDOR_CODE,CR_VENDOR_CODE,DRLineID,CRLineID " : "") +
                (glObj.CODE == "PLPP"
                ? ", GC1.SEQ DEBIT_SEQ , GC2.SEQ CREDIT_SEQ " : "") +
                (glObj.CODE == "SASS"
                ? ", GC1.IS_SPLIT IS_DEBIT_SPLIT , GC2.IS_SPLIT IS_CREDIT_SPLIT , GHN.DESCRIPTION PAYCODE_DESCRIPTION " : "") +
                (glObj.CODE == "GEPL"
                ? ", GC1.CUSTOM_FIELD CR_GL_INTERNAL_ID, GC2.CUSTOM_FIELD DR_GL_INTERNAL_ID " : "") +
                (glObj.CODE == "TSA_SAP"
                ? ", GC1.CUSTOM_FIELD CR_PROFIT_CENTER , GC2.CUSTOM_FIELD DR_PROFIT_CENTER " : "") +
                (glObj.CODE == "WICA"
                ? ", GC1.CUSTOM_FIELD CR_ACCOUNT_TYPE , GC2.CUSTOM_FIELD DR_ACCOUNT_TYPE " : "") +
                (glObj.CODE == "WLE"
                ? ", DR_CUSTOMCODE1, DR_CUSTOMCODE2,  CR_CUSTOMCODE1, CR_CUSTOMCODE2, GHN.IS_SPLIT " : "") +
                (glObj.CODE == "GARVOVAN"
                ? ",GC1.[SAP_TEXT_CODE] SAP_TEXT_CODE_DR,GC2.[SAP_TEXT_CODE] SAP_TEXT_CODE_CR, SAP_INTERNAL_CODE " : "") +
                ((glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                ? ",'' LineSorting,(SELECT TOP 1 Report_Sorting FROM GLLINE WHERE GLLINE.ID=GHN.DRLineID) DRLineSorting,(SELECT TOP 1 Report_Sorting FROM GLLINE WHERE GLLINE.ID=GHN.CRLineID) CRLineSorting,'' LineID,ISNULL(GHN.DRLineID,'') DRLineID,ISNULL(GHN.CRLineID,'') CRLineID " : "") +
                ((((glObj.CODE == "GHOTEL") || (glObj.CODE == "YORK")) && glObj.CustomGLReportType == "customexcel")
                ? ",'' REPORT_GROUP,(SELECT TOP 1 REPORT_GROUP FROM GLLINE WHERE GLLINE.ID = GHN.DRLineID) DRLineGROUP,(SELECT TOP 1 REPORT_GROUP FROM GLLINE WHERE GLLINE.ID = GHN.CRLineID) CRLineGROUP ,'' REPORT_ORDER,(SELECT TOP 1 REPORT_ORDER FROM GLLINE WHERE GLLINE.ID = GHN.DRLineID) DRLineORDER,(SELECT TOP 1 REPORT_ORDER FROM GLLINE WHERE GLLINE.ID = GHN.CRLineID) CRLineORDER ,'' LineID,ISNULL(GHN.DRLineID, '') DRLineID,ISNULL(GHN.CRLineID, '') CRLineID " : "") +
                (glObj.CODE == "APBS"
                ? ", DRGLRemark,CRGLRemark, PayItemGroupCode " : "") +
                (glObj.CODE == "ROCKET"
                ? ", GC2.CONTROL CONTROL " : "") +
                "FROM GLHEADER_NEW GHN " +
                ((glObj.CODE == "EXCLITAS")
                ? "LEFT JOIN GLCODE GC1 ON GHN.DRACCOUNT_ID = GC1.[ID] "
                : "LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE ") +
                ((glObj.CODE == "EXCLITAS")
                ? "LEFT JOIN GLCODE GC2 ON GHN.CRACCOUNT_ID = GC2.[ID] "
                : "LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE ") +
                "WHERE   ALLOW_CODE IN ('RESTAMT') UNION ";

                // Swapped rows for OTAMT. This piece ends in UNION even for non-UEMS clients, who
                // skip the two blocks below. The #AWCPFEMPER SELECT is appended unconditionally
                // right after those blocks, so the trailing UNION always has a SELECT to join. A
                // conditional block placed after the final unswapped SELECT would not have that
                // cover.
                strSql = strSql + @"SELECT CATEGORY,ALLOW_CODE,'true' as IsSwap,  CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc, " +
                "DRCtr, CRCtr, DRProfit, CRProfit ,DRBreak, (SELECT TOP 1 [DESC] FROM GLLINE WHERE GLLINE.ID=GHN.CRLineID) DRLineDesc, CRBreak, (SELECT TOP 1 [DESC] FROM GLLINE WHERE GLLINE.ID=GHN.DRLineID) CRLineDesc " +
                ((glObj.HasSubCode)
                ? ", DRSubCodeID CRSubCodeID, CRSubCodeID DRSubCodeID, '' SubCodeID " : "") +
                ((glObj.CODE == "SEA")
                ? " ,CompanySplit " : "") +
                ((glObj.CODE == "SMIT")
                ? " ,[DESCRIPTION] PayItemDesc ,DR_EXCLUDE ,CR_EXCLUDE " : "") +
                ((glObj.CODE == "RAKUTEN")
                ? " ,WELFARE,REIMBURSE,BENEFIT,DEPOSIT " : "") +
                ((glObj.CODE == "EXCLITAS")
                ? ", '' GLCODE_COST_CENTRE , '' GLCODE_PROFIT_CENTRE , '' GLCODE_BUSINESS_AREA ,ISNULL(GHN.DR_CostCentre,'') GLCODE_DR_COST_CENTRE,ISNULL(GHN.CR_CostCentre,'') GLCODE_CR_COST_CENTRE,ISNULL(GC1.PROFIT_CENTRE,'') GLCODE_DR_PROFIT_CENTRE,ISNULL(GC2.PROFIT_CENTRE,'') GLCODE_CR_PROFIT_CENTRE,ISNULL(GC1.BUSINESS_AREA,'') GLCODE_DR_BUSINESS_AREA,ISNULL(GC2.BUSINESS_AREA,'') GLCODE_CR_BUSINESS_AREA " : "") +
                 (glObj.CODE == "RES" 
                ? ", TRANSFER,DEP_MAPCODE " : "") +
                (glObj.CODE == "DMES"
                ? ", DR_VENDOR_CODE,CR_VENDOR_CODE,DRLineID,CRLineID " : "") +
                (glObj.CODE == "PLPP"
                ? ", GC1.SEQ DEBIT_SEQ , GC2.SEQ CREDIT_SEQ " : "") +
                (glObj.CODE == "SASS"
                ? ", GC1.IS_SPLIT IS_DEBIT_SPLIT , GC2.IS_SPLIT IS_CREDIT_SPLIT , GHN.DESCRIPTION PAYCODE_DESCRIPTION " : "") +
                (glObj.CODE == "GEPL"
                ? ", GC1.CUSTOM_FIELD CR_GL_INTERNAL_ID, GC2.CUSTOM_FIELD DR_GL_INTERNAL_ID " : "") +
                (glObj.CODE == "TSA_SAP"
                ? ", GC1.CUSTOM_FIELD CR_PROFIT_CENTER , GC2.CUSTOM_FIELD DR_PROFIT_CENTER " : "") +
                (glObj.CODE == "WICA"
                ? ", GC1.CUSTOM_FIELD CR_ACCOUNT_TYPE , GC2.CUSTOM_FIELD DR_ACCOUNT_TYPE " : "") +
                (glObj.CODE == "WLE"
                ? ", DR_CUSTOMCODE1, DR_CUSTOMCODE2,  CR_CUSTOMCODE1, CR_CUSTOMCODE2, GHN.IS_SPLIT " : "") +
                (glObj.CODE == "GARVOVAN"
                ? ",GC1.[SAP_TEXT_CODE] SAP_TEXT_CODE_DR,GC2.[SAP_TEXT_CODE] SAP_TEXT_CODE_CR, SAP_INTERNAL_CODE " : "") +
                ((glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                ? ",'' LineSorting,(SELECT TOP 1 Report_Sorting FROM GLLINE WHERE GLLINE.ID=GHN.DRLineID) DRLineSorting,(SELECT TOP 1 Report_Sorting FROM GLLINE WHERE GLLINE.ID=GHN.CRLineID) CRLineSorting,'' LineID,ISNULL(GHN.DRLineID,'') DRLineID,ISNULL(GHN.CRLineID,'') CRLineID " : "") +
                ((((glObj.CODE == "GHOTEL") || (glObj.CODE == "YORK")) && glObj.CustomGLReportType == "customexcel")
                ? ",'' REPORT_GROUP,(SELECT TOP 1 REPORT_GROUP FROM GLLINE WHERE GLLINE.ID = GHN.DRLineID) DRLineGROUP,(SELECT TOP 1 REPORT_GROUP FROM GLLINE WHERE GLLINE.ID = GHN.CRLineID) CRLineGROUP ,'' REPORT_ORDER,(SELECT TOP 1 REPORT_ORDER FROM GLLINE WHERE GLLINE.ID = GHN.DRLineID) DRLineORDER,(SELECT TOP 1 REPORT_ORDER FROM GLLINE WHERE GLLINE.ID = GHN.CRLineID) CRLineORDER ,'' LineID,ISNULL(GHN.DRLineID, '') DRLineID,ISNULL(GHN.CRLineID, '') CRLineID " : "") +
                (glObj.CODE == "APBS"
                ? ", DRGLRemark,CRGLRemark, PayItemGroupCode " : "") +
                (glObj.CODE == "ROCKET"
                ? ", GC2.CONTROL CONTROL " : "") +
                "FROM GLHEADER_NEW GHN " +
                ((glObj.CODE == "EXCLITAS")
                ? "LEFT JOIN GLCODE GC1 ON GHN.DRACCOUNT_ID = GC1.[ID] "
                : "LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE ") +
                ((glObj.CODE == "EXCLITAS")
                ? "LEFT JOIN GLCODE GC2 ON GHN.CRACCOUNT_ID = GC2.[ID] "
                : "LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE ") +
                "WHERE   ALLOW_CODE IN ('OTAMT') UNION ";

                // Only UEMS gets the next two swapped branches. For any other code nothing is
                // appended here, and the text runs straight from the OTAMT branch to #AWCPFEMPER.
                // The comparison is exact, so a code in other casing skips both blocks.
                if (glObj.CODE == "UEMS")
                {
                    // NEGATIVE_NETT_PAY rows reversed for UEMS. Inside this block CODE is known to
                    // be UEMS, so every client fragment below evaluates to an empty string and
                    // only the HasSubCode fragment can add columns. For the same reason, leaving
                    // out the ROCKET fragment that the other branches carry does not change the
                    // column count. Example: UEMS with HasSubCode gives 23 plus 3, 26 columns, the
                    // same as every other branch for that client.
                    strSql = strSql + @"SELECT CATEGORY,ALLOW_CODE,'true' as IsSwap,  CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc, " +
                    "DRCtr, CRCtr, DRProfit, CRProfit ,DRBreak, (SELECT TOP 1 [DESC] FROM GLLINE WHERE GLLINE.ID=GHN.CRLineID) DRLineDesc, CRBreak, (SELECT TOP 1 [DESC] FROM GLLINE WHERE GLLINE.ID=GHN.DRLineID) CRLineDesc " +
                    ((glObj.HasSubCode)
                    ? ", DRSubCodeID CRSubCodeID, CRSubCodeID DRSubCodeID, '' SubCodeID " : "") +
                    ((glObj.CODE == "SEA")
                    ? " ,CompanySplit " : "") +
                    ((glObj.CODE == "SMIT")
                    ? " ,[DESCRIPTION] PayItemDesc ,DR_EXCLUDE ,CR_EXCLUDE " : "") +
                    ((glObj.CODE == "RAKUTEN")
                    ? " ,WELFARE,REIMBURSE,BENEFIT,DEPOSIT " : "") +
                    ((glObj.CODE == "EXCLITAS")
                    ? ", '' GLCODE_COST_CENTRE , '' GLCODE_PROFIT_CENTRE , '' GLCODE_BUSINESS_AREA ,ISNULL(GHN.DR_CostCentre,'') GLCODE_DR_COST_CENTRE,ISNULL(GHN.CR_CostCentre,'') GLCODE_CR_COST_CENTRE,ISNULL(GC1.PROFIT_CENTRE,'') GLCODE_DR_PROFIT_CENTRE,ISNULL(GC2.PROFIT_CENTRE,'') GLCODE_CR_PROFIT_CENTRE,ISNULL(GC1.BUSINESS_AREA,'') GLCODE_DR_BUSINESS_AREA,ISNULL(GC2.BUSINESS_AREA,'') GLCODE_CR_BUSINESS_AREA " : "") +
                     (glObj.CODE == "RES" 
                    ? ", TRANSFER,DEP_MAPCODE " : "") +
                    (glObj.CODE == "DMES"
                    ? ", DR_VENDOR_CODE,CR_VENDOR_CODE,DRLineID,CRLineID " : "") +
                    (glObj.CODE == "PLPP"
                    ? ", GC1.SEQ DEBIT_SEQ , GC2.SEQ CREDIT_SEQ " : "") +
                    (glObj.CODE == "SASS"
                    ? ", GC1.IS_SPLIT IS_DEBIT_SPLIT , GC2.IS_SPLIT IS_CREDIT_SPLIT , GHN.DESCRIPTION PAYCODE_DESCRIPTION " : "") +
                    (glObj.CODE == "GEPL"
                    ? ", GC1.CUSTOM_FIELD CR_GL_INTERNAL_ID, GC2.CUSTOM_FIELD DR_GL_INTERNAL_ID " : "") +
                    (glObj.CODE == "TSA_SAP"
                    ? ", GC1.CUSTOM_FIELD CR_PROFIT_CENTER , GC2.CUSTOM_FIELD DR_PROFIT_CENTER " : "") +
                    (glObj.CODE == "WICA"
                    ? ", GC1.CUSTOM_FIELD CR_ACCOUNT_TYPE , GC2.CUSTOM_FIELD DR_ACCOUNT_TYPE " : "") +
                    (glObj.CODE == "WLE"
                    ? ", DR_CUSTOMCODE1, DR_CUSTOMCODE2,  CR_CUSTOMCODE1, CR_CUSTOMCODE2, GHN.IS_SPLIT " : "") +
                    (glObj.CODE == "GARVOVAN"
                    ? ",GC1.[SAP_TEXT_CODE] SAP_TEXT_CODE_DR,GC2.[SAP_TEXT_CODE] SAP_TEXT_CODE_CR, SAP_INTERNAL_CODE " : "") +
                    ((glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                    ? ",'' LineSorting,(SELECT TOP 1 Report_Sorting FROM GLLINE WHERE GLLINE.ID=GHN.DRLineID) DRLineSorting,(SELECT TOP 1 Report_Sorting FROM GLLINE WHERE GLLINE.ID=GHN.CRLineID) CRLineSorting,'' LineID,ISNULL(GHN.DRLineID,'') DRLineID,ISNULL(GHN.CRLineID,'') CRLineID " : "") +
                    ((((glObj.CODE == "GHOTEL") || (glObj.CODE == "YORK")) && glObj.CustomGLReportType == "customexcel")
                    ? ",'' REPORT_GROUP,(SELECT TOP 1 REPORT_GROUP FROM GLLINE WHERE GLLINE.ID = GHN.DRLineID) DRLineGROUP,(SELECT TOP 1 REPORT_GROUP FROM GLLINE WHERE GLLINE.ID = GHN.CRLineID) CRLineGROUP ,'' REPORT_ORDER,(SELECT TOP 1 REPORT_ORDER FROM GLLINE WHERE GLLINE.ID = GHN.DRLineID) DRLineORDER,(SELECT TOP 1 REPORT_ORDER FROM GLLINE WHERE GLLINE.ID = GHN.CRLineID) CRLineORDER ,'' LineID,ISNULL(GHN.DRLineID, '') DRLineID,ISNULL(GHN.CRLineID, '') CRLineID " : "") +
                    (glObj.CODE == "APBS"
                    ? ", DRGLRemark,CRGLRemark, PayItemGroupCode " : "") +
                    "FROM GLHEADER_NEW GHN " +
                    ((glObj.CODE == "EXCLITAS")
                    ? "LEFT JOIN GLCODE GC1 ON GHN.DRACCOUNT_ID = GC1.[ID] "
                    : "LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE ") +
                    ((glObj.CODE == "EXCLITAS")
                    ? "LEFT JOIN GLCODE GC2 ON GHN.CRACCOUNT_ID = GC2.[ID] "
                    : "LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE ") +
                    "WHERE   ALLOW_CODE IN ('NEGATIVE_NETT_PAY') UNION ";
                }

                // A second, separate UEMS test guards the BASIC branch, and glObj.CODE is read
                // again; this method assigns nothing to it between the two tests. Each block
                // appends its own complete SELECT ending in UNION, so either block can be removed
                // alone without breaking the text.
                if (glObj.CODE == "UEMS")
                {
                    // BASIC rows reversed for UEMS. BASIC is not filtered out of the final SELECT,
                    // so for UEMS each BASIC header row yields two rows. Example: one BASIC row
                    // with DR_ACCOUNT A and CR_ACCOUNT B gives (GLCODE_DR A, GLCODE_CR B, IsSwap
                    // 'false') and (GLCODE_DR B, GLCODE_CR A, IsSwap 'true'). The descriptions of
                    // the second row come from GC2 for A's position's replacement, B, and from GC1
                    // for A.
                    strSql = strSql + @"SELECT CATEGORY,ALLOW_CODE,'true' as IsSwap,  CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc, " +
                    "DRCtr, CRCtr, DRProfit, CRProfit ,DRBreak, (SELECT TOP 1 [DESC] FROM GLLINE WHERE GLLINE.ID=GHN.CRLineID) DRLineDesc, CRBreak, (SELECT TOP 1 [DESC] FROM GLLINE WHERE GLLINE.ID=GHN.DRLineID) CRLineDesc " +
                    ((glObj.HasSubCode)
                    ? ", DRSubCodeID CRSubCodeID, CRSubCodeID DRSubCodeID, '' SubCodeID " : "") +
                    ((glObj.CODE == "SEA")
                    ? " ,CompanySplit " : "") +
                    ((glObj.CODE == "SMIT")
                    ? " ,[DESCRIPTION] PayItemDesc ,DR_EXCLUDE ,CR_EXCLUDE " : "") +
                    ((glObj.CODE == "RAKUTEN")
                    ? " ,WELFARE,REIMBURSE,BENEFIT,DEPOSIT " : "") +
                    ((glObj.CODE == "EXCLITAS")
                    ? ", '' GLCODE_COST_CENTRE , '' GLCODE_PROFIT_CENTRE , '' GLCODE_BUSINESS_AREA ,ISNULL(GHN.DR_CostCentre,'') GLCODE_DR_COST_CENTRE,ISNULL(GHN.CR_CostCentre,'') GLCODE_CR_COST_CENTRE,ISNULL(GC1.PROFIT_CENTRE,'') GLCODE_DR_PROFIT_CENTRE,ISNULL(GC2.PROFIT_CENTRE,'') GLCODE_CR_PROFIT_CENTRE,ISNULL(GC1.BUSINESS_AREA,'') GLCODE_DR_BUSINESS_AREA,ISNULL(GC2.BUSINESS_AREA,'') GLCODE_CR_BUSINESS_AREA " : "") +
                     (glObj.CODE == "RES" 
                    ? ", TRANSFER,DEP_MAPCODE " : "") +
                    (glObj.CODE == "DMES"
                    ? ", DR_VENDOR_CODE,CR_VENDOR_CODE,DRLineID,CRLineID " : "") +
                    (glObj.CODE == "PLPP"
                    ? ", GC1.SEQ DEBIT_SEQ , GC2.SEQ CREDIT_SEQ " : "") +
                    (glObj.CODE == "SASS"
                    ? ", GC1.IS_SPLIT IS_DEBIT_SPLIT , GC2.IS_SPLIT IS_CREDIT_SPLIT , GHN.DESCRIPTION PAYCODE_DESCRIPTION " : "") +
                    (glObj.CODE == "GEPL"
                    ? ", GC1.CUSTOM_FIELD CR_GL_INTERNAL_ID, GC2.CUSTOM_FIELD DR_GL_INTERNAL_ID " : "") +
                    (glObj.CODE == "TSA_SAP"
                    ? ", GC1.CUSTOM_FIELD CR_PROFIT_CENTER , GC2.CUSTOM_FIELD DR_PROFIT_CENTER " : "") +
                    (glObj.CODE == "WICA"
                    ? ", GC1.CUSTOM_FIELD CR_ACCOUNT_TYPE , GC2.CUSTOM_FIELD DR_ACCOUNT_TYPE " : "") +
                    (glObj.CODE == "WLE"
                    ? ", DR_CUSTOMCODE1, DR_CUSTOMCODE2,  CR_CUSTOMCODE1, CR_CUSTOMCODE2, GHN.IS_SPLIT " : "") +
                    (glObj.CODE == "GARVOVAN"
                    ? ",GC1.[SAP_TEXT_CODE] SAP_TEXT_CODE_DR,GC2.[SAP_TEXT_CODE] SAP_TEXT_CODE_CR, SAP_INTERNAL_CODE " : "") +
                    ((glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                    ? ",'' LineSorting,(SELECT TOP 1 Report_Sorting FROM GLLINE WHERE GLLINE.ID=GHN.DRLineID) DRLineSorting,(SELECT TOP 1 Report_Sorting FROM GLLINE WHERE GLLINE.ID=GHN.CRLineID) CRLineSorting,'' LineID,ISNULL(GHN.DRLineID,'') DRLineID,ISNULL(GHN.CRLineID,'') CRLineID " : "") +
                    ((((glObj.CODE == "GHOTEL") || (glObj.CODE == "YORK")) && glObj.CustomGLReportType == "customexcel")
                    ? ",'' REPORT_GROUP,(SELECT TOP 1 REPORT_GROUP FROM GLLINE WHERE GLLINE.ID = GHN.DRLineID) DRLineGROUP,(SELECT TOP 1 REPORT_GROUP FROM GLLINE WHERE GLLINE.ID = GHN.CRLineID) CRLineGROUP ,'' REPORT_ORDER,(SELECT TOP 1 REPORT_ORDER FROM GLLINE WHERE GLLINE.ID = GHN.DRLineID) DRLineORDER,(SELECT TOP 1 REPORT_ORDER FROM GLLINE WHERE GLLINE.ID = GHN.CRLineID) CRLineORDER ,'' LineID,ISNULL(GHN.DRLineID, '') DRLineID,ISNULL(GHN.CRLineID, '') CRLineID " : "") +
                    (glObj.CODE == "APBS"
                    ? ", DRGLRemark,CRGLRemark, PayItemGroupCode " : "") +
                    "FROM GLHEADER_NEW GHN " +
                    ((glObj.CODE == "EXCLITAS")
                    ? "LEFT JOIN GLCODE GC1 ON GHN.DRACCOUNT_ID = GC1.[ID] "
                    : "LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE ") +
                    ((glObj.CODE == "EXCLITAS")
                    ? "LEFT JOIN GLCODE GC2 ON GHN.CRACCOUNT_ID = GC2.[ID] "
                    : "LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE ") +
                    "WHERE   ALLOW_CODE IN ('BASIC') UNION ";
                }

                // Swapped rows for #AWCPFEMPER. The '#' is part of the quoted literal and is
                // compared as ordinary text, so only ALLOW_CODE values that carry the leading '#'
                // match. This SELECT and the next are appended for every client of this shape,
                // UEMS or not. For UEMS they follow the BASIC branch; for every other client they
                // follow OTAMT.
                strSql = strSql + @"SELECT CATEGORY,ALLOW_CODE,'true' as IsSwap,  CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc, " +
                "DRCtr, CRCtr, DRProfit, CRProfit ,DRBreak, (SELECT TOP 1 [DESC] FROM GLLINE WHERE GLLINE.ID=GHN.CRLineID) DRLineDesc, CRBreak, (SELECT TOP 1 [DESC] FROM GLLINE WHERE GLLINE.ID=GHN.DRLineID) CRLineDesc " +
                ((glObj.HasSubCode)
                ? ", DRSubCodeID CRSubCodeID, CRSubCodeID DRSubCodeID, '' SubCodeID " : "") +
                ((glObj.CODE == "SEA")
                ? " ,CompanySplit " : "") +
                ((glObj.CODE == "SMIT")
                ? " ,[DESCRIPTION] PayItemDesc ,DR_EXCLUDE ,CR_EXCLUDE " : "") +
                ((glObj.CODE == "RAKUTEN")
                ? " ,WELFARE,REIMBURSE,BENEFIT,DEPOSIT " : "") +
                ((glObj.CODE == "EXCLITAS")
                ? ", '' GLCODE_COST_CENTRE , '' GLCODE_PROFIT_CENTRE , '' GLCODE_BUSINESS_AREA ,ISNULL(GHN.DR_CostCentre,'') GLCODE_DR_COST_CENTRE,ISNULL(GHN.CR_CostCentre,'') GLCODE_CR_COST_CENTRE,ISNULL(GC1.PROFIT_CENTRE,'') GLCODE_DR_PROFIT_CENTRE,ISNULL(GC2.PROFIT_CENTRE,'') GLCODE_CR_PROFIT_CENTRE,ISNULL(GC1.BUSINESS_AREA,'') GLCODE_DR_BUSINESS_AREA,ISNULL(GC2.BUSINESS_AREA,'') GLCODE_CR_BUSINESS_AREA " : "") +
                 (glObj.CODE == "RES" 
                ? ", TRANSFER,DEP_MAPCODE " : "") +
                (glObj.CODE == "DMES"
                ? ", DR_VENDOR_CODE,CR_VENDOR_CODE,DRLineID,CRLineID " : "") +
                (glObj.CODE == "PLPP"
                ? ", GC1.SEQ DEBIT_SEQ , GC2.SEQ CREDIT_SEQ " : "") +
                (glObj.CODE == "SASS"
                ? ", GC1.IS_SPLIT IS_DEBIT_SPLIT , GC2.IS_SPLIT IS_CREDIT_SPLIT , GHN.DESCRIPTION PAYCODE_DESCRIPTION " : "") +
                (glObj.CODE == "GEPL"
                ? ", GC1.CUSTOM_FIELD CR_GL_INTERNAL_ID, GC2.CUSTOM_FIELD DR_GL_INTERNAL_ID " : "") +
                (glObj.CODE == "TSA_SAP"
                ? ", GC1.CUSTOM_FIELD CR_PROFIT_CENTER , GC2.CUSTOM_FIELD DR_PROFIT_CENTER " : "") +
                (glObj.CODE == "WICA"
                ? ", GC1.CUSTOM_FIELD CR_ACCOUNT_TYPE , GC2.CUSTOM_FIELD DR_ACCOUNT_TYPE " : "") +
                (glObj.CODE == "WLE"
                ? ", DR_CUSTOMCODE1, DR_CUSTOMCODE2,  CR_CUSTOMCODE1, CR_CUSTOMCODE2, GHN.IS_SPLIT " : "") +
                (glObj.CODE == "GARVOVAN"
                ? ",GC1.[SAP_TEXT_CODE] SAP_TEXT_CODE_DR,GC2.[SAP_TEXT_CODE] SAP_TEXT_CODE_CR, SAP_INTERNAL_CODE " : "") +
                ((glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                ? ",'' LineSorting,(SELECT TOP 1 Report_Sorting FROM GLLINE WHERE GLLINE.ID=GHN.DRLineID) DRLineSorting,(SELECT TOP 1 Report_Sorting FROM GLLINE WHERE GLLINE.ID=GHN.CRLineID) CRLineSorting,'' LineID,ISNULL(GHN.DRLineID,'') DRLineID,ISNULL(GHN.CRLineID,'') CRLineID " : "") +
                ((((glObj.CODE == "GHOTEL") || (glObj.CODE == "YORK")) && glObj.CustomGLReportType == "customexcel")
                ? ",'' REPORT_GROUP,(SELECT TOP 1 REPORT_GROUP FROM GLLINE WHERE GLLINE.ID = GHN.DRLineID) DRLineGROUP,(SELECT TOP 1 REPORT_GROUP FROM GLLINE WHERE GLLINE.ID = GHN.CRLineID) CRLineGROUP ,'' REPORT_ORDER,(SELECT TOP 1 REPORT_ORDER FROM GLLINE WHERE GLLINE.ID = GHN.DRLineID) DRLineORDER,(SELECT TOP 1 REPORT_ORDER FROM GLLINE WHERE GLLINE.ID = GHN.CRLineID) CRLineORDER ,'' LineID,ISNULL(GHN.DRLineID, '') DRLineID,ISNULL(GHN.CRLineID, '') CRLineID " : "") +
                (glObj.CODE == "APBS"
                ? ", DRGLRemark,CRGLRemark, PayItemGroupCode " : "") +
                (glObj.CODE == "ROCKET"
                ? ", GC2.CONTROL CONTROL " : "") +
                "FROM GLHEADER_NEW GHN " +
                ((glObj.CODE == "EXCLITAS")
                ? "LEFT JOIN GLCODE GC1 ON GHN.DRACCOUNT_ID = GC1.[ID] "
                : "LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE ") +
                ((glObj.CODE == "EXCLITAS")
                ? "LEFT JOIN GLCODE GC2 ON GHN.CRACCOUNT_ID = GC2.[ID] "
                : "LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE ") +
                "WHERE   ALLOW_CODE IN ('#AWCPFEMPER') UNION ";

                // Swapped rows for #OWCPFEMPER, the last filtered branch of this shape. Its
                // trailing UNION joins it to the unswapped SELECT below. Any branch inserted after
                // it must also end in UNION and carry the same fragments in the same order,
                // including the ROCKET one, for the column counts to stay equal.
                strSql = strSql + @"SELECT CATEGORY,ALLOW_CODE,'true' as IsSwap, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc, " +
                "DRCtr, CRCtr, DRProfit, CRProfit ,DRBreak, (SELECT TOP 1 [DESC] FROM GLLINE WHERE GLLINE.ID=GHN.CRLineID) DRLineDesc, CRBreak, (SELECT TOP 1 [DESC] FROM GLLINE WHERE GLLINE.ID=GHN.DRLineID) CRLineDesc " +
                ((glObj.HasSubCode)
                ? ", DRSubCodeID CRSubCodeID, CRSubCodeID DRSubCodeID, '' SubCodeID " : "") +
                ((glObj.CODE == "SEA")
                ? " ,CompanySplit " : "") +
                ((glObj.CODE == "SMIT")
                ? " ,[DESCRIPTION] PayItemDesc ,DR_EXCLUDE ,CR_EXCLUDE " : "") +
                ((glObj.CODE == "RAKUTEN")
                ? " ,WELFARE,REIMBURSE,BENEFIT,DEPOSIT " : "") +
                ((glObj.CODE == "EXCLITAS")
                ? ", '' GLCODE_COST_CENTRE , '' GLCODE_PROFIT_CENTRE , '' GLCODE_BUSINESS_AREA ,ISNULL(GHN.DR_CostCentre,'') GLCODE_DR_COST_CENTRE,ISNULL(GHN.CR_CostCentre,'') GLCODE_CR_COST_CENTRE,ISNULL(GC1.PROFIT_CENTRE,'') GLCODE_DR_PROFIT_CENTRE,ISNULL(GC2.PROFIT_CENTRE,'') GLCODE_CR_PROFIT_CENTRE,ISNULL(GC1.BUSINESS_AREA,'') GLCODE_DR_BUSINESS_AREA,ISNULL(GC2.BUSINESS_AREA,'') GLCODE_CR_BUSINESS_AREA " : "") +
                 (glObj.CODE == "RES" 
                ? ", TRANSFER,DEP_MAPCODE " : "") +
                (glObj.CODE == "DMES"
                ? ", DR_VENDOR_CODE,CR_VENDOR_CODE,DRLineID,CRLineID " : "") +
                (glObj.CODE == "PLPP"
                ? ", GC1.SEQ DEBIT_SEQ , GC2.SEQ CREDIT_SEQ " : "") +
                (glObj.CODE == "SASS"
                ? ", GC1.IS_SPLIT IS_DEBIT_SPLIT , GC2.IS_SPLIT IS_CREDIT_SPLIT , GHN.DESCRIPTION PAYCODE_DESCRIPTION " : "") +
                (glObj.CODE == "GEPL"
                ? ", GC1.CUSTOM_FIELD CR_GL_INTERNAL_ID, GC2.CUSTOM_FIELD DR_GL_INTERNAL_ID " : "") +
                (glObj.CODE == "TSA_SAP"
                ? ", GC1.CUSTOM_FIELD CR_PROFIT_CENTER , GC2.CUSTOM_FIELD DR_PROFIT_CENTER " : "") +
                (glObj.CODE == "WICA"
                ? ", GC1.CUSTOM_FIELD CR_ACCOUNT_TYPE , GC2.CUSTOM_FIELD DR_ACCOUNT_TYPE " : "") +
                (glObj.CODE == "WLE"
                ? ", DR_CUSTOMCODE1, DR_CUSTOMCODE2,  CR_CUSTOMCODE1, CR_CUSTOMCODE2, GHN.IS_SPLIT " : "") +
                (glObj.CODE == "GARVOVAN"
                ? ",GC1.[SAP_TEXT_CODE] SAP_TEXT_CODE_DR,GC2.[SAP_TEXT_CODE] SAP_TEXT_CODE_CR, SAP_INTERNAL_CODE " : "") +
                ((glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                ? ",'' LineSorting,(SELECT TOP 1 Report_Sorting FROM GLLINE WHERE GLLINE.ID=GHN.DRLineID) DRLineSorting,(SELECT TOP 1 Report_Sorting FROM GLLINE WHERE GLLINE.ID=GHN.CRLineID) CRLineSorting,'' LineID,ISNULL(GHN.DRLineID,'') DRLineID,ISNULL(GHN.CRLineID,'') CRLineID " : "") +
                ((((glObj.CODE == "GHOTEL") || (glObj.CODE == "YORK")) && glObj.CustomGLReportType == "customexcel")
                ? ",'' REPORT_GROUP,(SELECT TOP 1 REPORT_GROUP FROM GLLINE WHERE GLLINE.ID = GHN.DRLineID) DRLineGROUP,(SELECT TOP 1 REPORT_GROUP FROM GLLINE WHERE GLLINE.ID = GHN.CRLineID) CRLineGROUP ,'' REPORT_ORDER,(SELECT TOP 1 REPORT_ORDER FROM GLLINE WHERE GLLINE.ID = GHN.DRLineID) DRLineORDER,(SELECT TOP 1 REPORT_ORDER FROM GLLINE WHERE GLLINE.ID = GHN.CRLineID) CRLineORDER ,'' LineID,ISNULL(GHN.DRLineID, '') DRLineID,ISNULL(GHN.CRLineID, '') CRLineID " : "") +
                (glObj.CODE == "APBS"
                ? ", DRGLRemark,CRGLRemark, PayItemGroupCode " : "") +
                (glObj.CODE == "ROCKET"
                ? ", GC2.CONTROL CONTROL " : "") +
                "FROM GLHEADER_NEW GHN " +
                ((glObj.CODE == "EXCLITAS")
                ? "LEFT JOIN GLCODE GC1 ON GHN.DRACCOUNT_ID = GC1.[ID] "
                : "LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE ") +
                ((glObj.CODE == "EXCLITAS")
                ? "LEFT JOIN GLCODE GC2 ON GHN.CRACCOUNT_ID = GC2.[ID] "
                : "LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE ") +
                "WHERE   ALLOW_CODE IN ('#OWCPFEMPER') UNION ";

                // Final SELECT of the GL-line shape, with no WHERE clause, IsSwap 'false' and
                // accounts as stored. DRLineDesc is read through DRLineID and CRLineDesc through
                // CRLineID. The HasSubCode fragment selects the two subcode columns under their
                // own names, and GEPL, TSA_SAP and WICA read GC1 under DR_ names. Because this is
                // not the first SELECT of the else block, the result does not take its names from
                // these aliases. ROCKET reads GC1.CONTROL, the stored debit account, where the
                // swapped branches read GC2.CONTROL.
                strSql = strSql + @"SELECT CATEGORY,ALLOW_CODE,'false' as IsSwap, DR_ACCOUNT GLCODE_DR, GC1.[DESC] GLCODE_DR_DESC, GC1.GLTYPE GLCODE_DR_GLTYPE, CR_ACCOUNT GLCODE_CR, GC2.[DESC] GLCODE_CR_DESC, GC2.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc, " +
                "DRCtr, CRCtr, DRProfit, CRProfit ,DRBreak, (SELECT TOP 1 [DESC] FROM GLLINE WHERE GLLINE.ID=GHN.DRLineID) DRLineDesc, CRBreak, (SELECT TOP 1 [DESC] FROM GLLINE WHERE GLLINE.ID=GHN.CRLineID) CRLineDesc " +
                ((glObj.HasSubCode)
                ? ", DRSubCodeID, CRSubCodeID, '' SubCodeID " : "") +
                ((glObj.CODE == "SEA")
                ? " ,CompanySplit " : "") +
                ((glObj.CODE == "SMIT")
                ? " ,[DESCRIPTION] PayItemDesc ,DR_EXCLUDE ,CR_EXCLUDE " : "") +
                ((glObj.CODE == "RAKUTEN")
                ? " ,WELFARE,REIMBURSE,BENEFIT,DEPOSIT " : "") +
                ((glObj.CODE == "EXCLITAS")
                ? ", '' GLCODE_COST_CENTRE , '' GLCODE_PROFIT_CENTRE , '' GLCODE_BUSINESS_AREA ,ISNULL(GHN.DR_CostCentre,'') GLCODE_DR_COST_CENTRE,ISNULL(GHN.CR_CostCentre,'') GLCODE_CR_COST_CENTRE,ISNULL(GC1.PROFIT_CENTRE,'') GLCODE_DR_PROFIT_CENTRE,ISNULL(GC2.PROFIT_CENTRE,'') GLCODE_CR_PROFIT_CENTRE,ISNULL(GC1.BUSINESS_AREA,'') GLCODE_DR_BUSINESS_AREA,ISNULL(GC2.BUSINESS_AREA,'') GLCODE_CR_BUSINESS_AREA " : "") +
                (glObj.CODE == "ROCKET"
                ? ", GC1.CONTROL CONTROL " : "") +
                 (glObj.CODE == "RES" 
                ? ", TRANSFER,DEP_MAPCODE " : "") +
                (glObj.CODE == "DMES"
                ? ", DR_VENDOR_CODE,CR_VENDOR_CODE,DRLineID,CRLineID " : "") +
                (glObj.CODE == "PLPP"
                ? ", GC1.SEQ DEBIT_SEQ , GC2.SEQ CREDIT_SEQ " : "") +
                (glObj.CODE == "SASS"
                ? ", GC1.IS_SPLIT IS_DEBIT_SPLIT , GC2.IS_SPLIT IS_CREDIT_SPLIT , GHN.DESCRIPTION PAYCODE_DESCRIPTION " : "") +
                (glObj.CODE == "GEPL"
                ? ", GC1.CUSTOM_FIELD DR_GL_INTERNAL_ID, GC2.CUSTOM_FIELD CR_GL_INTERNAL_ID " : "") +
                (glObj.CODE == "TSA_SAP"
                ? ", GC1.CUSTOM_FIELD DR_PROFIT_CENTER , GC2.CUSTOM_FIELD CR_PROFIT_CENTER " : "") +
                (glObj.CODE == "WICA"
                ? ", GC1.CUSTOM_FIELD DR_ACCOUNT_TYPE , GC2.CUSTOM_FIELD CR_ACCOUNT_TYPE " : "") +
                (glObj.CODE == "WLE"
                ? ", DR_CUSTOMCODE1, DR_CUSTOMCODE2,  CR_CUSTOMCODE1, CR_CUSTOMCODE2, GHN.IS_SPLIT " : "") +
                (glObj.CODE == "GARVOVAN"
                ? ",GC1.[SAP_TEXT_CODE] SAP_TEXT_CODE_DR,GC2.[SAP_TEXT_CODE] SAP_TEXT_CODE_CR, SAP_INTERNAL_CODE " : "") +
                ((glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                ? ",'' LineSorting,(SELECT TOP 1 Report_Sorting FROM GLLINE WHERE GLLINE.ID=GHN.DRLineID) DRLineSorting,(SELECT TOP 1 Report_Sorting FROM GLLINE WHERE GLLINE.ID=GHN.CRLineID) CRLineSorting ,'' LineID,ISNULL(GHN.DRLineID,'') DRLineID,ISNULL(GHN.CRLineID,'') CRLineID " : "") +
                ((((glObj.CODE == "GHOTEL") || (glObj.CODE == "YORK")) && glObj.CustomGLReportType == "customexcel")
                ? ",'' REPORT_GROUP,(SELECT TOP 1 REPORT_GROUP FROM GLLINE WHERE GLLINE.ID = GHN.DRLineID) DRLineGROUP,(SELECT TOP 1 REPORT_GROUP FROM GLLINE WHERE GLLINE.ID = GHN.CRLineID) CRLineGROUP ,'' REPORT_ORDER,(SELECT TOP 1 REPORT_ORDER FROM GLLINE WHERE GLLINE.ID = GHN.DRLineID) DRLineORDER,(SELECT TOP 1 REPORT_ORDER FROM GLLINE WHERE GLLINE.ID = GHN.CRLineID) CRLineORDER ,'' LineID,ISNULL(GHN.DRLineID, '') DRLineID,ISNULL(GHN.CRLineID, '') CRLineID " : "") +
                (glObj.CODE == "APBS"
                ? ", DRGLRemark,CRGLRemark, PayItemGroupCode " : "") +
                "FROM GLHEADER_NEW GHN " +
                ((glObj.CODE == "EXCLITAS")
                ? "LEFT JOIN GLCODE GC1 ON GHN.DRACCOUNT_ID = GC1.[ID] "
                : "LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE ") +
                ((glObj.CODE == "EXCLITAS")
                ? "LEFT JOIN GLCODE GC2 ON GHN.CRACCOUNT_ID = GC2.[ID] "
                : "LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE ");
            }

            // Runs the whole text in one call and passes dbconn.dbTrans with it. No parameters are
            // bound: glObj.CODE and CustomGLReportType only choose among fixed literals in C# and
            // never enter the SQL text themselves. The query has no ORDER BY, so row order in
            // dtReturn is not fixed, and the swapped and unswapped copies of a header row need not
            // be next to each other. Any exception FillTable raises is not caught here and reaches
            // the caller.
            dbconn.FillTable(strSql, dbconn.dbTrans, dtReturn);
            // If GLHEADER_NEW has no rows, every branch, including the unfiltered last one, yields
            // nothing and the query returns no rows. Otherwise the last branch alone gives at
            // least one row for each distinct header row, and the filtered branches add reversed
            // copies.
            return dtReturn;
        }
    }
}
