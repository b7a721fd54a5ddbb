<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="EmployeeInfoPayroll.ascx.cs" Inherits="Lorrerex.eSolution.ePayroll.IconMenu.Handler.EmployeeInfoPayroll" %>
<%@ Register Src="~/IconMenu/Handler/CurrentCycle.ascx" TagPrefix="uc" TagName="CurrentCycle" %>
<img id="PimgEdit" runat="server" alt="" />
<uc:CurrentCycle ID="PayrollCurrentCycle" runat="server" />
