<%@ Application Codebehind="Global.asax.cs" Inherits="WelvaNo.Web.MvcApplication" Language="C#" %>
