<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IconMenu_Setup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.IconMenu.IconMenu_Setup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>IconMenu_Setup</title>
</head>
<body>
    <form id="formElem" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <ul id="menuAll" runat="server">
            <li id="menuCompanySetup" runat="server">Company Setup<ul>
                <li id="libatchgroup" runat="server"><a href="../CompanySetup/BatchReport.aspx">Batch Group</a></li>
                <li id="licompaniessetup" runat="server"><a href="../CompanySetup/CompanyGeneral.aspx">Companies Setup</a></li>
                <li id="liglobalsetup" runat="server"><a href="../CompanySetup/N_SystemSetting.aspx">Global Setup</a></li>
                <li id="liuserprofilesetup" runat="server"><a href="../UserProfileSetup/UserProfileSetup.aspx">User Profile Setup</a></li>
            </ul></li>
            <li id="menuPayrollSetup" runat="server">Payroll Setup<ul>
                <li id="liallowdeduc" runat="server"><a href="../PayrollSetup/N_PayRollAllowDeduc.aspx">Allowance and Deduction</a></li>
                <li id="libankmaster" runat="server"><a href="../PayrollCodeSetup/BankMasterSetup.aspx">Bank Master</a></li>
                <li id="licodesetup" runat="server"><a href="../PayrollCodeSetup/N_CodeSetup.aspx">Code Setup</a></li>
                <li id="licostcentre" runat="server"><a href="../PayrollCodeSetup/N_CostCenterAllocation.aspx">Cost Centre</a></li>
                <li id="liformulasetup" runat="server"><a href="../PayrollCodeSetup/FormulaSetup.aspx">Formula Setup</a></li>
                <li id="lipaygroupsetup" runat="server"><a href="../LORREVEX/PayGroupMapping.aspx">Pay Group Setup</a></li>
                <li id="liworkcodesetup" runat="server"><a href="../PayrollCodeSetup/N_WorkCodeSetup.aspx">Work Code Setup</a></li>
            </ul></li>
            <li id="menuStatutorySetup" runat="server">Statutory Setup<ul>
                <li id="licommunityfund" runat="server"><a href="../PayrollCodeSetup/CommunityFund.aspx">Community Fund</a></li>
                <li id="licpfsetup" runat="server"><a href="../PayrollSetup/N_PayrollStatutoryReq.aspx">CPF Setup</a></li>
                <li id="liforeignlevy" runat="server"><a href="../PayrollCodeSetup/N_ForeignLevyTables.aspx">Foreign Levy</a></li>
            </ul></li>
            <li id="menuUtilitySetup" runat="server">Utility<ul>
                <li id="liuglobalchange" runat="server"><a href="../Utility/N_GlobalChange.aspx">Global Change</a></li>
                <li id="liuininewyear" runat="server"><a href="../Utility/N_InitializeNewYear.aspx">Initialize New Year</a></li>
                <li id="liufilebackup" runat="server">File Backup</li>
                <li id="liufilerestore" runat="server">File Restore</li>
                <li id="liuterinactivestaff" runat="server"><a href="../LORREVEX/N_TerInactiveAbsence.aspx">Terminate Inactive Staff</a></li>
                <li id="liuchangesectioncode" runat="server"><a href="../Lorrerex/velteRia/ePayroll/Utility/GlobalSection_change.aspx">Change Section Code</a></li>
                <li id="liuimportmodule" runat="server"><a href="../AddOn/WebImportMod.aspx">Import Module</a></li>
                <li id="liuleavetakenrpt" runat="server"><a href="../Utility/LeaveTakenReport.aspx">Leave Taken Report</a></li>
            </ul></li>
        </ul>
        <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
        <asp:Label ID="lblPleaseWait" runat="server" />
    </form>
</body>
</html>
