<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="FormIndex.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.FormIndex" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>FormIndex</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="lblIrasYear" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="lblAssementYear" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="lblCompReg" runat="server" />
        <asp:Label ID="lblCompanyRegistration" runat="server" />
        <asp:Label ID="lableUserID" runat="server" />
        <asp:Label ID="lblUserID" runat="server" />
        <asp:Label ID="lblCompany_Select" runat="server" />
        <asp:Label ID="lblCompany" runat="server" />
        <asp:Label ID="lblQuery_Selection" runat="server" />
        <asp:Label ID="lblQuerySelection" runat="server" />
        <div id="legnedEntry" runat="server"></div>
        <asp:Button ID="btnAddNew" runat="server" Text="btnAddNew" OnClick="btnAddNew_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <asp:Button ID="btnDownload" runat="server" Text="btnDownload" OnClick="btnDownload_Click" />
        <asp:Label ID="lblDownloadGuide" runat="server" />
        ddlControlType <asp:DropDownList ID="ddlControlType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="RefreshFilter"><asp:ListItem Value="A8A" /><asp:ListItem Value="ADJ" /><asp:ListItem Value="A8B" /><asp:ListItem Value="IRREFUND" /></asp:DropDownList>
        <asp:Label ID="lblCompanyCode" runat="server" />
        ddlCompanyCodeByRcbNo <asp:DropDownList ID="ddlCompanyCodeByRcbNo" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        <asp:Label ID="lblBatchIndecator" runat="server" />
        ddlBatchIndicator <asp:DropDownList ID="ddlBatchIndicator" runat="server" AutoPostBack="true" OnSelectedIndexChanged="RefreshFilter"><asp:ListItem Value="O" /><asp:ListItem Value="A" /><asp:ListItem Value="R" /></asp:DropDownList>
        <asp:Label ID="lblRevision" runat="server" />
        ddlRevision <asp:DropDownList ID="ddlRevision" runat="server" />
        txtBatchID <asp:TextBox ID="txtBatchID" runat="server" />
        <asp:Button ID="btnQueryByBatchID" runat="server" Text="btnQueryByBatchID" OnClick="btnQueryByBatchID_Click" />
        <asp:Button ID="btnFirstNPO" runat="server" Text="btnFirstNPO" />
        <asp:Button ID="btnPreviousNPO" runat="server" Text="btnPreviousNPO" />
        ddlNextPageNo <asp:DropDownList ID="ddlNextPageNo" runat="server" OnSelectedIndexChanged="ddlNextPageNo_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblPageCount" runat="server" />
        <asp:Button ID="btnNextNPO" runat="server" Text="btnNextNPO" />
        <asp:Button ID="btnLastNPO" runat="server" Text="btnLastNPO" />
        txtSearch <asp:TextBox ID="txtSearch" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="btnSearch" OnClick="btnSearch_Click" />
        <asp:Label ID="lblTotalCount" runat="server" />
        <asp:CheckBox ID="chkCheckAll" runat="server" Text="chkCheckAll" />
        <asp:GridView ID="gvMain" runat="server" AutoGenerateColumns="false" DataKeyNames="EMP_NO" OnRowCreated="gvMain_RowCreated" OnPreRender="gvMain_PreRender" OnDataBound="gvMain_DataBound">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSelectMain" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Button ID="btnEdit" runat="server" Text='<%# Eval("EMP_NO") %>' OnClick="btnEdit_Click" /><asp:Label ID="lblCode" runat="server" Text='<%# Eval("EMP_NO") %>' /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="EMP_NAME" />
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
