<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IRAS_API_APEX.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.IRAS_API_APEX" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IRAS_API_APEX</title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="hidApiRefresh" runat="server" />
        <input type="hidden" id="BlockSubmit" runat="server" />
        <input type="hidden" id="hidIsProduction" runat="server" />
        <input type="hidden" id="hidByPass" runat="server" />
        <input type="hidden" id="hidProxyUrl" runat="server" />
        <asp:Label ID="lblApiUrl" runat="server" />
        <asp:CheckBox ID="chkByTaxAgent" runat="server" Text="chkByTaxAgent" />
        txtUserIC <asp:TextBox ID="txtUserIC" runat="server" />
        <asp:CheckBox ID="chkIR8A" runat="server" Text="chkIR8A" />
        <asp:Label ID="lblTotalIR8A" runat="server" />
        <asp:Label ID="lbl1" runat="server" />
        <asp:LinkButton ID="liViewIR8ASummary" runat="server" Text="liViewIR8ASummary" />
        <asp:LinkButton ID="liViewIR8A" runat="server" Text="liViewIR8A" OnClick="liViewIR8A_Click" />
        <asp:CheckBox ID="chkIR8S" runat="server" Text="chkIR8S" />
        <asp:Label ID="lblTotalIR8S" runat="server" />
        <asp:Label ID="lbl2" runat="server" />
        <asp:LinkButton ID="liViewIR8S" runat="server" Text="liViewIR8S" OnClick="liViewIR8S_Click" />
        <asp:CheckBox ID="chkA8A" runat="server" Text="chkA8A" />
        <asp:Label ID="lblTotalA8A" runat="server" />
        <asp:Label ID="lbl3" runat="server" />
        <asp:LinkButton ID="liViewA8A" runat="server" Text="liViewA8A" OnClick="liViewA8A_Click" />
        <asp:CheckBox ID="chkA8B" runat="server" Text="chkA8B" />
        <asp:Label ID="lblTotalA8B" runat="server" />
        <asp:Label ID="lbl4" runat="server" />
        <asp:LinkButton ID="liViewA8B" runat="server" Text="liViewA8B" OnClick="liViewA8B_Click" />
        <asp:CheckBox ID="chkSupp" runat="server" Text="chkSupp" />
        <asp:Label ID="lblTotalSupp" runat="server" />
        <asp:Label ID="lbl5" runat="server" />
        <asp:LinkButton ID="liViewSupp" runat="server" Text="liViewSupp" OnClick="liViewSupp_Click" />
        ddlSubmittedBatch <asp:DropDownList ID="ddlSubmittedBatch" runat="server" />
        <asp:LinkButton ID="btnSubmittedReportSummary" runat="server" Text="btnSubmittedReportSummary" />
        <asp:LinkButton ID="btnSubmittedIrasReport" runat="server" Text="btnSubmittedIrasReport" />
        ddlBatchIndi <asp:DropDownList ID="ddlBatchIndi" runat="server" />
        <div id="fieldProxy" runat="server"></div>
        txtProxyDomain <asp:TextBox ID="txtProxyDomain" runat="server" />
        txtProxyUser <asp:TextBox ID="txtProxyUser" runat="server" />
        txtProxyPassword <asp:TextBox ID="txtProxyPassword" runat="server" />
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <table><tr><td id="tdCorpPass" runat="server"></td></tr></table>
        <asp:Button ID="btnCorPass" runat="server" Text="btnCorPass" />
        <asp:Label ID="lblStep2" runat="server" />
        <asp:Button ID="btnValidate" runat="server" Text="btnValidate" OnClick="btnValidate_Click" />
        <asp:Label ID="lblStep4" runat="server" />
        <asp:Button ID="btnSubmit" runat="server" Text="btnSubmit" OnClick="btnSubmit_Click" />
        <asp:Label ID="lblCorpPassExpired" runat="server" />
        <asp:Label ID="lblTotalCount" runat="server" />
        <asp:HiddenField ID="hidSubmitType" runat="server" />
        <asp:CheckBox ID="chkGeneratePayZero" runat="server" Text="chkGeneratePayZero" />
        <asp:CheckBox ID="chkExclude21" runat="server" Text="chkExclude21" />
        <asp:ScriptManager ID="scriptmanger1" runat="server" />
        <asp:UpdatePanel ID="updatepanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Label ID="lblHeader" runat="server" />
        ddlCompanyCodeByRcbNo <asp:DropDownList ID="ddlCompanyCodeByRcbNo" runat="server" />
        <asp:Label ID="lblIdOfPerson" runat="server" />
        txtIR8A <asp:TextBox ID="txtIR8A" runat="server" />
        txtIR8S <asp:TextBox ID="txtIR8S" runat="server" />
        txtAppendix8A <asp:TextBox ID="txtAppendix8A" runat="server" />
        txtAppendix8B <asp:TextBox ID="txtAppendix8B" runat="server" />
        txtSupp <asp:TextBox ID="txtSupp" runat="server" />
        <div id="tableSubmittedBatch" runat="server"></div>
        <div id="fieldGenerate" runat="server"></div>
        <table id="tableBatch" runat="server"><tr><td></td></tr></table>
        <asp:CheckBox ID="chkIsNegative" runat="server" Text="chkIsNegative" />
        ddlNameofCpf <asp:DropDownList ID="ddlNameofCpf" runat="server" />
        <asp:LinkButton ID="btnDetailMessage" runat="server" Text="btnDetailMessage" OnClick="btnDetailMessage_Click" />
        <table id="table1" runat="server"><tr><td></td></tr></table>
        <table id="tableGenerate" runat="server"><tr><td></td></tr></table>
        <asp:Label ID="lblCountExpired" runat="server" />
        <asp:Button ID="btnLoadCallBack" runat="server" Text="btnLoadCallBack" OnClick="btnLoadCallBack_Click" />
    </form>
</body>
</html>
