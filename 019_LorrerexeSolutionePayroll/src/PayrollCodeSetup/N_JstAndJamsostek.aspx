<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_JstAndJamsostek.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollCodeSetup.N_JstAndJamsostek" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>N_JstAndJamsostek</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="updatepanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        ddlCompanyCode <asp:DropDownList ID="ddlCompanyCode" runat="server" DataTextField="DESC_CODE" DataValueField="COMPANYCODE" OnSelectedIndexChanged="ddlCompanyCode_SelectedIndexChanged" AutoPostBack="true" />
        txtShowParam <asp:TextBox ID="txtShowParam" runat="server" OnTextChanged="txtShowParam_TextChanged" AutoPostBack="true" />
        <asp:Button ID="btnFixTheMissing" runat="server" Text="btnFixTheMissing" OnClick="btnFixTheMissing_Click" />
        <asp:Button ID="btnGenerateDefault" runat="server" Text="btnGenerateDefault" OnClick="btnGenerateDefault_Click" />
        <input type="hidden" id="hidLastTab" runat="server" />
        rdoIncomeTax <asp:RadioButtonList ID="rdoIncomeTax" runat="server" OnSelectedIndexChanged="rdoIncomeTax_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="N" Text="N" /><asp:ListItem Value="T" Text="T" /><asp:ListItem Value="R" Text="R" /></asp:RadioButtonList>
        <asp:Button ID="btnNew" runat="server" Text="btnNew" />
        <asp:GridView ID="gvIncomeTax" runat="server" DataKeyNames="ID" AutoGenerateColumns="false">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtFromAmount" runat="server" Text='<%# Eval("FROM_SALARY") %>' /><asp:TextBox ID="txtToAmount" runat="server" Text='<%# Eval("TO_SALARY") %>' /><asp:TextBox ID="txtPercent" runat="server" Text='<%# Eval("RATE") %>' /><asp:Button ID="imgDelete" runat="server" Text="imgDelete" OnClick="imgDelete_Click" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        rdoTaxCategory <asp:RadioButtonList ID="rdoTaxCategory" runat="server" OnSelectedIndexChanged="rdoTaxCategory_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="A" Text="A" /><asp:ListItem Value="B" Text="B" /><asp:ListItem Value="C" Text="C" /></asp:RadioButtonList>
        <asp:GridView ID="gvIncomeTax2024" runat="server" DataKeyNames="ID" AutoGenerateColumns="false">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtAmountFrom" runat="server" Text='<%# Eval("FM_AMOUNT") %>' /><asp:TextBox ID="txtAmountTo" runat="server" Text='<%# Eval("TO_AMOUNT") %>' /><asp:TextBox ID="txtPercent" runat="server" Text='<%# Eval("_PERCENT") %>' /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <table><tr><td id="tdPersonalRelief" runat="server"></td></tr></table>
        <asp:GridView ID="gvPersonalRelief" runat="server" DataKeyNames="RATE,ID" AutoGenerateColumns="false">
        <Columns><asp:TemplateField><ItemTemplate><%# Eval("Status") %><asp:TextBox ID="txtAmount" runat="server" Text='<%# Eval("FROM_SALARY") %>' /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        txtJKNEe <asp:TextBox ID="txtJKNEe" runat="server" />
        <asp:HiddenField ID="hfJknEe" runat="server" />
        <asp:HiddenField ID="hfJknEeValue" runat="server" />
        txtJKNEr <asp:TextBox ID="txtJKNEr" runat="server" />
        <asp:HiddenField ID="hfJknEr" runat="server" />
        <asp:HiddenField ID="hfJknErValue" runat="server" />
        ddlApplyJKNERResignedStaff <asp:DropDownList ID="ddlApplyJKNERResignedStaff" runat="server"><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="1" Text="1" /></asp:DropDownList>
        <asp:HiddenField ID="hfApplyJKNERTOResignedStaff" runat="server" />
        txtJKKEE <asp:TextBox ID="txtJKKEE" runat="server" />
        txtJKK <asp:TextBox ID="txtJKK" runat="server" />
        <asp:HiddenField ID="hfJKK" runat="server" />
        txtJKMEE <asp:TextBox ID="txtJKMEE" runat="server" />
        txtJKM <asp:TextBox ID="txtJKM" runat="server" />
        <asp:HiddenField ID="hfJKM" runat="server" />
        txtJHTEE <asp:TextBox ID="txtJHTEE" runat="server" />
        <asp:HiddenField ID="hfJhtEeId" runat="server" />
        txtJHTER <asp:TextBox ID="txtJHTER" runat="server" />
        <asp:HiddenField ID="hfJhtErId" runat="server" />
        txtJpEE <asp:TextBox ID="txtJpEE" runat="server" />
        <asp:HiddenField ID="hfJpEE" runat="server" />
        txtJpER <asp:TextBox ID="txtJpER" runat="server" />
        <asp:HiddenField ID="hfJpER" runat="server" />
        txtJHTMaxWages <asp:TextBox ID="txtJHTMaxWages" runat="server" />
        <asp:HiddenField ID="hfJhtMaxWages" runat="server" />
        txtJKKMaxWages <asp:TextBox ID="txtJKKMaxWages" runat="server" />
        <asp:HiddenField ID="hfJkkMaxWages" runat="server" />
        txtJKMMaxWages <asp:TextBox ID="txtJKMMaxWages" runat="server" />
        <asp:HiddenField ID="hfJkmMaxWages" runat="server" />
        ddlC8 <asp:DropDownList ID="ddlC8" runat="server"><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="1" Text="1" /></asp:DropDownList>
        <asp:HiddenField ID="hfC8" runat="server" />
        ddlC1 <asp:DropDownList ID="ddlC1" runat="server"><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="1" Text="1" /></asp:DropDownList>
        <asp:HiddenField ID="hfC1" runat="server" />
        ddlC10 <asp:DropDownList ID="ddlC10" runat="server"><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="1" Text="1" /></asp:DropDownList>
        <asp:HiddenField ID="hfC10" runat="server" />
        ddlC12 <asp:DropDownList ID="ddlC12" runat="server"><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="1" Text="1" /></asp:DropDownList>
        <asp:HiddenField ID="hfC12" runat="server" />
        ddlC6 <asp:DropDownList ID="ddlC6" runat="server"><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="1" Text="1" /></asp:DropDownList>
        <asp:HiddenField ID="hfC6" runat="server" />
        ddlC7 <asp:DropDownList ID="ddlC7" runat="server"><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="1" Text="1" /></asp:DropDownList>
        <asp:HiddenField ID="hfC7" runat="server" />
        ddlJpFullBasic <asp:DropDownList ID="ddlJpFullBasic" runat="server"><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="1" Text="1" /></asp:DropDownList>
        <asp:HiddenField ID="hfJpFullBasic" runat="server" />
        ddlC9 <asp:DropDownList ID="ddlC9" runat="server"><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="1" Text="1" /></asp:DropDownList>
        <asp:HiddenField ID="hfC9" runat="server" />
        ddlC5 <asp:DropDownList ID="ddlC5" runat="server"><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="1" Text="1" /></asp:DropDownList>
        <asp:HiddenField ID="hfC5" runat="server" />
        ddlC3 <asp:DropDownList ID="ddlC3" runat="server"><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="1" Text="1" /></asp:DropDownList>
        <asp:HiddenField ID="hfC3" runat="server" />
        ddlFunction <asp:DropDownList ID="ddlFunction" runat="server"><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="1" Text="1" /></asp:DropDownList>
        <asp:HiddenField ID="hfFunction" runat="server" />
        ddlC15 <asp:DropDownList ID="ddlC15" runat="server"><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="1" Text="1" /></asp:DropDownList>
        <asp:HiddenField ID="hfC15" runat="server" />
        ddlApplyNplRD <asp:DropDownList ID="ddlApplyNplRD" runat="server"><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="1" Text="1" /></asp:DropDownList>
        <asp:HiddenField ID="hfNplRd" runat="server" />
        ddlC11 <asp:DropDownList ID="ddlC11" runat="server"><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="1" Text="1" /></asp:DropDownList>
        <asp:HiddenField ID="hfC11" runat="server" />
        txtJKNMapCap <asp:TextBox ID="txtJKNMapCap" runat="server" />
        <asp:HiddenField ID="hfJKMMax" runat="server" />
        ddlJpMaxCap <asp:DropDownList ID="ddlJpMaxCap" runat="server"><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="1" Text="1" /></asp:DropDownList>
        <asp:HiddenField ID="hfJpMaxCap" runat="server" />
        txtJPMaxCap <asp:TextBox ID="txtJPMaxCap" runat="server" />
        <asp:HiddenField ID="hfJPMax" runat="server" />
        txtJKKminimumCapping <asp:TextBox ID="txtJKKminimumCapping" runat="server" />
        <asp:HiddenField ID="hfJKKminimumCapping" runat="server" />
        txtJKMminimumCapping <asp:TextBox ID="txtJKMminimumCapping" runat="server" />
        <asp:HiddenField ID="hfJKMminimumCapping" runat="server" />
        ddlJKNCondition <asp:DropDownList ID="ddlJKNCondition" runat="server"><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="1" Text="1" /></asp:DropDownList>
        <asp:HiddenField ID="hfJKNCondition" runat="server" />
        txtFromAmount <asp:TextBox ID="txtFromAmount" runat="server" />
        txtToAmount <asp:TextBox ID="txtToAmount" runat="server" />
        txtPercentage <asp:TextBox ID="txtPercentage" runat="server" />
        <div id="Div2" runat="server"></div>
        <asp:Button ID="btnAddNewRecord" runat="server" Text="btnAddNewRecord" OnClick="btnAddNewRecord_Click" />
    </form>
</body>
</html>
