<%@ WebHandler Language="C#" CodeBehind="CPFLine.ashx.cs" Class="Lorrerex.eSolution.ePayroll.AddOn.Handler1" %>
