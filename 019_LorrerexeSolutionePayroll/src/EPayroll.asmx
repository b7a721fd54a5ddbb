<%@ WebService Language="C#" CodeBehind="EPayroll.asmx.cs" Class="EPayroll" %>
