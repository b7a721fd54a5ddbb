<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TerminateInactiveStaff.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.TerminateInactiveStaff" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Terminate Inactive Staff</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:ValidationSummary ID="vsDetail" runat="server" />
        <asp:Label ID="lblSuccessMsg" runat="server" />
        <asp:Label ID="lblErrMsg" runat="server" />
        Inactive by (days) <asp:TextBox ID="txtInactiveBy" runat="server" />
        Termination date <asp:TextBox ID="txtTerminationDate" runat="server" />
        <asp:Button ID="btnAddTransDate" runat="server" Text="..." CausesValidation="false" />
        <ajaxToolkit:CalendarExtender ID="CalendarExtender2" runat="server" TargetControlID="txtTerminationDate" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator4" runat="server" ControlToValidate="txtTerminationDate" ErrorMessage="Termination date is required." ValidationGroup="Terminate" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator3" runat="server" ControlToValidate="txtTerminationDate" ErrorMessage="Termination date is not a date." ValidationExpression="\d{4}-\d{2}-\d{2}|\d{1,2}/\d{1,2}/\d{4}" ValidationGroup="Terminate" />
        <input type="checkbox" id="chkHDelete" runat="server" />
        <asp:GridView ID="gvInActiveStaff" runat="server" AutoGenerateColumns="false" DataKeyNames="EMP_NO,RETIRE_AGE,HIRED_DATE,DOB" OnRowDataBound="gvInActiveStaff_RowDataBound">
            <Columns>
                <asp:TemplateField><ItemTemplate><input type="checkbox" id="chkIDelete" runat="server" value='<%# Eval("EMP_NO") %>' /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="EMP_NO" HeaderText="Employee No" />
                <asp:BoundField DataField="EMP_NAME" HeaderText="Name" />
                <asp:BoundField DataField="DEPARTMENT_CODE" HeaderText="Department" />
                <asp:BoundField DataField="HIRED_DATE" HeaderText="Hired Date" DataFormatString="{0:dd/MM/yyyy}" />
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblDepDesc" runat="server" Text='<%# Eval("DEPARTMENT_CODE") %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Button ID="btnGenerateInActiveStaff" runat="server" Text="Generate" OnClick="btnGenerateInActiveStaff_Onclick" CausesValidation="false" />
        <asp:Button ID="btnTerminate" runat="server" Text="Terminate" OnClick="btnTerminate_Click" ValidationGroup="Terminate" />
        <asp:Button ID="btnReport" runat="server" Text="Report" CausesValidation="false" />
        <asp:Label ID="lblEmpCount" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpePopup" runat="server" TargetControlID="fakeOkTerminate" PopupControlID="pnlPopupDelete" CancelControlID="btnPopupDeleteCancel" />
        <asp:Panel ID="pnlPopupDelete" runat="server" />
        <asp:Label ID="lblConfirmation" runat="server" />
        <asp:Label ID="lblDeleteMsg" runat="server" />
        <asp:Button ID="btnConfirmTerminate" runat="server" Text="Yes" ValidationGroup="Terminate" OnClick="btnConfirmTerminate_Click" />
        <asp:Button ID="btnPopupDeleteCancel" runat="server" Text="No" CausesValidation="false" />
        <asp:Button ID="fakeOkTerminate" runat="server" Text="" Style="display:none" />
        <asp:Button ID="fakeCloseTerminate" runat="server" Text="" Style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeReport" runat="server" TargetControlID="btnReport" PopupControlID="pnlFilter" CancelControlID="btnCancelReport" />
        <asp:Panel ID="pnlFilter" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="lblSortBy" runat="server" />
        <asp:DropDownList ID="ddlSortBy" runat="server"><asp:ListItem Value="EMP_NO">Employee No</asp:ListItem><asp:ListItem Value="EMP_NAME">Name</asp:ListItem></asp:DropDownList>
        <asp:Label ID="lblSorting" runat="server" />
        <asp:RadioButtonList ID="rdoOrdering" runat="server"><asp:ListItem Value="ASC" Selected="True">Ascending</asp:ListItem><asp:ListItem Value="DESC">Descending</asp:ListItem></asp:RadioButtonList>
        <asp:Button ID="fakeOk" runat="server" Text="" Style="display:none" />
        <asp:Button ID="btnPrint" runat="server" Text="Print" CausesValidation="false" OnClick="btnPrint_Click" />
        <asp:Button ID="btnCancelReport" runat="server" Text="Cancel" CausesValidation="false" />
        <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="fakeOk" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
        <asp:Label ID="lblPleaseWait" runat="server" />
    </form>
</body>
</html>
