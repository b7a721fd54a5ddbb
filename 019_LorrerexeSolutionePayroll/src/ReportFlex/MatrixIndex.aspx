<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MatrixIndex.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.MatrixIndex" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>MatrixIndex</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="label9" runat="server" />
        <asp:Label ID="lblCode" runat="server" />
        <asp:Label ID="label4" runat="server" />
        txtDescr2 <asp:TextBox ID="txtDescr2" runat="server" />
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" />
        <asp:Panel ID="panelAxisX" runat="server" />
        ddlAxisX <asp:DropDownList ID="ddlAxisX" runat="server" DataValueField="Value" DataTextField="Desc" OnSelectedIndexChanged="ddlAxisX_SelectedIndexChanged" AutoPostBack="true" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="Panel1" runat="server" />
        <asp:GridView ID="GridAxisX" runat="server" AutoGenerateColumns="false"><Columns><asp:TemplateField><HeaderTemplate><asp:CheckBox ID="chbAxisX" runat="server" AutoPostBack="true" OnCheckedChanged="chbAxisX_CheckedChanged" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="itemCheckbox1" runat="server" /></ItemTemplate></asp:TemplateField><asp:BoundField DataField="CODE" /></Columns></asp:GridView>
        <asp:Panel ID="panelAxisY" runat="server" />
        ddlAxisY <asp:DropDownList ID="ddlAxisY" runat="server" DataValueField="Value" DataTextField="Desc" OnSelectedIndexChanged="ddlAxisY_SelectedIndexChanged" AutoPostBack="true" />
        <asp:UpdatePanel ID="UpdatePanel2" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="Panel2" runat="server" />
        <asp:GridView ID="GridAxisY" runat="server" AutoGenerateColumns="false"><Columns><asp:TemplateField><HeaderTemplate><asp:CheckBox ID="chbAxisY" runat="server" AutoPostBack="true" OnCheckedChanged="chbAxisY_CheckedChanged" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="itemCheckbox2" runat="server" /></ItemTemplate></asp:TemplateField><asp:BoundField DataField="CODE" /></Columns></asp:GridView>
        <asp:Panel ID="panelRange" runat="server" />
        <asp:Button ID="btnAdd" runat="server" Text="btnAdd" OnClick="btnAddRange_Click" />
        <asp:UpdatePanel ID="UpdatePanel5" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="PanelSalary" runat="server" />
        <asp:GridView ID="GridViewRange" runat="server" AutoGenerateColumns="false"><Columns><asp:TemplateField><ItemTemplate><lc:WebNumericEdit ID="txtRange1" runat="server" Text='<%# Eval("FROM") %>' /><lc:WebNumericEdit ID="txtRange2" runat="server" Text='<%# Eval("TO") %>' /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
        <asp:Panel ID="panelRow1" runat="server" />
        ddlRow1 <asp:DropDownList ID="ddlRow1" runat="server" DataValueField="Value" DataTextField="Desc" OnSelectedIndexChanged="ddlRow1_SelectedIndexChanged" AutoPostBack="true" />
        <asp:UpdatePanel ID="UpdatePanel3" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="Panel3" runat="server" />
        <asp:GridView ID="GridRow1" runat="server" AutoGenerateColumns="false"><Columns><asp:TemplateField><HeaderTemplate><asp:CheckBox ID="chbRow1" runat="server" AutoPostBack="true" OnCheckedChanged="chbRow1_CheckedChanged" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="itemCheckbox3" runat="server" /></ItemTemplate></asp:TemplateField><asp:BoundField DataField="CODE" /></Columns></asp:GridView>
        <asp:Panel ID="panelRow2" runat="server" />
        ddlRow2 <asp:DropDownList ID="ddlRow2" runat="server" DataValueField="Value" DataTextField="Desc" OnSelectedIndexChanged="ddlRow2_SelectedIndexChanged" AutoPostBack="true" />
        <asp:UpdatePanel ID="UpdatePanel4" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="Panel4" runat="server" />
        <asp:GridView ID="GridRow2" runat="server" AutoGenerateColumns="false"><Columns><asp:TemplateField><HeaderTemplate><asp:CheckBox ID="chbRow2" runat="server" AutoPostBack="true" OnCheckedChanged="chbRow2_CheckedChanged" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="itemCheckbox4" runat="server" /></ItemTemplate></asp:TemplateField><asp:BoundField DataField="CODE" /></Columns></asp:GridView>
        <asp:Button ID="btnPreview1" runat="server" Text="btnPreview1" OnClick="btnPreview1_Click" />
        <asp:Button ID="btnReset" runat="server" Text="btnReset" OnClick="btnReset_Click" />
        <asp:Button ID="btnSelect" runat="server" Text="btnSelect" OnClick="btnSelect_Click" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnPDFExport_Click" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExcelExport_Click" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtenderPrint" runat="server" TargetControlID="btnHidden" PopupControlID="PanelPrintDialog" />
        <asp:Panel ID="PanelPrintDialog" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        radioPrintOption <asp:RadioButtonList ID="radioPrintOption" runat="server"><asp:ListItem Value="A" Selected="True">Head Count</asp:ListItem><asp:ListItem Value="B">Head Count %</asp:ListItem><asp:ListItem Value="C">Value</asp:ListItem><asp:ListItem Value="D">Value %</asp:ListItem></asp:RadioButtonList>
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtenderSave" runat="server" TargetControlID="btnCancel" PopupControlID="PanelSaveDialogue" />
        <asp:Panel ID="PanelSaveDialogue" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="lblName" runat="server" />
        txtName <asp:TextBox ID="txtName" runat="server" />
        <asp:Label ID="lblDescr" runat="server" />
        txtDescr <asp:TextBox ID="txtDescr" runat="server" />
        <asp:Button ID="btnSave2" runat="server" Text="btnSave2" />
        <asp:Button ID="btnCancel2" runat="server" Text="btnCancel2" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtenderMatricList" runat="server" TargetControlID="btnCancel2" PopupControlID="PanelMatric" />
        <asp:Panel ID="PanelMatric" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:GridView ID="GridMatric" runat="server" OnSelectedIndexChanging="GridMatric_SelectedIndexChanging" OnRowDeleting="GridMatric_RowDeleting" />
        <asp:Button ID="btnMatrixCancel" runat="server" Text="btnMatrixCancel" />
    </form>
</body>
</html>
