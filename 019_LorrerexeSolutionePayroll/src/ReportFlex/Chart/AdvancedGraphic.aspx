<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AdvancedGraphic.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Chart.AdvancedGraphic" %>
<%@ Register Src="~/MultiSelectDropDownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>AdvancedGraphic</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" />
        <asp:Panel ID="PanelDetail" runat="server" />
        <asp:GridView ID="GridDetail" runat="server" AutoGenerateColumns="false" OnRowCreated="GridField_RowCreated" OnRowCommand="GridDetail_RowCommand" OnRowDataBound="GridDetail_RowDataBound">
            <Columns>
                <asp:BoundField DataField="Code" HeaderText="Axis" />
                <asp:TemplateField HeaderText="ID"><ItemTemplate><asp:TextBox ID="txtID" runat="server" Text='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Code"><ItemTemplate><asp:TextBox ID="txtCode" runat="server" Text='<%# Eval("Code") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Detail"><ItemTemplate><asp:TextBox ID="txtDetail" runat="server" Text='<%# Eval("Detail") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Option"><ItemTemplate><asp:DropDownList ID="ddlOption" runat="server" DataTextField="Desc" DataValueField="Value" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="PeriodFrom"><ItemTemplate><asp:DropDownList ID="ddlPeriodFrom" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="PeriodTo"><ItemTemplate><asp:DropDownList ID="ddlPeriodTo" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Cycle"><ItemTemplate><uc:MultiSelectDropDownList ID="ddlCycle" runat="server" TextFieldName="Name" ValueFieldName="Code" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Range"><ItemTemplate><asp:TextBox ID="txtRange" runat="server" Text='<%# Eval("Range") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Button ID="btnItem" runat="server" Text="Chart" /><asp:Button ID="btnDelete" runat="server" Text="Delete" CommandName="DeleteCommand" CommandArgument='<%# Container.DataItemIndex %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" />
        <asp:Button ID="btnSaveProfile" runat="server" Text="btnSaveProfile" OnClick="btnSaveProfile_Click" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupProfile" runat="server" TargetControlID="btnPreview" PopupControlID="PanelProfile" />
        <asp:Panel ID="PanelProfile" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="lblGroup" runat="server" />
        ddlGroup <asp:DropDownList ID="ddlGroup" runat="server" DataTextField="DESCRIPTION" DataValueField="GROUP_ID" OnSelectedIndexChanged="ddlGroup_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="Label1" runat="server" />
        ddlAxisX <asp:DropDownList ID="ddlAxisX" runat="server" DataTextField="Desc" DataValueField="Value" OnSelectedIndexChanged="ddlAxisX_SelectedIndexChanged" AutoPostBack="true" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="PanelProfileParameter" runat="server" />
        <asp:GridView ID="GridAxisX" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:TemplateField><HeaderTemplate><asp:CheckBox ID="chbAxisX" runat="server" AutoPostBack="true" OnCheckedChanged="chbAxisX_CheckedChanged" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="itemCheckbox" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="Code" HeaderText="Code" />
                <asp:BoundField DataField="Desc" HeaderText="Description" />
            </Columns>
        </asp:GridView>
        <asp:RadioButton ID="rbCol" runat="server" GroupName="ChartType" Text="rbCol" />
        <asp:RadioButton ID="rbLine" runat="server" GroupName="ChartType" Text="rbLine" />
        <asp:RadioButton ID="rbPie" runat="server" GroupName="ChartType" Text="rbPie" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnAddtoList_Click" />
        <asp:Button ID="btnClose" runat="server" Text="btnClose" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupRange" runat="server" TargetControlID="btnClose" PopupControlID="PanelRange" />
        <asp:Panel ID="PanelRange" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel2" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:GridView ID="GridViewRange" runat="server" />
        <asp:HiddenField ID="HFGridIndex" runat="server" />
        <asp:Button ID="btnRange" runat="server" Text="btnRange" OnClick="btnRange_Click" />
        <asp:Button ID="btnOK" runat="server" Text="btnOK" OnClick="btnSaveRange_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtenderProfile" runat="server" TargetControlID="btnCancel" PopupControlID="PanelProfileEdit" />
        <asp:Panel ID="PanelProfileEdit" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Panel ID="PanelVertial" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel3" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:GridView ID="GridAxisXProfile" runat="server" AutoGenerateColumns="false" OnDataBound="GridAxisXProfile_DataBound">
            <Columns>
                <asp:TemplateField><HeaderTemplate><asp:CheckBox ID="chbAxisXProfile" runat="server" AutoPostBack="true" OnCheckedChanged="chbAxisXProfile_CheckedChanged" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="itemCheckbox" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="Code" HeaderText="Code" />
                <asp:BoundField DataField="Desc" HeaderText="Description" />
            </Columns>
        </asp:GridView>
        <asp:RadioButton ID="RadioButton1" runat="server" GroupName="EditChartType" Text="RadioButton1" />
        <asp:RadioButton ID="RadioButton2" runat="server" GroupName="EditChartType" Text="RadioButton2" />
        <asp:RadioButton ID="RadioButton3" runat="server" GroupName="EditChartType" Checked="true" Text="RadioButton3" />
        <asp:Button ID="btnProfileOk" runat="server" Text="btnProfileOk" OnClick="btnEditProfile_Click" />
        <asp:Button ID="btnProfileCancel" runat="server" Text="btnProfileCancel" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupPreview" runat="server" TargetControlID="btnProfileCancel" PopupControlID="PanelPreview" />
        <asp:Panel ID="PanelPreview" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Panel ID="Panel2" runat="server" />
        <asp:Label ID="lblselect" runat="server" />
        <asp:Label ID="lblX" runat="server" />
        ddlColumn <asp:DropDownList ID="ddlColumn" runat="server" />
        <asp:Label ID="lblWidth" runat="server" />
        ddlWidth <asp:DropDownList ID="ddlWidth" runat="server" />
        <asp:Label ID="lblHeight" runat="server" />
        ddlHeight <asp:DropDownList ID="ddlHeight" runat="server" />
        <asp:Button ID="btnPreviewOK" runat="server" OnClick="btnPreviewOk_Click" Text="btnPreviewOK" />
        <asp:Button ID="btnPreviewCancel" runat="server" Text="btnPreviewCancel" />
    </form>
</body>
</html>
