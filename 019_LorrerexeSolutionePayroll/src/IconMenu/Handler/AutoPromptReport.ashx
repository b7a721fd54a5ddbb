<%@ WebHandler Language="C#" CodeBehind="AutoPromptReport.ashx.cs" Class="Lorrerex.eSolution.ePayroll.IconMenu.Handler.AutoPromptReport" %>
