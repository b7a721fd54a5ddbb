<%@ WebHandler Language="C#" CodeBehind="SftpUploadHandler.ashx.cs" Class="Lorrerex.eSolution.ePayroll.Reports.PayslipFIleEncrypt.SftpUploadHandler" %>
