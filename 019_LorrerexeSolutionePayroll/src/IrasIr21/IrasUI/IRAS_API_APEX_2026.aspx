<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IRAS_API_APEX_2026.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.IRAS_API_APEX_2026" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IRAS_API_APEX_2026</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="scriptmanger1" runat="server" />
        <asp:UpdatePanel ID="updatepanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <input type="hidden" id="hidApiRefresh" runat="server" />
        <input type="hidden" id="BlockSubmit" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <input type="hidden" id="hidIsProduction" runat="server" />
        <input type="hidden" id="hidByPass" runat="server" />
        <input type="hidden" id="hidProxyUrl" runat="server" />
        <asp:Label ID="lblHeader" runat="server" />
        <asp:Label ID="lblApiUrl" runat="server" />
        <asp:Label ID="lblRcbNo" runat="server" />
        <asp:Label ID="lblCompany" runat="server" />
        ddlCompanyCodeByRcbNo <asp:DropDownList ID="ddlCompanyCodeByRcbNo" runat="server" OnSelectedIndexChanged="ddlCompanyCodeByRcbNo_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblIdOfPerson" runat="server" />
        <asp:CheckBox ID="chkByTaxAgent" runat="server" Text="chkByTaxAgent" />
        txtUserIC <asp:TextBox ID="txtUserIC" runat="server" />
        <asp:GridView ID="gvMain" runat="server" />
        <div id="tableSubmittedBatch" runat="server"></div>
        ddlSubmittedBatch <asp:DropDownList ID="ddlSubmittedBatch" runat="server" OnSelectedIndexChanged="ddlSubmittedBatch_SelectedIndexChanged" AutoPostBack="true" />
        <asp:LinkButton ID="btnSubmittedReportSummary" runat="server" Text="btnSubmittedReportSummary" OnClick="btnSubmittedReportSummary_Click" />
        <asp:LinkButton ID="btnSubmittedIrasReport" runat="server" Text="btnSubmittedIrasReport" OnClick="btnSubmittedIrasReport_Click" />
        <div id="fieldGenerate" runat="server"></div>
        <asp:CheckBox ID="chkGeneratePayZero" runat="server" Text="chkGeneratePayZero" />
        <asp:CheckBox ID="chkExclude21" runat="server" Text="chkExclude21" />
        <table id="tableBatch" runat="server"><tr><td></td></tr></table>
        ddlBatchIndi <asp:DropDownList ID="ddlBatchIndi" runat="server" OnSelectedIndexChanged="ddlBatchIndi_SelectedIndexChanged" AutoPostBack="true" />
        <asp:CheckBox ID="chkIsNegative" runat="server" Text="chkIsNegative" />
        <asp:Label ID="lblRevision" runat="server" />
        ddlRevision <asp:DropDownList ID="ddlRevision" runat="server" OnSelectedIndexChanged="ddlRevision_SelectedIndexChanged" AutoPostBack="true" />
        <div id="fieldProxy" runat="server"></div>
        <table id="table1" runat="server"><tr><td></td></tr></table>
        txtProxyDomain <asp:TextBox ID="txtProxyDomain" runat="server" />
        txtProxyUser <asp:TextBox ID="txtProxyUser" runat="server" />
        txtProxyPassword <asp:TextBox ID="txtProxyPassword" runat="server" />
        <table id="tableGenerate" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <table><tr><td id="tdCorpPass" runat="server"></td></tr></table>
        <asp:Button ID="btnCorPass" runat="server" Text="btnCorPass" OnClick="btnCorPass_Click" />
        <asp:Label ID="lblStep2" runat="server" />
        <asp:Button ID="btnValidate" runat="server" Text="btnValidate" OnClick="btnValidate_Click" />
        <asp:Label ID="lblStep4" runat="server" />
        <asp:Button ID="btnSubmit" runat="server" Text="btnSubmit" OnClick="btnSubmit_Click" />
        <asp:Label ID="lblCorpPassExpired" runat="server" />
        <asp:Label ID="lblCountExpired" runat="server" />
        <asp:Label ID="lblTotalCount" runat="server" />
        <asp:Button ID="btnLoadCallBack" runat="server" Text="btnLoadCallBack" OnClick="btnLoadCallBack_Click" />
        <asp:HiddenField ID="hidSubmitType" runat="server" />
    </form>
</body>
</html>
