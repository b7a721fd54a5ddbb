<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="EmployeeInfoDetails.ascx.cs" Inherits="Lorrerex.eSolution.ePayroll.IconMenu.Handler.EmployeeInfoDetails" %>
<img id="imgEdit" runat="server" alt="" />
