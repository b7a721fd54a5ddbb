<%@ WebHandler Language="C#" CodeBehind="CPFAutocomplete.ashx.cs" Class="Lorrerex.eSolution.ePayroll.PayrollSetup.CPFAutocomplete" %>
