/*
 * Offers one insert entry point taking a GL object and a value, beside a private parameter
 * dictionary; the method's try block contains no statements, so a call returns at once.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
 
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class GLOracleDAL
    {
        private Dictionary<string, object> param;

        public void GLOracle_Insert(GL glObj, Object value)
        {
            try
            { 
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
