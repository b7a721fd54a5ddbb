<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_ProrateAllowanceSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CompanySetup.N_ProrateAllowanceSetup" MasterPageFile="~/CompanySetup/GlobalSettingPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpCompany" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:Button ID="imgDelete" runat="server" Text="imgDelete" OnClick="imgDelete_Click" />
    <asp:HiddenField ID="hfID" runat="server" />
    <asp:HiddenField ID="hfCode" runat="server" />
    <asp:Button ID="btnLoadALlow" runat="server" Text="btnLoadALlow" OnClick="btnLoadALlow_Click" />
    <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
    <asp:Label ID="Label7" runat="server" />
    ddlSearchBy <asp:DropDownList ID="ddlSearchBy" runat="server" />
    ddlProfileCode <asp:DropDownList ID="ddlProfileCode" runat="server" DataTextField="Code" DataValueField="Code" OnSelectedIndexChanged="ddlProfileCode_SelectedIndexChanged" AutoPostBack="true" />
    txtProfileName <asp:TextBox ID="txtProfileName" runat="server" />
    <asp:Button ID="btnOtherCodeEffective" runat="server" Text="btnOtherCodeEffective" />
    ddlProrateFormula <asp:DropDownList ID="ddlProrateFormula" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="" Text=" " /></asp:DropDownList>
    <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    <asp:CheckBox ID="chkNPLAbsent" runat="server" Text="chkNPLAbsent" />
    <asp:CheckBox ID="chkIsFixOT" runat="server" Text="chkIsFixOT" />
    <asp:CheckBox ID="chkGRPFormula" runat="server" Text="chkGRPFormula" />
    <asp:GridView ID="gvProrateAllowance" runat="server" DataKeyNames="ID">
        <Columns><asp:TemplateField><ItemTemplate><asp:HiddenField ID="hfProrateCode" runat="server" /><asp:TextBox ID="txtCode" runat="server" /><asp:CheckBox ID="chkIsNPL" runat="server" /><asp:CheckBox ID="chkIsAbsent" runat="server" /><asp:CheckBox ID="chkIsANL" runat="server" /><asp:CheckBox ID="chkISSIC" runat="server" /><asp:CheckBox ID="chkISNSP" runat="server" /><asp:TextBox ID="txtOther1" runat="server" /><asp:TextBox ID="txtOther2" runat="server" /><asp:TextBox ID="txtOther3" runat="server" /><asp:TextBox ID="txtOther4" runat="server" /><asp:TextBox ID="txtOther5" runat="server" /><asp:Button ID="imgDelete" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    txtSearch <asp:TextBox ID="txtSearch" runat="server" />
    listLeaveCode <asp:ListBox ID="listLeaveCode" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    <asp:Label ID="Label3" runat="server" />
    <asp:Label ID="Label4" runat="server" />
    <asp:Label ID="lblCodeTax" runat="server" />
    <asp:Label ID="lblCodeCPF" runat="server" />
    <asp:Label ID="lblCodeOT" runat="server" />
    <asp:Label ID="lblCodeNPL" runat="server" />
    <asp:Label ID="lblCodeGRP" runat="server" />
    <asp:Label ID="Label25" runat="server" />
    <asp:Label ID="Label26" runat="server" />
    <asp:Label ID="Label41" runat="server" />
    <asp:Label ID="Label33" runat="server" />
    <asp:Label ID="Label34" runat="server" />
    <asp:Label ID="Label28" runat="server" />
    <asp:Label ID="Label27" runat="server" />
    <asp:Label ID="Label35" runat="server" />
    <asp:Label ID="Label36" runat="server" />
    <asp:Label ID="Label37" runat="server" />
    <asp:Label ID="Label38" runat="server" />
    <asp:Label ID="Label32" runat="server" />
    <asp:Label ID="Label39" runat="server" />
    <asp:Label ID="Label29" runat="server" />
    <asp:Label ID="Label40" runat="server" />
    <asp:Label ID="Label31" runat="server" />
    <asp:Label ID="Label30" runat="server" />
    <asp:GridView ID="gvAllowDeducPopup" runat="server" DataKeyNames="IS_PRORATE,IS_FORMULA">
        <Columns><asp:BoundField /></Columns>
    </asp:GridView>
    <asp:GridView ID="gvAllowDeducPopupMY" runat="server" DataKeyNames="IS_ACTIVE,IS_DEDUCTION">
        <Columns><asp:TemplateField><ItemTemplate><asp:Label ID="lblAllowCode" runat="server" /></ItemTemplate></asp:TemplateField><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /></Columns>
    </asp:GridView>
    <asp:Label ID="Label5" runat="server" />
    <asp:Label ID="Label6" runat="server" />
    <div id="divAddNewProrateAllownce">
    <asp:Label ID="labelCode" runat="server" />
    txtCode <asp:TextBox ID="txtCode" runat="server" />
    <asp:Label ID="labelDescription" runat="server" />
    txtDesc <asp:TextBox ID="txtDesc" runat="server" />
    txtDeductionAmountCode <asp:TextBox ID="txtDeductionAmountCode" runat="server" />
    ddlProrateFormualItem <asp:DropDownList ID="ddlProrateFormualItem" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    <asp:CheckBox ID="NPL" runat="server" Text="NPL" />
    <asp:CheckBox ID="ABS" runat="server" Text="ABS" />
    <asp:CheckBox ID="ANN" runat="server" Text="ANN" />
    <asp:CheckBox ID="SIC" runat="server" Text="SIC" />
    <asp:CheckBox ID="NSP" runat="server" Text="NSP" />
    txtAddNewOther1 <asp:TextBox ID="txtAddNewOther1" runat="server" />
    <asp:HiddenField ID="hfAddNewOther1" runat="server" />
    txtAddNewOther6 <asp:TextBox ID="txtAddNewOther6" runat="server" />
    <asp:HiddenField ID="HiddenField1" runat="server" />
    txtAddNewOther11 <asp:TextBox ID="txtAddNewOther11" runat="server" />
    <asp:HiddenField ID="HiddenField2" runat="server" />
    txtAddNewOther2 <asp:TextBox ID="txtAddNewOther2" runat="server" />
    <asp:HiddenField ID="hfAddNewOther2" runat="server" />
    txtAddNewOther7 <asp:TextBox ID="txtAddNewOther7" runat="server" />
    <asp:HiddenField ID="HiddenField3" runat="server" />
    txtAddNewOther12 <asp:TextBox ID="txtAddNewOther12" runat="server" />
    <asp:HiddenField ID="HiddenField4" runat="server" />
    txtAddNewOther3 <asp:TextBox ID="txtAddNewOther3" runat="server" />
    <asp:HiddenField ID="hfAddNewOther3" runat="server" />
    txtAddNewOther8 <asp:TextBox ID="txtAddNewOther8" runat="server" />
    <asp:HiddenField ID="HiddenField5" runat="server" />
    txtAddNewOther13 <asp:TextBox ID="txtAddNewOther13" runat="server" />
    <asp:HiddenField ID="HiddenField6" runat="server" />
    txtAddNewOther4 <asp:TextBox ID="txtAddNewOther4" runat="server" />
    <asp:HiddenField ID="hfAddNewOther4" runat="server" />
    txtAddNewOther9 <asp:TextBox ID="txtAddNewOther9" runat="server" />
    <asp:HiddenField ID="HiddenField7" runat="server" />
    txtAddNewOther14 <asp:TextBox ID="txtAddNewOther14" runat="server" />
    <asp:HiddenField ID="HiddenField8" runat="server" />
    txtAddNewOther5 <asp:TextBox ID="txtAddNewOther5" runat="server" />
    <asp:HiddenField ID="hfAddNewOther5" runat="server" />
    txtAddNewOther10 <asp:TextBox ID="txtAddNewOther10" runat="server" />
    <asp:HiddenField ID="HiddenField9" runat="server" />
    txtAddNewOther15 <asp:TextBox ID="txtAddNewOther15" runat="server" />
    <asp:HiddenField ID="HiddenField10" runat="server" />
    <asp:Button ID="btnAddNewRecord" runat="server" Text="btnAddNewRecord" OnClientClick="return AddNewRecord();" />
    <asp:Button ID="btnAddNewCancel" runat="server" Text="btnAddNewCancel" />
    <asp:Label ID="lblAddNewErrorMessage" runat="server" />
    <asp:Label ID="lblSuccess" runat="server" />
    </div>
    <script type="text/javascript">
        function GetValue(code, desc) { document.getElementById('<%= txtCode.ClientID %>').value = code; document.getElementById('<%= txtDesc.ClientID %>').value = desc; }
        function AddNewRecord() {
            var v = function (id) { var e = document.getElementById(id); return e.type == 'checkbox' ? (e.checked ? 'T' : 'F') : e.value; };
            var p = { ID: '', CODE: v('<%= txtCode.ClientID %>'), NPL: v('<%= NPL.ClientID %>'), ABS: v('<%= ABS.ClientID %>'), ANN: v('<%= ANN.ClientID %>'), SIC: v('<%= SIC.ClientID %>'), NSP: v('<%= NSP.ClientID %>'),
                FMLR: v('<%= ddlProrateFormualItem.ClientID %>'), ABSENT: v('<%= chkNPLAbsent.ClientID %>'), GRP: v('<%= chkGRPFormula.ClientID %>'), FIXOT: v('<%= chkIsFixOT.ClientID %>'),
                PROFILECODE: v('<%= ddlProfileCode.ClientID %>'), DEDUCT_CODE: v('<%= txtDeductionAmountCode.ClientID %>'), CrossRate: '' };
            for (var i = 1; i <= 15; i++) p['OTH' + i] = v('<%= txtAddNewOther1.ClientID %>'.replace(/1$/, i));
            var x = new XMLHttpRequest(); x.open('POST', 'N_ProrateAllowanceSetup.aspx/SaveData', false); x.setRequestHeader('Content-Type', 'application/json; charset=utf-8'); x.send(JSON.stringify({ param: p }));
            document.getElementById('<%= lblSuccess.ClientID %>').innerHTML = JSON.parse(x.responseText).d; return false;
        }
    </script>
</asp:Content>
