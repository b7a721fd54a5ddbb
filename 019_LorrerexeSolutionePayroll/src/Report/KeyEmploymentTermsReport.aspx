<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="KeyEmploymentTermsReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Report.KeyEmploymentTermsReport" %>
<%@ Register Src="~/UserControls/MultiSelectDropdownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>KeyEmploymentTermsReport</title>
</head>
<body>
    <form id="KeyEmploymentTermForm" runat="server">
        <asp:ScriptManager ID="smKeyEmploymentTermsReport" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlEmployee" runat="server" TextFieldName="EMP_NAME" ValueFieldName="EMP_NO" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnStandardReportPdf" runat="server" Text="btnStandardReportPdf" OnClick="btnStandardReportPdf_Click" />
        <asp:Button ID="btnStandardReportExcel" runat="server" Text="btnStandardReportExcel" OnClick="btnStandardReportExcel_Click" />
        <asp:Panel ID="Panel2" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:CheckBox ID="chkIncludeLogo" runat="server" Text="chkIncludeLogo" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Label9" runat="server" />
        <asp:Label ID="lblCodeTax" runat="server" />
        <asp:GridView ID="gvCodeTable" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundField DataField="Code" HeaderText="Code" />
                <asp:BoundField DataField="Desc" HeaderText="Desc" />
                <asp:TemplateField HeaderText="APY_MSG">
                    <ItemTemplate><asp:DropDownList ID="linkbtnapydesc" runat="server" DataSource='<%# LoadTable() %>' DataTextField="DESC" DataValueField="APY_MSG" ToolTip='<%# Eval("ID") %>' SelectedValue='<%# Eval("APY_MSG") %>' /></ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
