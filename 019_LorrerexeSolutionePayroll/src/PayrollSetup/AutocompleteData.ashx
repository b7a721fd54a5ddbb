<%@ WebHandler Language="C#" CodeBehind="AutocompleteData.ashx.cs" Class="Lorrerex.eSolution.ePayroll.PayrollSetup.AutocompleteData" %>
