<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="StatutorySetupMsia.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollCodeSetup.StatutorySetupMsia" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>StatutorySetupMsia</title>
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(pbProcessStatus, "") %>; }</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="btnControl" runat="server"></div>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_OnClick" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_OnClick" />
        <asp:Button ID="createHistoryBtn" runat="server" Text="createHistoryBtn" OnClientClick="RunProcess(); return false;" />
        <asp:Button ID="btnLoadAfterProcessed" runat="server" Text="btnLoadAfterProcessed" OnClick="btnLoadAfterProcessed_Click" />
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        ddlEPFClass <asp:DropDownList ID="ddlEPFClass" runat="server" OnSelectedIndexChanged="ddlEPFClass_SelectedIndexChanged" AutoPostBack="true" />
        txtDescription <asp:TextBox ID="txtDescription" runat="server" />
        ddlAge <asp:DropDownList ID="ddlAge" runat="server" DataTextField="AgeType" DataValueField="AgeType" OnSelectedIndexChanged="ddlAge_SelectedIndexChanged" AutoPostBack="true" />
        txtAgeFrom <asp:TextBox ID="txtAgeFrom" runat="server" />
        txtAgeTo <asp:TextBox ID="txtAgeTo" runat="server" />
        txtEPFWage1 <asp:TextBox ID="txtEPFWage1" runat="server" />
        txtEPFWage2 <asp:TextBox ID="txtEPFWage2" runat="server" />
        txtEmployeeContri1 <asp:TextBox ID="txtEmployeeContri1" runat="server" />
        txtEmployeeContri2 <asp:TextBox ID="txtEmployeeContri2" runat="server" />
        txtEmployerContri1 <asp:TextBox ID="txtEmployerContri1" runat="server" />
        txtEmployerContri2 <asp:TextBox ID="txtEmployerContri2" runat="server" />
        <asp:CheckBox ID="chkDeductCode" runat="server" Text="chkDeductCode" />
        <asp:CheckBox ID="chkPCBFormula" runat="server" Text="chkPCBFormula" />
        HRDPercent <asp:TextBox ID="HRDPercent" runat="server" />
        MaxSalary <asp:TextBox ID="MaxSalary" runat="server" />
        MinContri <asp:TextBox ID="MinContri" runat="server" />
        <asp:GridView ID="gvSocso" runat="server" AutoGenerateColumns="false">
            <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtID" runat="server" Text='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtFromSocso" runat="server" Text='<%# Eval("WAGES_FROM") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtToSocso" runat="server" Text='<%# Eval("WAGES_TO") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtType1ER" runat="server" Text='<%# Eval("TYPE1_ER") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtType1EE" runat="server" Text='<%# Eval("TYPE1_EE") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtType2ER" runat="server" Text='<%# Eval("TYPE2_ER") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtType3ER" runat="server" Text='<%# Eval("TYPE3_ER") %>' /></ItemTemplate></asp:TemplateField></Columns>
        </asp:GridView>
        <asp:GridView ID="gvEis" runat="server" AutoGenerateColumns="false">
            <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtID" runat="server" Text='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtFromSocso" runat="server" Text='<%# Eval("WAGES_FROM") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtToSocso" runat="server" Text='<%# Eval("WAGES_TO") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtType1ER" runat="server" Text='<%# Eval("TYPE1_ER") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtType1EE" runat="server" Text='<%# Eval("TYPE1_EE") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtType2ER" runat="server" Text='<%# Eval("TYPE2_ER") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtType3ER" runat="server" Text='<%# Eval("TYPE3_ER") %>' /></ItemTemplate></asp:TemplateField></Columns>
        </asp:GridView>
        <asp:GridView ID="gvPcb" runat="server" />
        <asp:HiddenField ID="hidselect" runat="server" />
        inputpassword <input type="password" id="inputpassword" runat="server" />
    </form>
</body>
</html>
