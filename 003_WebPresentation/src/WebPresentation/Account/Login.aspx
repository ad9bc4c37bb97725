<%@ Page Title="Přihlášení" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" %>
<script runat="server">
    // the sign-in stand-in: the operators' account of Web.config (forms/credentials)
    protected void LoginUser_Authenticate(object sender, AuthenticateEventArgs e)
    {
        e.Authenticated = FormsAuthentication.Authenticate(LoginUser.UserName, LoginUser.Password);
    }
</script>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h1>Přihlášení</h1>
    <asp:Login ID="LoginUser" runat="server" OnAuthenticate="LoginUser_Authenticate" RenderOuterTable="false"
        UserNameLabelText="Uživatel:" PasswordLabelText="Heslo:" LoginButtonText="Přihlásit" TitleText=""
        FailureText="Nesprávné jméno nebo heslo." DisplayRememberMe="false" />
</asp:Content>
