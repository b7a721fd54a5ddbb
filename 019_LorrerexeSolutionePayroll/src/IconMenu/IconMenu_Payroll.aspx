<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IconMenu_Payroll.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.IconMenu.IconMenu_Payroll" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>IconMenu_Payroll</title>
</head>
<body>
    <form id="formElem" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <ul id="menuAll" runat="server">
            <li id="menuProcess" runat="server">Processing<ul>
                <li id="liProcess" runat="server"><a href="../Payroll/process.aspx">Payroll Process</a></li>
                <li id="liBonusProcess" runat="server"><a href="../Payroll/processbonus_bonusparam.aspx">Bonus Process</a></li>
                <li id="liSpecailProcess" runat="server"><a href="../Payroll/process.aspx">Special Process (the session's cycle S)</a></li>
                <li id="liFestivalAdvance" runat="server"><a href="../Utility/MidMonthAdvance.aspx">Festival Advance</a></li>
                <li><a href="../Payroll/payrolltransfer.aspx">Payroll Transfer</a></li>
                <li><a href="../Payroll/PayrollTransferByQuery.aspx">Payroll Transfer by Query</a></li>
                <li><a href="../Payroll/ProcessServicePoint.aspx">Service Point Calculation</a></li>
                <li><a href="../Payroll/LongServiceAward.aspx">Long Service Award</a></li>
                <li><a href="../Payroll/TransferClaimStandard.aspx">Transfer Claim</a></li>
            </ul></li>
            <li id="menuRecord" runat="server">Records<ul>
                <li id="liPayRecord" runat="server"><a href="../Payroll/paydetail.aspx">Payroll Records</a></li>
                <li id="liBonusRecord" runat="server"><a href="../Payroll/paydetailbonus.aspx">Bonus Records</a></li>
                <li id="liSpecailRecord" runat="server"><a href="../Payroll/paydetailspecial.aspx">Special Records</a></li>
                <li><a href="../Payroll/N_ModifyPayrecord.aspx">Modify Pay Record</a></li>
            </ul></li>
            <li>Bank<ul>
                <li><a href="../Bank/Default.aspx">GIRO Bank File</a></li>
                <li><a href="../BankCashCheq/_Default.aspx">Bank / Cash / Cheque Listing</a></li>
                <li><a href="../AddOn/QuickEmployeeListingIndex.aspx">Quick Employee Listing</a></li>
                <li><a href="../AddOn/TimeCardReport.aspx">Time Card Summary</a></li>
                <li><a href="../ReportFlex/Malaysia/IBGFileTransfer.aspx">IBG File Transfer (Malaysia)</a></li>
            </ul></li>
            <li>GL<ul>
                <li><a href="../GL/N_GLIndex.aspx">GL Interface</a></li>
                <li><a href="../GL/GLCodeSetup.aspx">GL Code Setup</a></li>
                <li><a href="../GL/GLLineSetup.aspx">GL Line Setup</a></li>
                <li><a href="../GL/CategoryMap.aspx">GL Category Map</a></li>
                <li><a href="../GL/GLIndex_Cheer.aspx">GL Preview (CHEER)</a></li>
                <li><a href="../GL/GLIndex_GARVILIO.aspx">GL Report and SAP Posting (GARVILIO)</a></li>
                <li><a href="../GL/GL_EVVIRIO_EntityGrouping.aspx">Entity Grouping (EVVIRIO)</a></li>
                <li><a href="../GL/GL_EVVIRIO_LineItemMapping.aspx">Line Item Mapping (EVVIRIO)</a></li>
                <li><a href="../GL/GL_EVVIRIO_PayItemGrouping.aspx">Pay Item Grouping (EVVIRIO)</a></li>
                <li><a href="../GL/GL_EVVIRIO_CostAllocationReport.aspx">Cost Allocation Report (EVVIRIO)</a></li>
            </ul></li>
            <li>Statutory Submissions: CPF and IRAS<ul>
                <li><a href="../AddOn/WebCPFReturnLine.aspx">CPF E-Submission File</a></li>
                <li><a href="../AddOn/CPFReturnReport.aspx">CPF Return Report</a></li>
                <li><a href="../AddOn/CPFReturnPAT.aspx">CPF PAT File</a></li>
                <li><a href="../AddOn/CPFReturnPAL.aspx">CPF PAL File</a></li>
                <li><a href="../AddOn/WebRptSDFFWL.aspx">SDF / FWL Report</a></li>
                <li><a href="../IrasIr21/IrasMenu.aspx">IRAS</a></li>
                <li><a href="../IrasIr21/Ir21Menu.aspx">IR21</a></li>
            </ul></li>
            <li>Statutory Submissions: Malaysia<ul>
                <li><a href="../ReportFlex/Malaysia/EPFDiskette.aspx">EPF File</a></li>
                <li><a href="../ReportFlex/Malaysia/EPFBankSubmission.aspx">EPF Bank File</a></li>
                <li><a href="../ReportFlex/Malaysia/EPFReturn.aspx">EPF Return (Borang A)</a></li>
                <li><a href="../ReportFlex/Malaysia/SocsoDiskReturn.aspx">SOCSO / EIS File</a></li>
                <li><a href="../ReportFlex/Malaysia/SOCSOBankSubmission.aspx">SOCSO Bank File</a></li>
                <li><a href="../ReportFlex/Malaysia/EisBankSubmission.aspx">EIS Bank File</a></li>
                <li><a href="../ReportFlex/Malaysia/Form2.aspx">SOCSO Borang 2</a></li>
                <li><a href="../ReportFlex/Malaysia/Form3.aspx">SOCSO Borang 3</a></li>
                <li><a href="../ReportFlex/Malaysia/Form8A.aspx">SOCSO Borang 8A</a></li>
                <li><a href="../ReportFlex/Malaysia/Pencen.aspx">SOCSO Pension Statement</a></li>
                <li><a href="../ReportFlex/Malaysia/PencenChecking.aspx">SOCSO Pension Check List</a></li>
                <li><a href="../ReportFlex/Malaysia/CarumanSIP.aspx">EIS Contribution Schedule (Lampiran 1)</a></li>
                <li><a href="../ReportFlex/Malaysia/CarumanSIPText.aspx">EIS Text File (Caruman SIP)</a></li>
                <li><a href="../ReportFlex/Malaysia/SIP2A.aspx">EIS Registration (SIP2 / SIP2A)</a></li>
                <li><a href="../ReportFlex/Malaysia/CP39DisketteReturn.aspx">CP39 File</a></li>
                <li><a href="../ReportFlex/Malaysia/Form.aspx">CP39 Form</a></li>
                <li><a href="../ReportFlex/Malaysia/LhdnBankSubmission.aspx">LHDN Bank File</a></li>
                <li><a href="../ReportFlex/Malaysia/EmpPcbHistory.aspx">PCB History and Recomputation</a></li>
                <li><a href="../ReportFlex/Malaysia/SlipJawapanPCB.aspx">PCB Reply Slip</a></li>
                <li><a href="../ReportFlex/Malaysia/IncomeTaxSummary.aspx">Income Tax Summary and History</a></li>
                <li><a href="../ReportFlex/Malaysia/EAFormSetup.aspx">EA Form</a></li>
                <li><a href="../ReportFlex/Malaysia/EForm.aspx">E-Form</a></li>
                <li><a href="../ReportFlex/Malaysia/LhdnCP21.aspx">LHDN CP21</a></li>
                <li><a href="../ReportFlex/Malaysia/LhdnCP22.aspx">LHDN CP22</a></li>
                <li><a href="../ReportFlex/Malaysia/LhdnCP22A.aspx">LHDN CP22A</a></li>
                <li><a href="../ReportFlex/Malaysia/SectionGAppendix.aspx">Section G Appendix</a></li>
                <li><a href="../ReportFlex/Malaysia/BenefitInKindCheckingReport.aspx">Benefit-in-Kind Checking</a></li>
                <li><a href="../ReportFlex/Malaysia/ZAKATBankSubmission.aspx">Zakat Bank File</a></li>
                <li><a href="../ReportFlex/Malaysia/ZAKATFormSubmission.aspx">Zakat Form</a></li>
                <li><a href="../ReportFlex/Malaysia/TabungHaji.aspx">Tabung Haji</a></li>
                <li><a href="../ReportFlex/Malaysia/PTPTN.aspx">PTPTN</a></li>
                <li><a href="../ReportFlex/Malaysia/LinkedEmployee.aspx">Linked Employees</a></li>
                <li><a href="../ReportFlex/Malaysia/Fomema.aspx">FOMEMA Payment</a></li>
                <li><a href="../ReportFlex/Malaysia/ImmigrationPayment.aspx">Immigration Payment</a></li>
                <li><a href="../ReportFlex/Malaysia/TTPaymentReport.aspx">TT Payment Report</a></li>
            </ul></li>
            <li>Statutory Submissions: Indonesia<ul>
                <li><a href="../ReportFlex/Indonesia/Form1721_A1.aspx">1721-A1</a></li>
                <li><a href="../ReportFlex/Indonesia/Form1721_A2.aspx">1721-A2</a></li>
                <li><a href="../ReportFlex/Indonesia/Rincian_Iuran_Tenaga_Kerja.aspx">BPJS Contribution Detail</a></li>
                <li><a href="../ReportFlex/Indonesia/Rekapitulasi_Rincian_Pembayaran_Iuran.aspx">BPJS Contribution Recap</a></li>
                <li><a href="../ReportFlex/Indonesia/JamsosTek.aspx">BPJS</a></li>
                <li><a href="../ReportFlex/Indonesia/Pendaftaran_Tenaga_Kerja.aspx">BPJS New Workers</a></li>
                <li><a href="../ReportFlex/Indonesia/Pendaftaran_Tenaga_Kerja_Lanvodex_Identitas_Tenaga_Kerja_Lanvodex_Susunan_Keluarga.aspx">BPJS Registration with Family</a></li>
                <li><a href="../ReportFlex/Indonesia/Daftar_Tenaga_Kerja_Keluar.aspx">BPJS Leavers</a></li>
                <li><a href="../ReportFlex/Indonesia/Daftar_Perubahan_Pengawai_Tetap.aspx">Permanent Employees' Changes</a></li>
                <li><a href="../ReportFlex/Indonesia/Daftar_Bukti_Pemotongan_Penghasilan_Pasal_21_26.aspx">PPh 21/26 Withholding Slip List</a></li>
                <li><a href="../ReportFlex/Indonesia/Bukti_Pemotongan_Pajak_Penghasilan_Pasal_21.aspx">PPh 21 Slips</a></li>
                <li><a href="../ReportFlex/Indonesia/Bukti_Pemotongan_PPh_Pasal_21_Final.aspx">PPh 21 Final Slip</a></li>
                <li><a href="../ReportFlex/Indonesia/Bukti_Pemotongan_Pajak_21_26_Final.aspx">PPh 21/26 Final Slip</a></li>
                <li><a href="../ReportFlex/Indonesia/SPT_Masa_Pajak_Penghasilan_Pasal_21_26.aspx">SPT Masa PPh 21/26</a></li>
                <li><a href="../ReportFlex/Indonesia/IncomeTax.aspx">Income Tax (Indonesia)</a></li>
            </ul></li>
            <li>Utilities<ul>
                <li><a href="../Payroll/lockperiod.aspx">Period Lock</a></li>
                <li><a href="../Payroll/filebackup.aspx">File Backup</a></li>
                <li><a href="../Payroll/filerestore.aspx">File Restore</a></li>
                <li><a href="../Utility/N_InitializeNewYear.aspx">Initialize New Year</a></li>
                <li><a href="../Utility/TerminateInactiveStaff.aspx">Terminate Inactive Staff</a></li>
                <li><a href="../Utility/TransferEmployeeRecord.aspx">Employee Transfer</a></li>
                <li><a href="../ExportImport/Run.aspx">Export / Import</a></li>
            </ul></li>
        </ul>
        <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
        <asp:Label ID="lblPleaseWait" runat="server" />
    </form>
</body>
</html>
