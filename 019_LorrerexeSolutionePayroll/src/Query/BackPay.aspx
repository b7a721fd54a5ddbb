<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BackPay.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Query.BackPay" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>BackPay</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="codeSetup" runat="server"></div>
        <div id="Div1" runat="server"></div>
        <asp:Label ID="Label5" runat="server" />
        ddlSortyBy <asp:DropDownList ID="ddlSortyBy" runat="server" OnSelectedIndexChanged="ddlSortyBy_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="PAYCODE" Text="Pay Code" /><asp:ListItem Value="DESCRIPTION" Text="Description" /><asp:ListItem Value="GROUP" Text="Group" /><asp:ListItem Value="EXCLUDEFROM" Text="Exclude From" /></asp:DropDownList>
        <asp:Label ID="Label2" runat="server" />
        ddlSearchBy <asp:DropDownList ID="ddlSearchBy" runat="server"><asp:ListItem Value="PAYCODE" Text="Pay Code" /><asp:ListItem Value="DESCRIPTION" Text="Description" /><asp:ListItem Value="GROUP" Text="Group" /><asp:ListItem Value="EXCLUDEFROM" Text="Exclude From" /></asp:DropDownList>
        txtSearch <asp:TextBox ID="txtSearch" runat="server" OnTextChanged="txtSearch_TextChanged" AutoPostBack="true" />
        <asp:Button ID="btnShowAll" runat="server" Text="btnShowAll" OnClick="btnShowAll_Click" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Label ID="lblErrorMessageCodeSetup" runat="server" />
        <asp:Label ID="lblMessageCodeSetup" runat="server" />
        <div id="divCodeSetupDetail" runat="server"></div>
        <asp:GridView ID="gvBackPay" runat="server" AllowPaging="true" OnSelectedIndexChanged="gvBackPay_SelectedIndexChanged" OnDataBound="gvBackPay_DataBound" AutoGenerateSelectButton="true" DataKeyNames="ID,PAYCODE,GROUP,DESCRIPTION,EXCLUDEFROM">
        <Columns><asp:TemplateField><ItemTemplate><asp:Button ID="imgDelete" runat="server" Text="imgDelete" OnClick="imgDelete_Click" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <div id="footer" runat="server"></div>
        <asp:Button ID="btnAddNew" runat="server" Text="btnAddNew" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        <asp:Label ID="lblFooter" runat="server" />
        <asp:Label ID="lblFoundRecord" runat="server" />
        <asp:Label ID="lblPageSize" runat="server" />
        ddlPageSize <asp:DropDownList ID="ddlPageSize" runat="server" OnSelectedIndexChanged="ddlPageSize_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="10" Text="10" /><asp:ListItem Value="20" Text="20" /><asp:ListItem Value="50" Text="50" /><asp:ListItem Value="100" Text="100" /></asp:DropDownList>
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" />
        ddlPages <asp:DropDownList ID="ddlPages" runat="server" OnSelectedIndexChanged="ddlPages_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblPageCount" runat="server" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBackPay" runat="server" TargetControlID="btnLast" PopupControlID="pnlBackPay" />
        <asp:Panel ID="pnlBackPay" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="lblAddNewMsg" runat="server" />
        <asp:Label ID="lblAddNewErrMsg" runat="server" />
        ddlPAYCODE <asp:DropDownList ID="ddlPAYCODE" runat="server" DataTextField="PAYCODE" DataValueField="PAYCODE" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="ddlPAYCODE" ErrorMessage="RequiredFieldValidator1" />
        txtDESCRIPTION <asp:TextBox ID="txtDESCRIPTION" runat="server" />
        txtGROUP <asp:TextBox ID="txtGROUP" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator4" runat="server" ControlToValidate="txtGROUP" ErrorMessage="RequiredFieldValidator4" />
        ddlEXCLUDEFROM <asp:DropDownList ID="ddlEXCLUDEFROM" runat="server"><asp:ListItem Value="ALLOW" Text="Total Allowance" /><asp:ListItem Value="DEDUCT" Text="Total Deduction" /></asp:DropDownList>
        <asp:Button ID="btnAddBackPay" runat="server" Text="btnAddBackPay" OnClick="btnAddBackPay_Click" />
        <asp:Button ID="btnCancelBackPay" runat="server" Text="btnCancelBackPay" OnClick="btnCancelBackPay_Click" />
        <asp:Button ID="btnFakeAddBackPay" runat="server" Text="btnFakeAddBackPay" />
        <asp:Button ID="btnFakeCancelBackPay" runat="server" Text="btnFakeCancelBackPay" />
        <ajaxToolkit:ModalPopupExtender ID="mpeRowDeleteConfirm" runat="server" TargetControlID="btnFakeCancelBackPay" PopupControlID="pnlRowDeletePopup" />
        <asp:Panel ID="pnlRowDeletePopup" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <asp:Button ID="btnRowDeletePopup" runat="server" Text="btnRowDeletePopup" />
        <asp:Button ID="btnRowCancelPopup" runat="server" Text="btnRowCancelPopup" />
    </form>
</body>
</html>
