<%@ WebHandler Language="C#" CodeBehind="EmployeeList.ashx.cs" Class="Lorrerex.eSolution.ePayroll.IconMenu.Handler.EmployeeList" %>
