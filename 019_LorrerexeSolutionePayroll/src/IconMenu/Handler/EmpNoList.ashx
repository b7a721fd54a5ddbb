<%@ WebHandler Language="C#" CodeBehind="EmpNoList.ashx.cs" Class="Lorrerex.eSolution.ePayroll.IconMenu.Handler.ProcessedEmpNos" %>
