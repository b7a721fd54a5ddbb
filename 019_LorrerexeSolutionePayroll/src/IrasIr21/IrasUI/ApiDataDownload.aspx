<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ApiDataDownload.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.ApiDataDownload" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ApiDataDownload</title>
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
        <asp:GridView ID="gvMain" runat="server" />
        ddlBatchIndi <asp:DropDownList ID="ddlBatchIndi" runat="server" OnSelectedIndexChanged="ddlBatchIndi_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblRevision" runat="server" />
        ddlRevision <asp:DropDownList ID="ddlRevision" runat="server" OnSelectedIndexChanged="ddlRevision_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblTotalCount" runat="server" />
    </form>
</body>
</html>
