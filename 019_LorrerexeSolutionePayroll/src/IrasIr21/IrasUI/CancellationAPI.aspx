<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CancellationAPI.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.CancellationAPI" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>CancellationAPI</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <div id="divGrid" runat="server"></div>
        <asp:GridView ID="gvSubmitted" runat="server" AutoGenerateColumns="false" DataKeyNames="RECORDID,DOCUMENT_IND,REVISION">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:Button ID="btnEdit" runat="server" Text='<%# Eval("RECORDID") %>' OnClick="btnEdit_Click" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><%# GetDocumentType(Eval("DOCUMENT_IND")) %></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="REVISION" />
                <asp:BoundField DataField="RCB_NO" />
                <asp:BoundField DataField="TOTAL" />
                <asp:TemplateField><ItemTemplate><%# GetDateFormat(Eval("SUB_DATE")) %></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <div id="legnedEntry" runat="server"></div>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnFirstNPO" runat="server" Text="btnFirstNPO" />
        <asp:Button ID="btnPreviousNPO" runat="server" Text="btnPreviousNPO" />
        ddlNextPageNo <asp:DropDownList ID="ddlNextPageNo" runat="server" OnSelectedIndexChanged="ddlNextPageNo_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblPageCount" runat="server" />
        <asp:Button ID="btnNextNPO" runat="server" Text="btnNextNPO" />
        <asp:Button ID="btnLastNPO" runat="server" Text="btnLastNPO" />
        txtSearch <asp:TextBox ID="txtSearch" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="btnSearch" OnClick="btnSearch_Click" />
        <asp:GridView ID="gvDetails" runat="server" AutoGenerateColumns="false" OnDataBound="gvDetails_DataBound">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:CheckBox ID="cbSelectAll_item" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblEmpNo" runat="server" Text='<%# Eval("EmployeeNo") %>' /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="EmployeeName" />
                <asp:BoundField DataField="IdType" />
                <asp:BoundField DataField="HiredDate" />
                <asp:BoundField DataField="TerminationDate" />
                <asp:TemplateField><ItemTemplate><%# CheckActive(Eval("Active")) %></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
