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
        ddlValidateSubmitted <asp:DropDownList ID="ddlValidateSubmitted" runat="server" OnSelectedIndexChanged="ddlValidateSubmitted_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="V" /><asp:ListItem Value="S" /></asp:DropDownList>
        <asp:GridView ID="gvMain" runat="server" AutoGenerateColumns="false" OnRowCommand="GvMain_RowCommand" OnRowDataBound="GvMain_RowDataBound">
            <Columns>
                <asp:BoundField DataField="RECORDID" HeaderText="RECORDID" />
                <asp:BoundField DataField="DOCUMENTID" HeaderText="DOCUMENTID" />
                <asp:BoundField DataField="TOTAL" HeaderText="TOTAL" />
                <asp:TemplateField HeaderText="IRAS_STATUSCODE"><ItemTemplate><asp:Label ID="lblDocumentID" runat="server" Text='<%# Eval("IRAS_STATUSCODE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate>
                    <asp:LinkButton ID="btnDownload" runat="server" Text="btnDownload" CommandName="DownloadJson" CommandArgument='<%# Eval("RECORDID") %>' />
                    <asp:LinkButton ID="btnDownloadMessage" runat="server" Text="btnDownloadMessage" CommandName="DownloadJsonMessage" CommandArgument='<%# Eval("RECORDID") %>' />
                </ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        ddlBatchIndi <asp:DropDownList ID="ddlBatchIndi" runat="server" OnSelectedIndexChanged="ddlBatchIndi_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="O" /><asp:ListItem Value="A" /></asp:DropDownList>
        <asp:Label ID="lblRevision" runat="server" />
        ddlRevision <asp:DropDownList ID="ddlRevision" runat="server" OnSelectedIndexChanged="ddlRevision_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblTotalCount" runat="server" />
    </form>
</body>
</html>
