using System;

namespace Lorrerex.eSolution.ePayroll.Enums
{
    /// <summary>
    /// Names the GL output code reads by their text (ToString): GL PARA keys (FILENAME, GLFORMAT,
    /// GL_RUNID, H_COUNT), file-name expression groups (DATE, COM, CODE, NNN), file extensions, the
    /// left-pad type L, and the ledger codes whose output has its own sheet layout.
    /// </summary>
    public enum GLOutputLabel : int
    {
        FILENAME,
        GLFORMAT,
        GL_RUNID,
        H_COUNT,
        DATE,
        COM,
        CODE,
        NNN,
        L,
        xls,
        xlsx,
        csv,
        txt,
        BRH,
        CBTL,
        CBTL1,
        DKSH,
        EXCLITAS,
        HNF,
        HNF_HCOUNT,
        ITSO,
        LPMK,
        NBSG,
        NCH,
        OMD,
        RES,
        SEA1,
        SEA2,
        SEA3,
        SGDSal,
        UCT,
        USDSal,
        YKGW
    }

    /// <summary>
    /// The COMMENT of a GL output template column: TOTAL marks the column that holds a row's total,
    /// ROW a row built from the template's lines.
    /// </summary>
    public enum GLOutputTemplateFormulaComment : int
    {
        TOTAL,
        ROW
    }
}
