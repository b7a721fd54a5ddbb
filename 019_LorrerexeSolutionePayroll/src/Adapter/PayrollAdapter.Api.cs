using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PayrollAdapter = Lorrerex.eSolution.ePayroll.Adapters.PayrollAdapter;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    // The pay history API's JSON (PayrollAdapter.ApiPayHistory.cs, out of the build), on 006's PayrollAdapter, which cannot see Salary.
    public static class PayrollAdapterApi
    {
        public static string GenerateJsonData(this PayrollAdapter adapter, DataTable dtSalary, DataTable dtSalaryAllow, DataTable dtAllow, DataTable dtOT, DataTable dtNpl, DataTable dtRd, DataTable dtSf, DataTable dtMain)
        {
            string EmpNo = "";
            try
            {
                DataTable dt = new DataTable();

                adapter.ErrorLog += "\r\nGenerate Json Data Start->";

                adapter.ErrorLog += "\r\nSalary Loop Start";
                for (int i = 0; i < dtSalary.Rows.Count; i++)
                {

                    string EmpNumber = dtSalary.Rows[i]["EMP_NO"].ToString();

                    DataRow[] foundRow = dtMain.Select(@"EMP_NO='" + EmpNumber?.Trim() + "'");
                    DataTable dt1 = foundRow.CopyToDataTable<DataRow>();

                    for (int z = 0; z < dt1.Columns.Count; z++)
                    {
                        dtSalary.Rows[i][dt1.Columns[z].ColumnName] = dt1.Rows[0][z];
                    }

                }
                adapter.ErrorLog += "\r\nSalary Loop Done";

                PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(Salary));

                DataTable dtSalaryCopy = new DataTable();

                foreach (PropertyDescriptor prop in props)
                {
                    if (prop.Name == "Allowances")
                    {
                        continue;
                    }
                    dtSalaryCopy.Columns.Add(prop.Name, prop.PropertyType);
                }
                adapter.ErrorLog += "\r\nAllowance Loop Done";

                foreach (DataRow dr in dtSalary.Rows)
                {
                    DataRow drSalaryCOpy = dtSalaryCopy.NewRow();

                    if (drSalaryCOpy.Table.Rows.Count != dtSalary.Columns.Count)
                    {
                        EmpNo = "";
                    }

                    for (int i = 0; i < dtSalaryCopy.Columns.Count; i++)
                        drSalaryCOpy[i] = dr[i];
                    dtSalaryCopy.Rows.Add(drSalaryCOpy);
                }

                adapter.ErrorLog += "\r\nSalary2 Loop Done";

                List<Salary> Main = ConvertToList<Salary>(dtSalaryCopy);

                if (Main != null && Main.Count > 0)
                {
                    for (int i = 0; i < Main.Count; i++)
                    {
                        string Emp_No = Main[i].EmployeeCode;
                        string Period = Main[i].Period;
                        string Cycle = Main[i].Cycle;
                        Main[i].allowances = new List<Allowances>();

                        List<Allowances> Dtal = new List<Allowances>();

                        DataRow[] rows = dtSalaryAllow.Select(@"EMP_NO='" + Emp_No + "' AND PERIOD = '" + Period + "' AND CYCLE='" + Cycle + "'");

                        if (rows != null && rows.Length > 0)
                        {
                            DataTable dtAlow = rows.CopyToDataTable<DataRow>();

                            foreach (DataRow dr in dtAlow.Rows)
                            {
                                Allowances data = new Allowances();

                                data.code = dr["PAYCODE"].ToString().Trim();

                                if (data.code.ToUpper() == "FIXEDOT1.5" || data.code.ToUpper().Trim() == "SNP")
                                    continue;

                                DataRow[] rowsAllow = dtAllow.Select(@"ALLOW_CODE='" + data.code + "'");

                                if (rowsAllow != null && rowsAllow.Length > 0)
                                {
                                    data.name = rowsAllow[0]["DESC"].ToString().Trim();
                                    data.CPF = rowsAllow[0]["IS_FUND"].ToString().Trim() == string.Empty ? ' ' : Convert.ToChar(rowsAllow[0]["IS_FUND"]);
                                }

                                data.amount = dr["AMT_EE"].ToString().Trim() == "" ? 0.00 : Convert.ToDouble(dr["AMT_EE"]);
                                data.rate = dr["RATE"].ToString().Trim() == "" ? 0.00 : Convert.ToDouble(dr["RATE"]);
                                data.frequency = dr["FREQUENCY"].ToString().Trim() == "" ? 0.00 : Convert.ToDouble(dr["FREQUENCY"]);

                                data.type = data.amount >= 0 ? "Allowance" : "Deduction";

                                Dtal.Add(data);
                            }

                        }
                        rows = dtNpl.Select(@"EMP_NO='" + Emp_No + "' AND PERIOD = '" + Period + "' AND CYCLE='" + Cycle + "'");
                        if (rows != null && rows.Length > 0)
                        {
                            DataTable dtAlow = rows.CopyToDataTable<DataRow>();

                            foreach (DataRow dr in dtAlow.Rows)
                            {
                                Allowances data = new Allowances();

                                data.code = dr["PAYCODE"].ToString().Trim();
                                data.name = dr["PAYCODE"].ToString().Trim();

                                data.CPF = dr["CPFTYPE"].ToString().Trim() == string.Empty ? ' ' : Convert.ToChar(dr["CPFTYPE"]);

                                data.amount = dr["AMT_EE"].ToString().Trim() == "" ? 0.00 : Convert.ToDouble(dr["AMT_EE"]);
                                data.rate = dr["RATE"].ToString().Trim() == "" ? 0.00 : Convert.ToDouble(dr["RATE"]);
                                data.frequency = dr["FREQUENCY"].ToString().Trim() == "" ? 0.00 : Convert.ToDouble(dr["FREQUENCY"]);

                                data.type = data.amount >= 0 ? "Allowance" : "Deduction";

                                Dtal.Add(data);
                            }
                        }
                        rows = dtOT.Select(@"EMP_NO='" + Emp_No + "' AND PERIOD = '" + Period + "' AND CYCLE='" + Cycle + "'");
                        if (rows != null && rows.Length > 0)
                        {
                            DataTable dtAlow = rows.CopyToDataTable<DataRow>();

                            foreach (DataRow dr in dtAlow.Rows)
                            {
                                Allowances data = new Allowances();

                                data.code = dr["PAYCODE"].ToString().Trim();
                                data.name = dr["PAYCODE"].ToString().Trim();

                                data.CPF = dr["CPFTYPE"].ToString().Trim() == string.Empty ? ' ' : Convert.ToChar(dr["CPFTYPE"]);

                                data.amount = dr["AMT_EE"].ToString().Trim() == "" ? 0.00 : Convert.ToDouble(dr["AMT_EE"]);
                                data.rate = dr["RATE"].ToString().Trim() == "" ? 0.00 : Convert.ToDouble(dr["RATE"]);
                                data.frequency = dr["FREQUENCY"].ToString().Trim() == "" ? 0.00 : Convert.ToDouble(dr["FREQUENCY"]);

                                data.type = data.amount >= 0 ? "Allowance" : "Deduction";

                                Dtal.Add(data);
                            }
                        }
                        rows = dtRd.Select(@"EMP_NO='" + Emp_No + "' AND PERIOD = '" + Period + "' AND CYCLE='" + Cycle + "'");
                        if (rows != null && rows.Length > 0)
                        {
                            DataTable dtAlow = rows.CopyToDataTable<DataRow>();

                            foreach (DataRow dr in dtAlow.Rows)
                            {
                                Allowances data = new Allowances();

                                data.code = dr["PAYCODE"].ToString().Trim();
                                data.name = dr["PAYCODEDESC"].ToString().Trim();

                                data.CPF = dr["CPFTYPE"].ToString().Trim() == string.Empty ? ' ' : Convert.ToChar(dr["CPFTYPE"]);

                                data.amount = dr["AMT_EE"].ToString().Trim() == "" ? 0.00 : Convert.ToDouble(dr["AMT_EE"]);
                                data.rate = dr["RATE"].ToString().Trim() == "" ? 0.00 : Convert.ToDouble(dr["RATE"]);
                                data.frequency = dr["FREQUENCY"].ToString().Trim() == "" ? 0.00 : Convert.ToDouble(dr["FREQUENCY"]);

                                data.type = data.amount >= 0 ? "Allowance" : "Deduction";

                                Dtal.Add(data);
                            }
                        }
                        rows = dtSf.Select(@"EMP_NO='" + Emp_No + "' AND PERIOD = '" + Period + "' AND CYCLE='" + Cycle + "'");
                        if (rows != null && rows.Length > 0)
                        {
                            DataTable dtAlow = rows.CopyToDataTable<DataRow>();

                            foreach (DataRow dr in dtAlow.Rows)
                            {
                                Allowances data = new Allowances();
                                data.code = dr["PAYCODE"].ToString().Trim();
                                data.name = dr["PAYCODE"].ToString().Trim();

                                data.CPF = dr["CPFTYPE"].ToString().Trim() == string.Empty ? ' ' : Convert.ToChar(dr["CPFTYPE"]);

                                data.amount = dr["AMT_EE"].ToString().Trim() == "" ? 0.00 : Convert.ToDouble(dr["AMT_EE"]);
                                data.rate = dr["RATE"].ToString().Trim() == "" ? 0.00 : Convert.ToDouble(dr["RATE"]);
                                data.frequency = dr["FREQUENCY"].ToString().Trim() == "" ? 0.00 : Convert.ToDouble(dr["FREQUENCY"]);

                                data.type = data.amount >= 0 ? "Allowance" : "Deduction";
                                Dtal.Add(data);
                            }
                        }

                        Main[i].allowances = Dtal;
                    }
                }

                adapter.ErrorLog += "\r\nAll Loop Done. Convert Json";

                JObject rootObject = new JObject();

                string json = JsonConvert.SerializeObject(Main);

                var Data = JsonConvert.DeserializeObject(json);

                JToken token = (JToken)Data;

                rootObject.Add("salary", token);

                json = JsonConvert.SerializeObject(rootObject);

                return json;
            }
            catch (Exception ex)
            {
                throw new Exception(EmpNo + "\r\n" + ex.Message);
            }
        }

        private static List<T> ConvertToList<T>(DataTable dt)
        {
            var columnNames = dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName.ToLower()).ToList();
            var properties = typeof(T).GetProperties();
            return dt.AsEnumerable().Select(row =>
            {
                var objT = Activator.CreateInstance<T>();
                foreach (var pro in properties)
                {
                    if (columnNames.Contains(pro.Name.ToLower()))
                    {
                        try
                        {
                            pro.SetValue(objT, row[pro.Name]);
                        }
                        catch (Exception) { }
                    }
                }
                return objT;
            }).ToList();
        }
    }
}
