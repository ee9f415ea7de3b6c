<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="UserWithoutMail.ascx.cs" Inherits="UserAccountManager.Admin.UserWithoutMail" %>
<p>Users without a mail address get no notification of their enrolment: "Invite to enrol" lists them.</p>
