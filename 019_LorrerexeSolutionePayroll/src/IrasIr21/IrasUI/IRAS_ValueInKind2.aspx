<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IRAS_ValueInKind2.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.IRAS_ValueInKind2" MasterPageFile="~/IrasIr21/IrasUI/IRASMasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <input type="hidden" id="hfID" runat="server" />
    <asp:ValidationSummary ID="vsDetail" runat="server" />
    <table id="Table1" runat="server"><tr><td></td></tr></table>
    <asp:Button ID="btnFirst" runat="server" Text="btnFirst" />
    <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" />
    <asp:Button ID="btnNext" runat="server" Text="btnNext" />
    <asp:Button ID="btnLast" runat="server" Text="btnLast" />
    <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" />
    <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
    <asp:Label ID="lblRecordType" runat="server" />
    <asp:Label ID="lblSelectedCompany" runat="server" />
    <input type="button" id="closeFormIras" runat="server" value="closeFormIras" />
    <input type="button" id="closeFormIr21" runat="server" value="closeFormIr21" />
    <asp:Label ID="Label2" runat="server" />
    ddlEmployee <cdd:ePayrollDropDown ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
    <asp:Label ID="lblIrasAddress" runat="server" />
    ddlIrasAddress <asp:DropDownList ID="ddlIrasAddress" runat="server" OnSelectedIndexChanged="ddlIrasAddress_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="1">1</asp:ListItem></asp:DropDownList>
    <asp:Label ID="lblTotalCount" runat="server" />
    <asp:Panel ID="pnlMain" runat="server" />
    txtOCCP_FROM <asp:TextBox ID="txtOCCP_FROM" runat="server" OnTextChange="txtOCCP_FROM_TextChange" />
    txtOCCP_TO <asp:TextBox ID="txtOCCP_TO" runat="server" />
    txtNO_OF_EMP_SHARE <asp:TextBox ID="txtNO_OF_EMP_SHARE" runat="server" />
    txtNO_OF_DAY <asp:TextBox ID="txtNO_OF_DAY" runat="server" />
    txtAVRentPaindbyEmployer <asp:TextBox ID="txtAVRentPaindbyEmployer" runat="server" />
    txtADDR1 <asp:TextBox ID="txtADDR1" runat="server" />
    txtAvPremisesForPeriodProvide <asp:TextBox ID="txtAvPremisesForPeriodProvide" runat="server" />
    txtADDR2 <asp:TextBox ID="txtADDR2" runat="server" />
    txtTOT_OF_FURNITURE <asp:TextBox ID="txtTOT_OF_FURNITURE" runat="server" />
    txtADDR3 <asp:TextBox ID="txtADDR3" runat="server" />
    txtRentPaidIncludeRental <asp:TextBox ID="txtRentPaidIncludeRental" runat="server" />
    txtPOSTAL <asp:TextBox ID="txtPOSTAL" runat="server" />
    <asp:CheckBox ID="chkIsAddress" runat="server" Text="chkIsAddress" OnCheckedChanged="chkIsAddress_CheckedChanged" AutoPostBack="true" />
    txtTaxableValue <asp:TextBox ID="txtTaxableValue" runat="server" />
    ddlTypeofFurnished <asp:DropDownList ID="ddlTypeofFurnished" runat="server"><asp:ListItem Value="N">N</asp:ListItem><asp:ListItem Value="P">P</asp:ListItem><asp:ListItem Value="F">F</asp:ListItem></asp:DropDownList>
    txtRentPaidByEmp <asp:TextBox ID="txtRentPaidByEmp" runat="server" />
    <asp:Button ID="btnClear" runat="server" Text="btnClear" OnClick="btnClear_Click" />
    <asp:Button ID="btnCalculate" runat="server" Text="btnCalculate" />
    <asp:CheckBox ID="chkOverwrite" runat="server" Text="chkOverwrite" />
    txtRESIDENCE_VALUE <asp:TextBox ID="txtRESIDENCE_VALUE" runat="server" />
    txtPUBLICUTILITIES <asp:TextBox ID="txtPUBLICUTILITIES" runat="server" />
    txtTEL <asp:TextBox ID="txtTEL" runat="server" />
    txtPAGER <asp:TextBox ID="txtPAGER" runat="server" />
    txtSUITCASE <asp:TextBox ID="txtSUITCASE" runat="server" />
    txtGOLFBAG <asp:TextBox ID="txtGOLFBAG" runat="server" />
    txtCAMERA <asp:TextBox ID="txtCAMERA" runat="server" />
    txtSERVANT <asp:TextBox ID="txtSERVANT" runat="server" />
    txtDRIVER <asp:TextBox ID="txtDRIVER" runat="server" />
    txtUPKEEP <asp:TextBox ID="txtUPKEEP" runat="server" />
    <input type="hidden" id="hidCalendarDay" runat="server" />
    <input type="hidden" id="hidIsDataChanged" runat="server" />
    <asp:Button ID="btnHidden" runat="server" Text="btnHidden" OnClick="btnHidden_Click" />
</asp:Content>
