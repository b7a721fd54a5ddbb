<%@ WebHandler Language="C#" CodeBehind="DownloadJson.ashx.cs" Class="Lorrerex.eSolution.ePayroll.Iras.Handlers.DownloadJson" %>
