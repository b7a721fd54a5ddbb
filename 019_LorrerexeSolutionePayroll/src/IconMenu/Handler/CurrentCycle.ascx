<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="CurrentCycle.ascx.cs" Inherits="Lorrerex.eSolution.ePayroll.IconMenu.Handler.CurrentCycle" %>

