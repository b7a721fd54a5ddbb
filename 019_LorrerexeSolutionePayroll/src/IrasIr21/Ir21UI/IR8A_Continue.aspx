<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IR8A_Continue.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.Ir21UI.IR8A_Continue" MasterPageFile="~/IrasIr21/Ir21UI/IR21MasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:ValidationSummary ID="vsDetail" runat="server" />
    ddlEmployee <asp:DropDownList ID="ddlEmployee" runat="server" DataTextField="EMP_NAME" DataValueField="EMP_NO" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
    txtEmployeeName <asp:TextBox ID="txtEmployeeName" runat="server" />
    txtEducationExpenses <asp:TextBox ID="txtEducationExpenses" runat="server" />
    txtNonMoneratryAwds <asp:TextBox ID="txtNonMoneratryAwds" runat="server" />
    txtEntranceTransfer <asp:TextBox ID="txtEntranceTransfer" runat="server" />
    txtGainsFromAssets <asp:TextBox ID="txtGainsFromAssets" runat="server" />
    txtFullCostofMotor <asp:TextBox ID="txtFullCostofMotor" runat="server" />
    txtCarBenefit <asp:TextBox ID="txtCarBenefit" runat="server" />
    txtOtherBehefit <asp:TextBox ID="txtOtherBehefit" runat="server" />
    <div id="footer" runat="server"></div>
    <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" />
    <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
    <asp:Label ID="lblTotalCount" runat="server" />
    <asp:Button ID="btnFirst" runat="server" Text="btnFirst" />
    <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" />
    <asp:Button ID="btnNext" runat="server" Text="btnNext" />
    <asp:Button ID="btnLast" runat="server" Text="btnLast" />
    <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnLast" PopupControlID="pnlEmpSearch" />
    <asp:Panel ID="pnlEmpSearch" runat="server" />
    <asp:Label ID="Label1" runat="server" />
    <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
    <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlPopup" />
    <asp:Panel ID="pnlPopup" runat="server" />
    <asp:Label ID="lblPleaseWait" runat="server" />
    <asp:Button ID="btnHidden" runat="server" Text="btnHidden" OnClick="btnHidden_Click" />
</asp:Content>
