<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ApiDataDownload_MCO.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.ApiDataDownload_MCO" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ApiDataDownload_MCO</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="scriptmanger1" runat="server" />
        <asp:UpdatePanel ID="updatepanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Label ID="lblHeader" runat="server" />
        <asp:Label ID="lblApiUrl" runat="server" />
        ddlCompanyCodeByRcbNo <asp:DropDownList ID="ddlCompanyCodeByRcbNo" runat="server" OnSelectedIndexChanged="ddlCompanyCodeByRcbNo_SelectedIndexChanged" AutoPostBack="true" />
        ddlUserID <asp:DropDownList ID="ddlUserID" runat="server" OnSelectedIndexChanged="ddlUserID_SelectedIndexChanged" AutoPostBack="true" />
        ddlValidateSubmitted <asp:DropDownList ID="ddlValidateSubmitted" runat="server" OnSelectedIndexChanged="ddlValidateSubmitted_SelectedIndexChanged" AutoPostBack="true" />
        txtIR8A <asp:TextBox ID="txtIR8A" runat="server" />
        <asp:Label ID="lblTotalIR8A" runat="server" />
        <asp:Label ID="lbl1" runat="server" />
        <asp:Button ID="btntxtIR8ADownload" runat="server" Text="btntxtIR8ADownload" OnClick="btntxtIR8ADownload_Click" />
        <asp:HiddenField ID="hfIR8ARecordID" runat="server" />
        txtIR8S <asp:TextBox ID="txtIR8S" runat="server" />
        <asp:Label ID="lblTotalIR8S" runat="server" />
        <asp:Label ID="lbl2" runat="server" />
        <asp:Button ID="btntxtIR8SDownload" runat="server" Text="btntxtIR8SDownload" OnClick="btntxtIR8SDownload_Click" />
        <asp:HiddenField ID="hfIR8SRecordID" runat="server" />
        txtAppendix8A <asp:TextBox ID="txtAppendix8A" runat="server" />
        <asp:Label ID="lblTotalA8A" runat="server" />
        <asp:Label ID="lbl3" runat="server" />
        <asp:Button ID="btntxtA8ADownload" runat="server" Text="btntxtA8ADownload" OnClick="btntxtA8ADownload_Click" />
        <asp:HiddenField ID="hfA8ARecordID" runat="server" />
        txtAppendix8B <asp:TextBox ID="txtAppendix8B" runat="server" />
        <asp:Label ID="lblTotalA8B" runat="server" />
        <asp:Label ID="lbl4" runat="server" />
        <asp:Button ID="btntxtA8BDownload" runat="server" Text="btntxtA8BDownload" OnClick="btntxtA8BDownload_Click" />
        <asp:HiddenField ID="hfA8BRecordID" runat="server" />
        ddlBatchIndi <asp:DropDownList ID="ddlBatchIndi" runat="server" OnSelectedIndexChanged="ddlBatchIndi_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblTotalCount" runat="server" />
    </form>
</body>
</html>
