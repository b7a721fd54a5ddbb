<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Bank.Default" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Default</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="Period" runat="server"><asp:Label ID="lblPeriod" runat="server" /></div>
        <div id="Company" runat="server">ddlComp <asp:DropDownList ID="ddlComp" runat="server" /></div>
        <div id="EmpBank" runat="server">
            <asp:Label ID="lblEmpr" runat="server" />
            ddlEmpr <asp:DropDownList ID="ddlEmpr" runat="server" />
            <asp:Label ID="lblCompanyCode" runat="server" />
        </div>
        ListBox1 <asp:ListBox ID="ListBox1" runat="server" />
        <asp:Panel ID="panel1" runat="server">
            gbCycle <asp:RadioButtonList ID="gbCycle" runat="server">
                <asp:ListItem Value="0">Mid Month</asp:ListItem>
                <asp:ListItem Value="1">End Month</asp:ListItem>
                <asp:ListItem Value="2">Mid and End Month</asp:ListItem>
                <asp:ListItem Value="3">Special Period</asp:ListItem>
                <asp:ListItem Value="4">Bonus Period</asp:ListItem>
                <asp:ListItem Value="5">Week 1</asp:ListItem>
                <asp:ListItem Value="6">Week 2</asp:ListItem>
                <asp:ListItem Value="7">Week 3</asp:ListItem>
                <asp:ListItem Value="8">Week 4</asp:ListItem>
                <asp:ListItem Value="9">Week 5</asp:ListItem>
            </asp:RadioButtonList>
            <asp:CheckBox ID="bonusBox" runat="server" Text="bonusBox" />
            <asp:CheckBox ID="specBox" runat="server" Text="specBox" />
            <asp:CheckBox ID="chkW1" runat="server" Text="chkW1" />
            <asp:CheckBox ID="chkW2" runat="server" Text="chkW2" />
            <asp:CheckBox ID="chkW3" runat="server" Text="chkW3" />
            <asp:CheckBox ID="chkW4" runat="server" Text="chkW4" />
            <asp:CheckBox ID="chkW5" runat="server" Text="chkW5" />
        </asp:Panel>
        <asp:Label ID="lblcomboBox0" runat="server" />
        comboBox0 <asp:DropDownList ID="comboBox0" runat="server" />
        <asp:Label ID="lbltextBox0" runat="server" />
        textBox0 <asp:TextBox ID="textBox0" runat="server" />
        <asp:Label ID="lbldateEdit1" runat="server" />
        dateEdit1 <asp:TextBox ID="dateEdit1" runat="server" />
        <asp:Label ID="lbldateEdit2" runat="server" />
        dateEdit2 <asp:TextBox ID="dateEdit2" runat="server" />
        <asp:Label ID="lbldateEdit3" runat="server" />
        dateEdit3 <asp:TextBox ID="dateEdit3" runat="server" />
        <asp:Label ID="lbldateEdit4" runat="server" />
        dateEdit4 <asp:TextBox ID="dateEdit4" runat="server" />
        <asp:Label ID="lbldateEdit5" runat="server" />
        dateEdit5 <asp:TextBox ID="dateEdit5" runat="server" />
        <asp:Label ID="lbldateEdit6" runat="server" />
        dateEdit6 <asp:TextBox ID="dateEdit6" runat="server" />
        <asp:Label ID="lbldateEdit7" runat="server" />
        dateEdit7 <asp:TextBox ID="dateEdit7" runat="server" />
        <asp:Label ID="lbldateEdit8" runat="server" />
        dateEdit8 <asp:TextBox ID="dateEdit8" runat="server" />
        <asp:Label ID="lbldateEdit9" runat="server" />
        dateEdit9 <asp:TextBox ID="dateEdit9" runat="server" />
        <asp:Label ID="lbltextBox1" runat="server" />
        textBox1 <asp:TextBox ID="textBox1" runat="server" />
        <asp:Label ID="lbltextBox2" runat="server" />
        textBox2 <asp:TextBox ID="textBox2" runat="server" />
        <asp:Label ID="lbltextBox3" runat="server" />
        textBox3 <asp:TextBox ID="textBox3" runat="server" />
        <asp:Label ID="lbltextBox4" runat="server" />
        textBox4 <asp:TextBox ID="textBox4" runat="server" />
        <asp:Label ID="lbltextBox5" runat="server" />
        textBox5 <asp:TextBox ID="textBox5" runat="server" />
        <asp:Label ID="lbltextBox6" runat="server" />
        textBox6 <asp:TextBox ID="textBox6" runat="server" />
        <asp:Label ID="lbltextBox7" runat="server" />
        textBox7 <asp:TextBox ID="textBox7" runat="server" />
        <asp:Label ID="lbltextBox8" runat="server" />
        textBox8 <asp:TextBox ID="textBox8" runat="server" />
        <asp:Label ID="lbltextBox9" runat="server" />
        textBox9 <asp:TextBox ID="textBox9" runat="server" />
        <asp:Label ID="lblcomboBox1" runat="server" />
        comboBox1 <asp:DropDownList ID="comboBox1" runat="server" />
        <asp:Label ID="lblcomboBox2" runat="server" />
        comboBox2 <asp:DropDownList ID="comboBox2" runat="server" />
        <asp:Label ID="lblcomboBox3" runat="server" />
        comboBox3 <asp:DropDownList ID="comboBox3" runat="server" />
        <asp:Label ID="lblcomboBox4" runat="server" />
        comboBox4 <asp:DropDownList ID="comboBox4" runat="server" />
        <asp:Label ID="lblcomboBox5" runat="server" />
        comboBox5 <asp:DropDownList ID="comboBox5" runat="server" />
        <asp:Label ID="lblcomboBox6" runat="server" />
        comboBox6 <asp:DropDownList ID="comboBox6" runat="server" />
        <asp:Label ID="lblcomboBox7" runat="server" />
        comboBox7 <asp:DropDownList ID="comboBox7" runat="server" />
        <asp:Label ID="lblcomboBox8" runat="server" />
        comboBox8 <asp:DropDownList ID="comboBox8" runat="server" />
        <asp:Label ID="lblcomboBox9" runat="server" />
        comboBox9 <asp:DropDownList ID="comboBox9" runat="server" />
        <asp:CheckBox ID="checkBox1" runat="server" Text="checkBox1" />
        <asp:CheckBox ID="checkBox2" runat="server" Text="checkBox2" />
        <asp:CheckBox ID="checkBox3" runat="server" Text="checkBox3" />
        <asp:Label ID="lblddlFileFormat" runat="server" />
        ddlFileFormat <asp:DropDownList ID="ddlFileFormat" runat="server" />
        <asp:Label ID="lblSort" runat="server" />
        cboSort <asp:DropDownList ID="cboSort" runat="server">
            <asp:ListItem>Default</asp:ListItem>
            <asp:ListItem>Employee No</asp:ListItem>
            <asp:ListItem>Employee Name</asp:ListItem>
        </asp:DropDownList>
        <asp:Label ID="lblPeriodCycleQuery" runat="server" />
        <asp:CheckBox ID="cbxPeriodCycleQuery" runat="server" Text="cbxPeriodCycleQuery" />
        <asp:Label ID="lblMaskNRIC" runat="server" />
        <asp:CheckBox ID="cbxMaskNRIC" runat="server" Text="cbxMaskNRIC" />
        <asp:Label ID="lblEncryption" runat="server" />
        <asp:CheckBox ID="cbxEncryption" runat="server" Text="cbxEncryption" />
        <asp:Button ID="Button1" runat="server" Text="Button1" OnClick="Button1_Click" />
        <asp:Button ID="ButtonHidden" runat="server" Text="ButtonHidden" OnClick="ButtonHidden_Click" />
        <asp:Button ID="Button2" runat="server" Text="Button2" OnClick="Button2_Click" />
        <asp:Button ID="ButtonExcel" runat="server" Text="ButtonExcel" OnClick="ButtonExcel_Click" />
        <asp:Button ID="Button3" runat="server" Text="Button3" OnClick="Button3_Click" />
        <asp:Button ID="Button4" runat="server" Text="Button4" />
        <asp:Button ID="Button5" runat="server" Text="Button5" />
        <asp:Button ID="btnFTP" runat="server" Text="btnFTP" OnClick="btnFTP_Click" />
        <asp:Button ID="btnEncrypt" runat="server" Text="btnEncrypt" OnClick="btnEncrypt_Click" />
        <asp:Button ID="btnSFTP" runat="server" Text="btnSFTP" OnClick="btnSFTP_Click" />
        <asp:Button ID="btnParamSetup" runat="server" Text="btnParamSetup" />
        <asp:Panel ID="ModalPanelUOB" runat="server">
            <asp:Label ID="lblbankpopup" runat="server" />
            <asp:Label ID="Label13" runat="server" />
            txtAttention <asp:TextBox ID="txtAttention" runat="server" />
            <asp:Label ID="Label14" runat="server" />
            txtNoOfDisk <asp:TextBox ID="txtNoOfDisk" runat="server" />
            <asp:Label ID="Label15" runat="server" />
            txtContactName <asp:TextBox ID="txtContactName" runat="server" />
            <asp:Label ID="Label16" runat="server" />
            txtContactNo <asp:TextBox ID="txtContactNo" runat="server" />
            <asp:CheckBox ID="chkPrintNdSign" runat="server" Text="chkPrintNdSign" />
            <asp:Button ID="FinishButton" runat="server" Text="FinishButton" />
            <asp:Button ID="Button7" runat="server" Text="Button7" />
        </asp:Panel>
        <asp:Panel ID="ModalPanelDBS" runat="server">
            <asp:Label ID="Label3" runat="server" />
            <asp:Label ID="Label1" runat="server" />
            txtDBSContactName <asp:TextBox ID="txtDBSContactName" runat="server" />
            <asp:Label ID="Label2" runat="server" />
            txtDBSContactNo <asp:TextBox ID="txtDBSContactNo" runat="server" />
            <asp:Button ID="Button8" runat="server" Text="Button8" />
            <asp:Button ID="Button11" runat="server" Text="Button11" />
        </asp:Panel>
        <asp:Panel ID="ModalPanelUserParam" runat="server">
            <asp:Label ID="Label5" runat="server" />
            <asp:GridView ID="gvUserParam" runat="server" />
            <asp:Button ID="btnClose" runat="server" Text="btnClose" />
        </asp:Panel>
        <asp:LinkButton ID="DummyLinkButton1" runat="server" Text="DummyLinkButton1" />
        <ajaxToolkit:ModalPopupExtender ID="mpeUOB" runat="server" TargetControlID="DummyLinkButton1" PopupControlID="ModalPanelUOB" CancelControlID="Button7" />
        <ajaxToolkit:ModalPopupExtender ID="mpeDBS" runat="server" TargetControlID="DummyLinkButton1" PopupControlID="ModalPanelDBS" CancelControlID="Button11" />
        <ajaxToolkit:ModalPopupExtender ID="mpeUserParam" runat="server" TargetControlID="DummyLinkButton1" PopupControlID="ModalPanelUserParam" CancelControlID="btnClose" />
        <input type="hidden" id="hidValue" runat="server" />
        <asp:Button ID="fakeID" runat="server" Text="fakeID" />
        <input type="hidden" id="TokenValue" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="fakeID" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server"><asp:Label ID="Label4" runat="server" /></asp:Panel>
    </form>
</body>
</html>

