<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IRAS_ShareOption.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.IRAS_ShareOption" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IRAS_ShareOption</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <input type="hidden" id="inputQuery" runat="server" />
        <asp:ValidationSummary ID="vsSum" runat="server" />
        <asp:CustomValidator ID="CustomValidator" runat="server" ErrorMessage="CustomValidator" />
        <div id="css3menu1" runat="server"></div>
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" />
        <asp:Button ID="lbAdd" runat="server" Text="lbAdd" />
        <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <asp:Button ID="lbDel" runat="server" Text="lbDel" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Label ID="lblRecordType" runat="server" />
        <asp:Label ID="lblSelectedCompany" runat="server" />
        <input type="button" id="closeA8B" runat="server" value="closeA8B" />
        <asp:Label ID="Label1" runat="server" />
        ddlEmployee <cdd:ePayrollDropDown ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
        <asp:CheckBox ID="chkIsPopuplateRCBNo" runat="server" Text="chkIsPopuplateRCBNo" />
        <table><tr><td id="SecPageNo" runat="server"></td></tr></table>
        <asp:Button ID="btnFirstNPO" runat="server" Text="btnFirstNPO" />
        <asp:Button ID="btnPreviousNPO" runat="server" Text="btnPreviousNPO" />
        ddlNextPageNo <asp:DropDownList ID="ddlNextPageNo" runat="server" OnSelectedIndexChanged="ddlNextPageNo_SelectedIndexChanged" AutoPostBack="true" ><asp:ListItem Value="1" /><asp:ListItem Value="2" /><asp:ListItem Value="3" /><asp:ListItem Value="4" /><asp:ListItem Value="5" /><asp:ListItem Value="6" /><asp:ListItem Value="7" /><asp:ListItem Value="8" /><asp:ListItem Value="9" /><asp:ListItem Value="10" /><asp:ListItem Value="11" /><asp:ListItem Value="12" /><asp:ListItem Value="13" /><asp:ListItem Value="14" /><asp:ListItem Value="15" /></asp:DropDownList>
        <asp:Button ID="btnNextNPO" runat="server" Text="btnNextNPO" />
        <asp:Button ID="btnLastNPO" runat="server" Text="btnLastNPO" />
        <asp:Label ID="lblTotalCount" runat="server" />
        rdoSelect <asp:RadioButtonList ID="rdoSelect" runat="server" OnSelectedIndexChanged="rdoSelect_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="1" Text="Employee Stock Option" Selected="True" /><asp:ListItem Value="5" Text="Remarks" /></asp:RadioButtonList>
        <asp:Panel ID="pnl1" runat="server" />
        <div id="divCodeSetupDetail" runat="server"></div>
        <asp:GridView ID="gvEmpSO" runat="server" AutoGenerateColumns="False" DataKeyNames="INC_NO"><Columns>
            <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkIDelete" runat="server" /><asp:Label ID="lblID" runat="server" Text='<%# Eval("INC_NO") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="RCB_NO"><ItemTemplate><asp:TextBox ID="txtRCBNo" runat="server" Text='<%# Eval("RCB_NO") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="COMPY_NAME"><ItemTemplate><asp:TextBox ID="txtCompName" runat="server" Text='<%# Eval("COMPY_NAME") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="SHARE_TYPE"><ItemTemplate><asp:DropDownList ID="ddlPlanType" runat="server" SelectedValue='<%# ProcessExerciseType(Eval("SHARE_TYPE")) %>'><asp:ListItem Value="" /><asp:ListItem Value="ESOP" /><asp:ListItem Value="ESOW" /></asp:DropDownList></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="DATE_SOG"><ItemTemplate><asp:TextBox ID="txtESOP_ESOW_GrantedDate" runat="server" Text='<%# Eval("DATE_SOG", "{0:dd/MM/yyyy}") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="DATE_ESO"><ItemTemplate><asp:TextBox ID="txtDate_Exercise_StockOption" runat="server" Text='<%# Eval("DATE_ESO", "{0:dd/MM/yyyy}") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="PRICE_SO"><ItemTemplate><asp:TextBox ID="txtExercise_Price_SO" runat="server" Text='<%# Eval("PRICE_SO") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="MKT_VAL_SOG"><ItemTemplate><asp:TextBox ID="txtMktVal_Time_SO_Grant" runat="server" Text='<%# Eval("MKT_VAL_SOG") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="MKT_VAL_ESO"><ItemTemplate><asp:TextBox ID="txtMktVal_Time_Exercise_StockOption" runat="server" Text='<%# Eval("MKT_VAL_ESO") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="NUM_SHARE_ACQ"><ItemTemplate><asp:TextBox ID="txtNumber_Share_Acquired" runat="server" Text='<%# Eval("NUM_SHARE_ACQ") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="GROSS_NQTE"><ItemTemplate><input type="text" id="txtGross_Amt_Qualify_TaxExemption" runat="server" value='<%# Eval("GROSS_NQTE") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="GROSS_SOG"><ItemTemplate><input type="text" id="txtGross_Amt_StockOption_Gain" runat="server" value='<%# Eval("GROSS_SOG") %>' /></ItemTemplate></asp:TemplateField>
        </Columns></asp:GridView>
        <asp:HiddenField ID="hfID" runat="server" />
        <asp:Panel ID="pnl5" runat="server" />
        <div id="Div5" runat="server"></div>
        txtIncNo <asp:TextBox ID="txtIncNo" runat="server" />
        txtRemark1 <asp:TextBox ID="txtRemark1" runat="server" />
        txtRemark2 <asp:TextBox ID="txtRemark2" runat="server" />
    </form>
</body>
</html>
