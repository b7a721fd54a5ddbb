/*
 * Copies GL parameter settings from a DataTable into a GL object and into members of this class.
 * Each setting is found by filtering the table on its KEY column, and the trimmed PARAMETER text
 * of the first matching row is used. A key that is absent leaves its target unchanged.
 * Comma-separated settings become string lists. For CODE "CBTL" and "DMES", extra keys are parsed
 * into cost-centre and company mapping structures. The category is also kept in glCategory so that
 * other members of the class can use it after this method has run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using System.Web;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using GL = Lorrerex.eSolution.ePayroll.BO.GL;
    public partial class GLPerformanceAdapter 
    {
        /// <summary>
        /// Holds the GL_TYPE value from the latest RenderGLParamData call, so it reflects whichever
        /// parameter table was loaded last.
        /// </summary>
        private string glCategory;
        protected DbConnect DbConn;

        #region GL PARAMETER KEY
        
            /// <summary>
            /// Works through the settings one key at a time. Before most lookups, glObj.KEY is set
            /// to the key being read, so after the call it holds "EXCLITEM". If a key appears more
            /// than once in dtGLPara, only the first row counts.
            /// </summary>
            public void RenderGLParamData(ref GL glObj, DataTable dtGLPara)
        {
            
            DataRow[] dr;
            //Get lump sum
            dr = dtGLPara.Select("KEY='LUMP_SUM'");
            //LumpSum Checkbox - Get Parameter
            if (dr.Length > 0)
                glObj.GL_LUMP_SUM = dr[0]["PARAMETER"].ToString().Trim();

            //GLLine - Key
            glObj.KEY = "GLLINE";
            dr = dtGLPara.Select("KEY='GLLINE'");
            if (dr.Length > 0)
                glObj.GLDESC = dr[0]["PARAMETER"].ToString().Trim();

            
            // HasGLLine is set only when the GLLINE parameter text is exactly "GLLINE". It is
            // never reset to false here, so a true value from earlier stays.
            if (glObj.GLDESC.Trim() == "GLLINE")

                glObj.HasGLLine = true;

            //SDF - Key
            glObj.KEY = "GL_SDF";
            dr = dtGLPara.Select("KEY='GL_SDF'");
            if (dr.Length > 0)
                glObj.SDFRounding = dr[0]["PARAMETER"].ToString().Trim();


            //Get Category - Key
            glObj.KEY = "GL_TYPE";
            // After this lookup, the category is copied to glCategory, and HasGLHeaderCategory
            // becomes true when the category is non-blank.
            dr = dtGLPara.Select("KEY='GL_TYPE'");
            if (dr.Length > 0)
                glObj.Category = dr[0]["PARAMETER"].ToString().Trim();

            //To utilise this variable in ViewCode_data()
            glCategory = glObj.Category;



            //Category Restriction Actions
            //GL_TYPE Checkbox - Get Category Header
            if (!string.IsNullOrEmpty(glObj.Category.Trim()))
                glObj.HasGLHeaderCategory = true;

            //CPF - Key
            glObj.KEY = "CPF";
            dr = dtGLPara.Select("KEY='CPF'");
            if (dr.Length > 0)
                glObj.BONUPARA = dr[0]["PARAMETER"].ToString().Trim();


            //NOCOSCTR - KEY
            glObj.KEY = "NOCOSCTR";
            dr = dtGLPara.Select("KEY='NOCOSCTR'");
            if (dr.Length > 0)
                glObj.NOCOSTCTR = dr[0]["PARAMETER"].ToString().Trim();

            //VB_CODE - KEY
            glObj.KEY = "VB_CODE";
            dr = dtGLPara.Select("KEY='VB_CODE'");
            if (dr.Length > 0)
                glObj.BONUSV = dr[0]["PARAMETER"].ToString().Trim();

            //SUM_ITEM - KEY (LUMP_SUM_PAYITEM)
            glObj.KEY = "SUM_ITEM";
            dr = dtGLPara.Select("KEY='SUM_ITEM'");
            if (dr.Length > 0)
                glObj.LUMP_SUM_PAYITEM = dr[0]["PARAMETER"].ToString().Trim();

            //GL_DRACC
            glObj.KEY = "GL_DRACC";
            dr = dtGLPara.Select("KEY='GL_DRACC'");
            if (dr.Length > 0)
                glObj.DUMMY_DRACC = dr[0]["PARAMETER"].ToString().Trim();

            //CST_MAP
            glObj.KEY = "CST_MAP";
            dr = dtGLPara.Select("KEY='CST_MAP'");
            if (dr.Length > 0)
                glObj.CST_MAPPING = dr[0]["PARAMETER"].ToString().Trim();


                glObj.KEY = "BLANKCST";
                dr = dtGLPara.Select("KEY='BLANKCST'");
                if (dr.Length > 0)
                    glObj.BlankCostCentreGLCode = dr[0]["PARAMETER"].ToString().Trim();

                glObj.KEY = "SIN01";
                dr = dtGLPara.Select("KEY='SIN01'");
                if (dr.Length > 0)
                    SIN01 = dr[0]["PARAMETER"].ToString().Trim();

                glObj.KEY = "CHEQ_ACC";
                dr = dtGLPara.Select("KEY='CHEQ_ACC'");
                if (dr.Length > 0)
                    CHEQ_ACC = dr[0]["PARAMETER"].ToString().Trim();

                glObj.KEY = "DUMMYACC";
                dr = dtGLPara.Select("KEY='DUMMYACC'");
                if (dr.Length > 0)
                    DUMMYACC = dr[0]["PARAMETER"].ToString().Trim();

                glObj.KEY = "EXCLITEM";
                // SPLITEXCLITEM starts as an empty string, so a missing EXCLITEM key still goes
                // through Split. That gives a list holding one empty string: "A,B" gives
                // ["A","B"], while no key gives [""].
                string SPLITEXCLITEM = "";
                dr = dtGLPara.Select("KEY='EXCLITEM'");
                if (dr.Length > 0)
                    SPLITEXCLITEM = dr[0]["PARAMETER"].ToString().Trim();
                EXCLITEMList = SPLITEXCLITEM != null ? SPLITEXCLITEM.Split(',').ToList() : new List<string>();

                //GL parameters for CBTL
                if (glObj.CODE == "CBTL")
                {
                    //TRAINEE - KEY
                    dr = dtGLPara.Select("KEY='TRAINEE'");
                    if (dr.Length > 0)
                    {
                        string SPLITTRAINEE = dr[0]["PARAMETER"].ToString().Trim();
                        // TRAINEECATList is replaced only when the TRAINEE key exists; otherwise
                        // it keeps its previous contents.
                        TRAINEECATList = SPLITTRAINEE != null ? SPLITTRAINEE.Split(',').ToList() : new List<string>();
                    }

                    //DCSTCTR - KEY
                    dr = dtGLPara.Select("KEY='DCSTCTR'");
                    if (dr.Length > 0)
                        DefaultCostCentre = dr[0]["PARAMETER"].ToString().Trim();

                    //GL_ASACC - KEY
                    dr = dtGLPara.Select("KEY='GL_ASACC'");
                    if (dr.Length > 0)
                    {
                        string SPLITGL_ASACC = dr[0]["PARAMETER"].ToString().Trim();
                        GL_ASACCList = SPLITGL_ASACC != null ? SPLITGL_ASACC.Split(',').ToList() : new List<string>();
                    }

                    // CST_MAP uses ';' between groups, ',' between pairs and ':' between name and
                    // value. For example, "a:1,b:2;c:3" becomes two dictionaries, {A:1, B:2} and
                    // {C:3}.
                    dr = dtGLPara.Select("KEY='CST_MAP'");
                    if (dr.Length > 0)
                    {

                        string SPLITCST_MAP = dr[0]["PARAMETER"].ToString().Trim();
                        List<string> SPLITCST_MAPList = SPLITCST_MAP != null ? SPLITCST_MAP.Split(';').ToList() : new List<string>();


                        foreach (string cst_map in SPLITCST_MAPList)
                        {
                            Dictionary<string, string> dictArray = new Dictionary<string, string>();
                            string[] keykeyvalue = cst_map.Split(',');
                            foreach (string keyvalue in keykeyvalue)
                            {
                                // A pair without a colon is skipped. With several colons, only the
                                // first two parts are used, so "a:1:x" maps A to "1".
                                string[] key = keyvalue.Split(':');
                                if (key.Length < 2)
                                    continue;
                                // Names are upper-cased, so "a" and "A" collide, and the later
                                // pair overwrites the earlier one.
                                dictArray[key[0].ToString().ToUpper()] = key[1].ToString();

                            }
                            // CST_MAP_List is appended to and never cleared here, so repeated
                            // calls keep adding dictionaries.
                            CST_MAP_List.Add(dictArray);
                        }
                    }

                }

                if (glObj.CODE == "DMES")
                {
                    //LINE_MAP - KEY
                    dr = dtGLPara.Select("KEY='LINE_MAP'");
                    if (dr.Length > 0)
                    {
                        string SPLITLINE_MAP = dr[0]["PARAMETER"].ToString().Trim();
                        // LineMapList keeps its earlier value when LINE_MAP is missing.
                        LineMapList = SPLITLINE_MAP != null ? SPLITLINE_MAP.Split(',').ToList() : new List<string>();
                    }

                    //COM MAP - KEY
                    dr = dtGLPara.Select("KEY='COM_MAP'");
                    if (dr.Length > 0)
                    {
                        string SPLITCOM_MAP = dr[0]["PARAMETER"].ToString().Trim();
                        COMMAPList = SPLITCOM_MAP != null ? SPLITCOM_MAP.Split(',').ToList() : new List<string>();
                    }


                    // This loop runs even when COM_MAP is absent, using whatever COMMAPList
                    // already held. Only items with exactly one colon are mapped, so "X:1" maps X
                    // to "1" and "X:1:2" is ignored. Names keep their case, and a repeated name
                    // overwrites the earlier code.
                    foreach (string item in COMMAPList)
                    {
                        var keyvalue = item.Split(':');
                        if (keyvalue.Length == 2)
                        {
                            // Map name to code
                            companyMapcodeDictionary[keyvalue[0]] = keyvalue[1];
                        }
                    }
                 
                }



            
        }
        #endregion

    }

}
