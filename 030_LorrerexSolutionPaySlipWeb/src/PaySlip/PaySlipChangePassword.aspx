<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.PaySlip.Web.Base.BasePaySlipChangePassword" %>
