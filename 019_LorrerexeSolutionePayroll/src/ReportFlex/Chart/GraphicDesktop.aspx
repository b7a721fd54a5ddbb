<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GraphicDesktop.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Chart.GraphicDesktop" %>
<%@ Register Src="~/MultiSelectDropDownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>GraphicDesktop</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" />
        <asp:Button ID="btnProfileSetting" runat="server" Text="btnProfileSetting" OnClick="btnProfileSetting_Click" />
        <asp:Button ID="btnFakeProfileSetting" runat="server" Text="btnFakeProfileSetting" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupProfileSetting" runat="server" TargetControlID="btnFakeProfileSetting" PopupControlID="PanelProfileSetting" />
        <asp:Panel ID="PanelProfileSetting" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:GridView ID="GridProfileSetting" runat="server" AutoGenerateColumns="false" OnRowCreated="GridField_RowCreated" OnRowCommand="GridField_RowCommand">
            <Columns>
                <asp:TemplateField HeaderText="ID"><ItemTemplate><asp:TextBox ID="txtID" runat="server" Text='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="GroupId"><ItemTemplate><asp:TextBox ID="txtGroupId" runat="server" Text='<%# Eval("GroupId") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Code"><ItemTemplate><asp:TextBox ID="txtCode" runat="server" Text='<%# Eval("Code") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Detail"><ItemTemplate><asp:TextBox ID="txtDetail" runat="server" Text='<%# Eval("Detail") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Chart Option"><ItemTemplate><asp:DropDownList ID="ddlChartOption" runat="server" DataTextField="Desc" DataValueField="Value" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Cycle"><ItemTemplate><uc:MultiSelectDropDownList ID="ddlCycle" runat="server" TextFieldName="Name" ValueFieldName="Code" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Range"><ItemTemplate><asp:TextBox ID="txtRange" runat="server" Text='<%# Eval("Range") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Options"><ItemTemplate><asp:TextBox ID="txtOptions" runat="server" Text='<%# Eval("Options") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="ChartType"><ItemTemplate><asp:TextBox ID="txtChartType" runat="server" Text='<%# Eval("ChartType") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="PeriodFrom"><ItemTemplate><asp:TextBox ID="txtPeriodFrom" runat="server" Text='<%# Eval("PeriodFrom") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="PeriodTo"><ItemTemplate><asp:TextBox ID="txtPeriodTo" runat="server" Text='<%# Eval("PeriodTo") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Button ID="btnEditProfileItem" runat="server" Text="Edit" /><asp:Button ID="btnDelete" runat="server" Text="Delete" CommandName="DeleteCommand" CommandArgument='<%# Container.DataItemIndex %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" />
        <asp:Button ID="btnSaveProfile" runat="server" Text="btnSaveProfile" OnClick="btnSaveProfile_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupNewProfile" runat="server" TargetControlID="btnCancel" PopupControlID="PanelNewProfile" />
        <asp:Panel ID="PanelNewProfile" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="lblGroup" runat="server" />
        ddlGroup <asp:DropDownList ID="ddlGroup" runat="server" DataTextField="DESCRIPTION" DataValueField="GROUP_ID" OnSelectedIndexChanged="ddlGroup_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="SelectAxisX" runat="server" />
        ddlAxisX <asp:DropDownList ID="ddlAxisX" runat="server" DataTextField="Desc" DataValueField="Value" OnSelectedIndexChanged="ddlAxisX_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblNewPeriodFrom" runat="server" />
        ddlNewPeriodFrom <asp:DropDownList ID="ddlNewPeriodFrom" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" />
        <asp:Label ID="lblNewPeriodTo" runat="server" />
        ddlNewPeriodTo <asp:DropDownList ID="ddlNewPeriodTo" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" />
        <asp:Label ID="lblNewCycle" runat="server" />
        <uc:MultiSelectDropDownList ID="ddlNewCycle" runat="server" TextFieldName="Name" ValueFieldName="Code" />
        <asp:Label ID="lblChartType" runat="server" />
        ddlChartType <asp:DropDownList ID="ddlChartType" runat="server"><asp:ListItem Value="1">Column</asp:ListItem><asp:ListItem Value="2">Line</asp:ListItem><asp:ListItem Value="3">Pie</asp:ListItem></asp:DropDownList>
        <asp:UpdatePanel ID="UpdateProfileParameter" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="PanelProfileParameter" runat="server" />
        <asp:GridView ID="GridAxisX" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:TemplateField><HeaderTemplate><asp:CheckBox ID="chbAxisX" runat="server" AutoPostBack="true" OnCheckedChanged="chbAxisX_CheckedChanged" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="itemCheckbox" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="Code" HeaderText="Code" />
                <asp:BoundField DataField="Desc" HeaderText="Description" />
            </Columns>
        </asp:GridView>
        <asp:Button ID="btnSaveNewProfile" runat="server" Text="btnSaveNewProfile" OnClick="btnSaveNewProfile_Click" />
        <asp:Button ID="btnClose" runat="server" Text="btnClose" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupEditItem" runat="server" TargetControlID="btnClose" PopupControlID="PanelEditItem" />
        <asp:Panel ID="PanelEditItem" runat="server" />
        <asp:Label ID="lblEditItem" runat="server" />
        <asp:Label ID="lblEditPeriodFrom" runat="server" />
        HTEditCode <asp:TextBox ID="HTEditCode" runat="server" />
        HTEditRange <asp:TextBox ID="HTEditRange" runat="server" />
        HTEditGroupId <asp:TextBox ID="HTEditGroupId" runat="server" />
        HTEditOptions <asp:TextBox ID="HTEditOptions" runat="server" />
        ddlEditPeriodFrom <asp:DropDownList ID="ddlEditPeriodFrom" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" />
        <asp:Label ID="lblEditPeriodTo" runat="server" />
        ddlEditPeriodTo <asp:DropDownList ID="ddlEditPeriodTo" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" />
        <asp:Label ID="lblEditChartType" runat="server" />
        ddlEditChartType <asp:DropDownList ID="ddlEditChartType" runat="server"><asp:ListItem Value="1">Column</asp:ListItem><asp:ListItem Value="2">Line</asp:ListItem><asp:ListItem Value="3">Pie</asp:ListItem></asp:DropDownList>
        <asp:UpdatePanel ID="UpdateAxisXProfile" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="PanelAxisXProfile" runat="server" />
        <asp:GridView ID="GridAxisXProfile" runat="server" AutoGenerateColumns="false" OnDataBound="GridAxisXProfile_DataBound">
            <Columns>
                <asp:TemplateField><HeaderTemplate><asp:CheckBox ID="chbAxisXProfile" runat="server" AutoPostBack="true" OnCheckedChanged="chbAxisXProfile_CheckedChanged" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="itemCheckbox" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="Code" HeaderText="Code" />
                <asp:BoundField DataField="Desc" HeaderText="Description" />
            </Columns>
        </asp:GridView>
        <asp:HiddenField ID="HFGridIndex" runat="server" />
        <asp:Button ID="btnSaveEditItem" runat="server" Text="btnSaveEditItem" Onclick="btnSaveEditItem_click" />
        <asp:Button ID="btnCloseEdit" runat="server" Text="btnCloseEdit" />
    </form>
</body>
</html>
