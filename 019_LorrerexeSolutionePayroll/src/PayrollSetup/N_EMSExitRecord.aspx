<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EMSExitRecord.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.EMSExitRecord" MasterPageFile="~/PayrollSetup/EMSMasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpEMS" runat="server">
    <asp:HiddenField ID="hfIsShowDropdown" runat="server" />
    <asp:HiddenField ID="hfXQUERY" runat="server" />
    <asp:HiddenField ID="hfUQuery" runat="server" />
    <asp:HiddenField ID="hfStartDate" runat="server" />
    <asp:HiddenField ID="hfEndDate" runat="server" />
    <asp:HiddenField ID="hfLoginYear" runat="server" />
    <asp:HiddenField ID="hfGetEmpNo" runat="server" />
    <asp:HiddenField ID="hfEmpName" runat="server" />
    <asp:Button ID="btnHidden" runat="server" Text="btnHidden" OnClick="btnHidden_Click" />
    ddlEmployeeID <asp:DropDownList ID="ddlEmployeeID" runat="server" OnSelectedIndexChanged="ddlEmployeeID_SelectedIndexChanged" AutoPostBack="true" />
    ddlEmployeeName <asp:DropDownList ID="ddlEmployeeName" runat="server" OnSelectedIndexChanged="ddlEmployeeName_SelectedIndexChanged" AutoPostBack="true" />
    txtEmployeeIDSearch <asp:TextBox ID="txtEmployeeIDSearch" runat="server" />
    txtEmployeeSearchName <asp:TextBox ID="txtEmployeeSearchName" runat="server" />
    <input type="button" id="btnEmployeeSearch" runat="server" value="btnEmployeeSearch" />
    <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
    <asp:Label ID="lblEmpPayGroup" runat="server" />
    <div id="divMoveButton" runat="server">
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" CommandArgument="first" OnCommand="Paginate" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" CommandArgument="prev" OnCommand="Paginate" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" CommandArgument="next" OnCommand="Paginate" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" CommandArgument="last" OnCommand="Paginate" />
    </div>
    rdoSelection <asp:RadioButtonList ID="rdoSelection" runat="server" OnSelectedIndexChanged="rdoSelection_SelectedIndexChanged" AutoPostBack="true">
        <asp:ListItem Value="0" Selected="True">0</asp:ListItem>
        <asp:ListItem Value="1">1</asp:ListItem>
    </asp:RadioButtonList>
    OccupationTextBox <asp:TextBox ID="OccupationTextBox" runat="server" />
    DepartmentTextBox <asp:TextBox ID="DepartmentTextBox" runat="server" />
    SectionTextBox <asp:TextBox ID="SectionTextBox" runat="server" />
    CategoryTextBox <asp:TextBox ID="CategoryTextBox" runat="server" />
    SalaryRangeTextBox <asp:TextBox ID="SalaryRangeTextBox" runat="server" />
    HiredDateTextBox <asp:TextBox ID="HiredDateTextBox" runat="server" />
    ConfirmationDateTextBox <asp:TextBox ID="ConfirmationDateTextBox" runat="server" />
    RetirementDateTextBox <asp:TextBox ID="RetirementDateTextBox" runat="server" />
    ServiceYearTextBox <asp:TextBox ID="ServiceYearTextBox" runat="server" />
    AgeTextBox <asp:TextBox ID="AgeTextBox" runat="server" />
    <asp:MultiView ID="MultiView1" runat="server" ActiveViewIndex="0">
        <asp:View ID="View1" runat="server">
            <asp:Label ID="lblMessageGeneral" runat="server" />
            <asp:Label ID="lblMessageErrGeneral" runat="server" />
            <asp:HiddenField ID="hfTerminationID" runat="server" />
            <asp:HiddenField ID="hidTerminationStatus" runat="server" />
            <asp:HiddenField ID="hidTerminationDate" runat="server" />
            <asp:HiddenField ID="hfNoticePeriod" runat="server" />
            <asp:HiddenField ID="isCodeSetupAdded" runat="server" />
            <asp:GridView ID="gvGeneral" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" OnRowDataBound="gvGeneral_RowDataBound" OnRowCommand="gvGeneral_RowCommand" OnRowDeleting="gvGeneral_RowDeleting" OnRowCreated="gvGeneral_RowCreated">
                <Columns>
                    <asp:TemplateField><ItemTemplate><asp:Button ID="imgSelect" runat="server" Text="imgSelect" CommandName="Select" /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField><ItemTemplate><asp:Button ID="imgDelete" runat="server" Text="imgDelete" CommandName="Delete" /></ItemTemplate></asp:TemplateField>
                    <asp:BoundField DataField="TENDER_DATE" DataFormatString="{0:dd/MM/yyyy}" />
                    <asp:BoundField DataField="NOTICE_PRD" />
                    <asp:BoundField DataField="REASON_TERMINATE_CODE" />
                    <asp:BoundField DataField="TERMINATION_DATE" DataFormatString="{0:dd/MM/yyyy}" />
                    <asp:BoundField DataField="IS_WITHDRAWN" />
                    <asp:BoundField DataField="IS_REEMPLOYMENT" />
                </Columns>
            </asp:GridView>
            <asp:Button ID="btnGeneralNew" runat="server" Text="btnGeneralNew" OnClick="btnGeneralNew_Click" />
            <asp:Button ID="btnGeneralSave" runat="server" Text="btnGeneralSave" OnClick="btnGeneralSave_Click" />
            <asp:Button ID="btnGeneralCacel" runat="server" Text="btnGeneralCacel" OnClick="btnGeneralCacel_Click" />
            rdoTerminateWithdrawn <asp:RadioButtonList ID="rdoTerminateWithdrawn" runat="server" OnSelectedIndexChanged="rdoTerminateWithdrawn_SelectedIndexChanged" AutoPostBack="true">
                <asp:ListItem Value="T" Selected="True">T</asp:ListItem>
                <asp:ListItem Value="W">W</asp:ListItem>
            </asp:RadioButtonList>
            <asp:Panel ID="pnlTender" runat="server">
                dtpTenderDate <asp:TextBox ID="dtpTenderDate" runat="server" OnTextChanged="dtpTenderDate_TextChanged" AutoPostBack="true" />
                <asp:Button ID="btnTenterDate" runat="server" Text="btnTenterDate" />
                txtNoticePeriod <asp:TextBox ID="txtNoticePeriod" runat="server" OnTextChanged="txtNoticePeriod_TextChanged" AutoPostBack="true" />
                ddlNoticePeriodBy <asp:DropDownList ID="ddlNoticePeriodBy" runat="server" OnSelectedIndexChanged="ddlNoticePeriodBy_SelectedIndexChanged" AutoPostBack="true">
                    <asp:ListItem Value="M" Selected="True">M</asp:ListItem>
                    <asp:ListItem Value="W">W</asp:ListItem>
                    <asp:ListItem Value="D">D</asp:ListItem>
                </asp:DropDownList>
                <asp:Label ID="lblNoticePeriodBy" runat="server" />
                <asp:Label ID="lblNotice" runat="server" />
                txtResignationDate <asp:TextBox ID="txtResignationDate" runat="server" />
                <asp:Button ID="btnResignationDate" runat="server" Text="btnResignationDate" />
                <asp:Label ID="lblLastPaymentDate" runat="server" Text="lblLastPaymentDate" />
                dtpLastPaymentDate <asp:TextBox ID="dtpLastPaymentDate" runat="server" />
                <asp:Button ID="btnLastPaymentDate" runat="server" Text="btnLastPaymentDate" />
                ddlResignationReason <asp:DropDownList ID="ddlResignationReason" runat="server" />
                txtRemark <asp:TextBox ID="txtRemark" runat="server" />
            </asp:Panel>
            <div id="divReEmployment" runat="server">
                ddlReEmployement <asp:DropDownList ID="ddlReEmployement" runat="server">
                    <asp:ListItem Value="F" Selected="True">F</asp:ListItem>
                    <asp:ListItem Value="T">T</asp:ListItem>
                </asp:DropDownList>
            </div>
            <div id="divWithdrawn" runat="server">
                dtpWithDrwanDate <asp:TextBox ID="dtpWithDrwanDate" runat="server" />
                txtReason <asp:TextBox ID="txtReason" runat="server" />
            </div>
            <asp:Button ID="btnConfirmLastPaydate" runat="server" Text="btnConfirmLastPaydate" />
            <asp:Panel ID="pnlConfirmLastPaydate" runat="server">
                <asp:Label ID="lblConfrimlastPaydate" runat="server" />
                <asp:Button ID="btnYesproceed" runat="server" Text="btnYesproceed" OnClick="btnYesproceed_Click" />
            </asp:Panel>
            <ajaxToolkit:ModalPopupExtender ID="mpeConfirmLastPaydate" runat="server" TargetControlID="btnConfirmLastPaydate" PopupControlID="pnlConfirmLastPaydate" />
        </asp:View>
        <asp:View ID="View2" runat="server">
            <asp:Label ID="lblMessageInterview" runat="server" />
            <asp:Label ID="lblErrMsgInterview" runat="server" />
            <asp:HiddenField ID="hfInterviewID" runat="server" />
            <asp:HiddenField ID="hfUploadFile" runat="server" />
            <asp:HiddenField ID="hfFileName" runat="server" />
            <asp:GridView ID="gvInterview" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" OnRowCommand="gvInterview_RowCommand" OnRowCreated="gvInterview_RowCreated" OnRowDataBound="gvInterview_RowDataBound" OnRowDeleting="gvInterview_RowDeleting">
                <Columns>
                    <asp:TemplateField><ItemTemplate><asp:Button ID="imgSelect" runat="server" Text="imgSelect" CommandName="Select" /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField><ItemTemplate><asp:Button ID="imgDelete" runat="server" Text="imgDelete" CommandName="Delete" /></ItemTemplate></asp:TemplateField>
                    <asp:BoundField DataField="INTERVIEW_DATE" DataFormatString="{0:dd/MM/yyyy}" />
                </Columns>
            </asp:GridView>
            <asp:Button ID="btnInterviewNew" runat="server" Text="btnInterviewNew" OnClick="btnInterviewNew_Click" />
            <asp:Button ID="btnInterviewSave" runat="server" Text="btnInterviewSave" OnClick="btnInterviewSave_Click" />
            <asp:Button ID="btnInterviewCancel" runat="server" Text="btnInterviewCancel" OnClick="btnInterviewCancel_Click" />
            <asp:Panel ID="pnlInterview" runat="server">
                dtpInterviewDate <asp:TextBox ID="dtpInterviewDate" runat="server" />
                ddlInterviewBy <asp:DropDownList ID="ddlInterviewBy" runat="server" />
                txtReasonForLeaving <asp:TextBox ID="txtReasonForLeaving" runat="server" />
                txtInterviewRemark <asp:TextBox ID="txtInterviewRemark" runat="server" />
                fileUploadAttachment <asp:FileUpload ID="fileUploadAttachment" runat="server" />
                txtAttachmentRemarks <asp:TextBox ID="txtAttachmentRemarks" runat="server" />
                <asp:Button ID="btnDownloadFile" runat="server" Text="btnDownloadFile" OnClick="btnDownloadFile_Click" />
            </asp:Panel>
            <asp:Button ID="btnFirstInt" runat="server" Text="btnFirstInt" CommandArgument="first" OnCommand="PaginateInt" />
            <asp:Button ID="btnPreviousInt" runat="server" Text="btnPreviousInt" CommandArgument="prev" OnCommand="PaginateInt" />
            <asp:Button ID="btnNextInt" runat="server" Text="btnNextInt" CommandArgument="next" OnCommand="PaginateInt" />
            <asp:Button ID="btnLastInt" runat="server" Text="btnLastInt" CommandArgument="last" OnCommand="PaginateInt" />
        </asp:View>
    </asp:MultiView>
</asp:Content>
