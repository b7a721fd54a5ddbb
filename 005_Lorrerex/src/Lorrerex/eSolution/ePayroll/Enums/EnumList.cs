using System;

namespace Lorrerex.eSolution.ePayroll.Enums
{
    /// <summary>
    /// Enum values of Log Types 
    /// </summary>
    public enum LogType : int
    {
        /// <summary>
        /// The numbers are set explicitly and may be stored as integers. Do not renumber them. Zero
        /// is not a member.
        /// </summary>
        Error = 1,
        Warning = 2,
        Information = 3
    }

    /// <summary>
    /// Enum for GL Output File Format
    /// </summary>
    public enum GLOutputFormat : int
    {        
        /// <summary>
        /// The explicit values may be saved in settings or templates. Add new formats at the end
        /// with new numbers.
        /// </summary>
        Excel = 1,
        Text = 2,
        Csv = 3,
        Standard = 4,
        TextRaw = 5,
        ExcelRaw = 6,
        TextStandard = 7,
        TextCustom = 8,
        ExcelStandard = 9,
        /// <summary>
        /// No format chosen yet.
        /// </summary>
        None = 0
    }

    /// <summary>
    /// Enum for GL Output Template Formula Code
    /// </summary>
    public enum GLOutputTemplateFormulaCode : int
    {
        /// <summary>
        /// Fix Text
        /// </summary>
        FIX = 1,

        /// <summary>
        /// Field Value
        /// </summary>
        FIELD = 2,

        /// <summary>
        /// Field Value Description (traced back to code table if an input)
        /// </summary>
        FDESC = 3,

        /// <summary>
        /// Reference Field Value 
        /// </summary>
        REFD = 4,

        /// <summary>
        /// Amount with D/C sign
        /// </summary>
        AMT_D = 5,

        /// <summary>
        /// Amount with D/C sign
        /// </summary>
        AMT_C = 6,

        /// <summary>
        /// Amount 
        /// </summary>
        AMT_DC = 7,

        /// <summary>
        /// Output Table Amount to be posted
        /// </summary>
        POST = 8,

        /// <summary>
        /// Value of Control Param
        /// </summary>
        GLPARA = 9,

        /// <summary>
        /// Indicator of whether a record is under certain sub-condition. Format :   If condition T Then  F,
        /// </summary>
        FLOGIC = 10,

        /// <summary>
        /// Field Value Description (traced back to code table if an input). Description is specified. 
        /// </summary>
        FDESCX = 11,

        /// <summary>
        /// Display All records inside dataset with certain delimiter
        /// </summary>
        DATASET_H = 12,

        /// <summary>
        /// Display All records inside dataset with certain delimiter
        /// </summary>
        DATASET = 13,


        /// <summary>
        /// Formular for Grand Total
        /// </summary>
        GTOTAL = 14,

        /// <summary>
        /// Next run number from output Table
        /// </summary>
        RUNNO = 15,

        /// <summary>
        /// Description of Footer Message
        /// </summary>
        FOOTERMSG = 16
    }

}
