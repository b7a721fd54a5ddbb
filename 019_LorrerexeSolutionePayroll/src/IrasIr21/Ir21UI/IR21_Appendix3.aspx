<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IR21_Appendix3.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.Ir21UI.IR21_Appendix3" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IR21_Appendix3</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <input type="hidden" id="inputQuery" runat="server" />
        <asp:ValidationSummary ID="vsSum" runat="server" />
        <asp:CustomValidator ID="CustomValidator" runat="server" ErrorMessage="CustomValidator" />
        <div id="css3menu1" runat="server"></div>
        <table id="Table1" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" CommandArgument="first" OnCommand="Paginate" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" CommandArgument="prev" OnCommand="Paginate" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" CommandArgument="next" OnCommand="Paginate" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" CommandArgument="last" OnCommand="Paginate" />
        <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Label ID="Label2" runat="server" />
        ddlEmployee <cdd:ePayrollDropDown ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblTotalCount" runat="server" />
        <asp:CheckBox ID="chkIsPopuplateRCBNo" runat="server" Text="chkIsPopuplateRCBNo" />
        <asp:Button ID="btnFirstNPO" runat="server" Text="btnFirstNPO" CommandArgument="first" OnCommand="MoveRecord" />
        <asp:Button ID="btnPreviousNPO" runat="server" Text="btnPreviousNPO" CommandArgument="previous" OnCommand="MoveRecord" />
        ddlNextPageNo <asp:DropDownList ID="ddlNextPageNo" runat="server" OnSelectedIndexChanged="ddlNextPageNo_SelectedIndexChanged" AutoPostBack="true" ><asp:ListItem Value="1" /><asp:ListItem Value="2" /><asp:ListItem Value="3" /><asp:ListItem Value="4" /><asp:ListItem Value="5" /><asp:ListItem Value="6" /><asp:ListItem Value="7" /><asp:ListItem Value="8" /><asp:ListItem Value="9" /><asp:ListItem Value="10" /><asp:ListItem Value="11" /><asp:ListItem Value="12" /><asp:ListItem Value="13" /><asp:ListItem Value="14" /><asp:ListItem Value="15" /></asp:DropDownList>
        <asp:Button ID="btnNextNPO" runat="server" Text="btnNextNPO" CommandArgument="next" OnCommand="MoveRecord" />
        <asp:Button ID="btnLastNPO" runat="server" Text="btnLastNPO" CommandArgument="last" OnCommand="MoveRecord" />
        rdoSelect <asp:RadioButtonList ID="rdoSelect" runat="server" OnSelectedIndexChanged="rdoSelect_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="1" Selected="True" /><asp:ListItem Value="2" /><asp:ListItem Value="3" /><asp:ListItem Value="4" /><asp:ListItem Value="5" /></asp:RadioButtonList>
        <asp:Panel ID="pnl1" runat="server" />
        <asp:GridView ID="gvEmpSO" runat="server" AutoGenerateColumns="False" DataKeyNames="INC_NO"><Columns>
            <asp:TemplateField HeaderText="RCB_NO"><ItemTemplate><asp:TextBox ID="txtRCBNo" runat="server" Text='<%# Eval("RCB_NO") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="COMPY_NAME"><ItemTemplate><asp:TextBox ID="txtCompName" runat="server" Text='<%# Eval("COMPY_NAME") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="SHARE_TYPE"><ItemTemplate><asp:DropDownList ID="ddlPlanType" runat="server" SelectedValue='<%# Eval("SHARE_TYPE").ToString().Trim() %>'><asp:ListItem Value="" /><asp:ListItem Value="ESOP" /><asp:ListItem Value="ESOW" /></asp:DropDownList></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="DATE_SOG"><ItemTemplate><asp:TextBox ID="txtESOP_ESOW_GrantedDate" runat="server" Text='<%# Eval("DATE_SOG", "{0:dd/MM/yyyy}") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="PRICE_SO"><ItemTemplate><asp:TextBox ID="txtExercise_Price_SO" runat="server" Text='<%# Eval("PRICE_SO") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="MKT_VAL_SOG"><ItemTemplate><asp:TextBox ID="txtMktVal_Time_SO_Grant" runat="server" Text='<%# Eval("MKT_VAL_SOG") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="MKT_VAL_ESO"><ItemTemplate><asp:TextBox ID="txtMktVal_Time_Exercise_StockOption" runat="server" Text='<%# Eval("MKT_VAL_ESO") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="NUM_SHARE_ACQ"><ItemTemplate><input type="text" id="txtNumber_Share_Acquired" runat="server" value='<%# Eval("NUM_SHARE_ACQ") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="DATE_EXP"><ItemTemplate><asp:TextBox ID="txtDate_ExpiredDate" runat="server" Text='<%# Eval("DATE_EXP", "{0:dd/MM/yyyy}") %>' /></ItemTemplate></asp:TemplateField>
        </Columns></asp:GridView>
        <asp:Panel ID="pnl2" runat="server" />
        <asp:GridView ID="gvEESO" runat="server" AutoGenerateColumns="False" DataKeyNames="INC_NO"><Columns>
            <asp:TemplateField HeaderText="RCB_NO"><ItemTemplate><asp:TextBox ID="txtRCBNo" runat="server" Text='<%# Eval("RCB_NO") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="COMPY_NAME"><ItemTemplate><asp:TextBox ID="txtCompName" runat="server" Text='<%# Eval("COMPY_NAME") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="SHARE_TYPE"><ItemTemplate><asp:DropDownList ID="ddlPlanType" runat="server" SelectedValue='<%# Eval("SHARE_TYPE").ToString().Trim() %>'><asp:ListItem Value="" /><asp:ListItem Value="ESOP" /><asp:ListItem Value="ESOW" /></asp:DropDownList></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="DATE_SOG"><ItemTemplate><asp:TextBox ID="txtESOP_ESOW_GrantedDate" runat="server" Text='<%# Eval("DATE_SOG", "{0:dd/MM/yyyy}") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="PRICE_SO"><ItemTemplate><asp:TextBox ID="txtExercise_Price_SO" runat="server" Text='<%# Eval("PRICE_SO") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="MKT_VAL_SOG"><ItemTemplate><asp:TextBox ID="txtMktVal_Time_SO_Grant" runat="server" Text='<%# Eval("MKT_VAL_SOG") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="MKT_VAL_ESO"><ItemTemplate><asp:TextBox ID="txtMktVal_Time_Exercise_StockOption" runat="server" Text='<%# Eval("MKT_VAL_ESO") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="NUM_SHARE_ACQ"><ItemTemplate><input type="text" id="txtNumber_Share_Acquired" runat="server" value='<%# Eval("NUM_SHARE_ACQ") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="DATE_EXP"><ItemTemplate><asp:TextBox ID="txtDate_ExpiredDate" runat="server" Text='<%# Eval("DATE_EXP", "{0:dd/MM/yyyy}") %>' /></ItemTemplate></asp:TemplateField>
        </Columns></asp:GridView>
        <asp:Panel ID="pnl3" runat="server" />
        <asp:GridView ID="gvCSO" runat="server" AutoGenerateColumns="False" DataKeyNames="INC_NO"><Columns>
            <asp:TemplateField HeaderText="RCB_NO"><ItemTemplate><asp:TextBox ID="txtRCBNo" runat="server" Text='<%# Eval("RCB_NO") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="COMPY_NAME"><ItemTemplate><asp:TextBox ID="txtCompName" runat="server" Text='<%# Eval("COMPY_NAME") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="SHARE_TYPE"><ItemTemplate><asp:DropDownList ID="ddlPlanType" runat="server" SelectedValue='<%# Eval("SHARE_TYPE").ToString().Trim() %>'><asp:ListItem Value="" /><asp:ListItem Value="ESOP" /><asp:ListItem Value="ESOW" /></asp:DropDownList></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="DATE_SOG"><ItemTemplate><asp:TextBox ID="txtESOP_ESOW_GrantedDate" runat="server" Text='<%# Eval("DATE_SOG", "{0:dd/MM/yyyy}") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="PRICE_SO"><ItemTemplate><asp:TextBox ID="txtExercise_Price_SO" runat="server" Text='<%# Eval("PRICE_SO") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="MKT_VAL_SOG"><ItemTemplate><asp:TextBox ID="txtMktVal_Time_SO_Grant" runat="server" Text='<%# Eval("MKT_VAL_SOG") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="MKT_VAL_ESO"><ItemTemplate><asp:TextBox ID="txtMktVal_Time_Exercise_StockOption" runat="server" Text='<%# Eval("MKT_VAL_ESO") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="NUM_SHARE_ACQ"><ItemTemplate><input type="text" id="txtNumber_Share_Acquired" runat="server" value='<%# Eval("NUM_SHARE_ACQ") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="DATE_EXP"><ItemTemplate><asp:TextBox ID="txtDate_ExpiredDate" runat="server" Text='<%# Eval("DATE_EXP", "{0:dd/MM/yyyy}") %>' /></ItemTemplate></asp:TemplateField>
        </Columns></asp:GridView>
        <asp:Panel ID="pnl4" runat="server" />
        <asp:GridView ID="gvSUO" runat="server" AutoGenerateColumns="False" DataKeyNames="INC_NO"><Columns>
            <asp:TemplateField HeaderText="RCB_NO"><ItemTemplate><asp:TextBox ID="txtRCBNo" runat="server" Text='<%# Eval("RCB_NO") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="COMPY_NAME"><ItemTemplate><asp:TextBox ID="txtCompName" runat="server" Text='<%# Eval("COMPY_NAME") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="SHARE_TYPE"><ItemTemplate><asp:DropDownList ID="ddlPlanType" runat="server" SelectedValue='<%# Eval("SHARE_TYPE").ToString().Trim() %>'><asp:ListItem Value="" /><asp:ListItem Value="ESOP" /><asp:ListItem Value="ESOW" /></asp:DropDownList></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="DATE_SOG"><ItemTemplate><asp:TextBox ID="txtESOP_ESOW_GrantedDate" runat="server" Text='<%# Eval("DATE_SOG", "{0:dd/MM/yyyy}") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="PRICE_SO"><ItemTemplate><asp:TextBox ID="txtExercise_Price_SO" runat="server" Text='<%# Eval("PRICE_SO") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="MKT_VAL_SOG"><ItemTemplate><asp:TextBox ID="txtMktVal_Time_SO_Grant" runat="server" Text='<%# Eval("MKT_VAL_SOG") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="MKT_VAL_ESO"><ItemTemplate><asp:TextBox ID="txtMktVal_Time_Exercise_StockOption" runat="server" Text='<%# Eval("MKT_VAL_ESO") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="NUM_SHARE_ACQ"><ItemTemplate><input type="text" id="txtNumber_Share_Acquired" runat="server" value='<%# Eval("NUM_SHARE_ACQ") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="DATE_EXP"><ItemTemplate><asp:TextBox ID="txtDate_ExpiredDate" runat="server" Text='<%# Eval("DATE_EXP", "{0:dd/MM/yyyy}") %>' /></ItemTemplate></asp:TemplateField>
        </Columns></asp:GridView>
        <asp:Panel ID="pnl5" runat="server" />
        txtRemark1 <asp:TextBox ID="txtRemark1" runat="server" />
        txtRemark2 <asp:TextBox ID="txtRemark2" runat="server" />
    </form>
</body>
</html>
