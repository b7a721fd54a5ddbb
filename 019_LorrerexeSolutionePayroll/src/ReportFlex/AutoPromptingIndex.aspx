<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AutoPromptingIndex.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.AutoPromptingIndex" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>AutoPromptingIndex</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Label ID="lblSuccessMsg" runat="server" />
        <asp:Label ID="lblErrMsg" runat="server" />
        <asp:Label ID="lblSelection" runat="server" />
        ddlSelection <asp:DropDownList ID="ddlSelection" runat="server" AutoPostBack="true" OnSelectedIndexChanged="SelectionDDL_SelectedIndexChanged"><asp:ListItem Value="1">Service Year</asp:ListItem><asp:ListItem Value="2">Free Field</asp:ListItem><asp:ListItem Value="3">Others</asp:ListItem></asp:DropDownList>
        <table><tr><td id="Exp" runat="server"></td></tr></table>
        rdoServiceYear <asp:RadioButtonList ID="rdoServiceYear" runat="server"><asp:ListItem Value="HIRED_DATE">Hired Date</asp:ListItem></asp:RadioButtonList>
        <asp:Label ID="lblError" runat="server" />
        rdoOrder <asp:RadioButtonList ID="rdoOrder" runat="server"><asp:ListItem Value="1" Selected="True">Employee</asp:ListItem><asp:ListItem Value="0">Date</asp:ListItem></asp:RadioButtonList>
        <asp:Label ID="lblChildCare" runat="server" />
        txtChildCare <asp:TextBox ID="txtChildCare" runat="server" />
        <asp:CheckBox ID="chkCopyToAll" runat="server" Text="chkCopyToAll" />
        <asp:MultiView ID="MultiViewMain" runat="server">
            <asp:View ID="ViewAward" runat="server"></asp:View>
            <asp:View ID="ViewSVS" runat="server"></asp:View>
            <asp:View ID="ViewFree" runat="server"></asp:View>
        </asp:MultiView>
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="lblCostCenter" runat="server" />
        <asp:Label ID="lblCodeDesc" runat="server" />
        <asp:GridView ID="GridOther" runat="server" AutoGenerateColumns="false" DataKeyNames="ID"><Columns><asp:BoundField DataField="REPCODE" /><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chbEnabled1" runat="server" AutoPostBack="true" OnCheckedChanged="onCheck_Line15" /><asp:TextBox ID="txtDescOther" runat="server" Text='<%# Eval("REPDESC") %>' /><asp:TextBox ID="txtMonths1" runat="server" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:GridView ID="GridSVS" runat="server" AutoGenerateColumns="false" DataKeyNames="ID"><Columns><asp:BoundField DataField="REPCODE" /><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chbEnabled2" runat="server" /><asp:TextBox ID="txtSvsDesc" runat="server" Text='<%# Eval("REPDESC") %>' /><asp:TextBox ID="txtPara" runat="server" /><asp:TextBox ID="txtMonths2" runat="server" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="Label9" runat="server" />
        <asp:Label ID="Label10" runat="server" />
        <asp:Label ID="Label11" runat="server" />
        <asp:GridView ID="GridFree" runat="server" AutoGenerateColumns="false" DataKeyNames="ID"><Columns><asp:BoundField DataField="REPCODE" /><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chbEnabled3" runat="server" /><asp:TextBox ID="txtFreeDesc" runat="server" Text='<%# Eval("REPDESC") %>' /><lc:WebNumericEdit ID="txtMonths3" runat="server" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnPDFExport_Click" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExcelExport_Click" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label12" runat="server" />
    </form>
</body>
</html>
