<%@ WebHandler Language="C#" CodeBehind="CompanyLogo.ashx.cs" Class="Lorrerex.eSolution.ePayroll.Handler.CompanyLogo" %>
