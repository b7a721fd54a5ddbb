<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ApiSubmissionOED_ePayroll_.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Report.ApiSubmissionOED" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ApiSubmissionOED</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Button ID="btnLoadCallBack" runat="server" Text="btnLoadCallBack" OnClick="btnLoadCallBack_Click" />
        <div id="fsSelection" runat="server"></div>
        txtReqName <asp:TextBox ID="txtReqName" runat="server" />
        txtReqEmail <asp:TextBox ID="txtReqEmail" runat="server" />
        <asp:Button ID="btnUpdReq" runat="server" Text="btnUpdReq" OnClick="btnUpdReq_Click" />
        <asp:Button ID="btnSaveReq" runat="server" Text="btnSaveReq" OnClick="btnSaveReq_Click" />
        <asp:Button ID="btnCancelReq" runat="server" Text="btnCancelReq" OnClick="btnCancelReq_Click" />
        <div id="Fieldset1" runat="server"></div>
        ddlCompanySelect <asp:DropDownList ID="ddlCompanySelect" runat="server" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
        <asp:Button ID="btnGen" runat="server" Text="btnGen" OnClick="btnGen_Click" />
        <asp:Button ID="btnCorPass" runat="server" Text="btnCorPass" OnClick="btnCorPass_Click" />
        <asp:Button ID="btnSubmit" runat="server" Text="btnSubmit" OnClick="btnSubmit_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
        <input type="hidden" id="hidApiRefresh" runat="server" />
    </form>
</body>
</html>
