<%@ Page Title="Chyby parseru" Language="C#" MasterPageFile="~/Secured/SiteMaster.master" AutoEventWireup="true" Inherits="MeltaNor.JalnoZo.vDataScraper.WebPresentation.Secured.ParsedError" %>
<%@ Import Namespace="MeltaNor.JalnoZo.vDataScraper.Business.Enums" %>
<%@ Import Namespace="MeltaNor.JalnoZo.vDataScraper.WebPresentation.Source.DataSources" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h1>Chyby parseru</h1>
    <p class="filter">
        <asp:DropDownList ID="ddlServers" runat="server" DataTextField="Key" DataValueField="Value" AppendDataBoundItems="true">
            <asp:ListItem Value="0" Text="Všechny servery" />
        </asp:DropDownList>
        <asp:DropDownList ID="ddlErrorType" runat="server" DataSourceID="odsErrorType" DataTextField="Key" DataValueField="Value" AppendDataBoundItems="true">
            <asp:ListItem Value="0" Text="Všechny typy" />
        </asp:DropDownList>
        <asp:ObjectDataSource ID="odsErrorType" runat="server" TypeName="MeltaNor.JalnoZo.vDataScraper.WebPresentation.Source.DataSources.ErrorTypeEnumDS" SelectMethod="GetTextAndIntValues" />
        <asp:TextBox ID="tbFulltext" runat="server" />
        <asp:Button ID="btnFilter" runat="server" Text="Filtrovat" OnClick="BtnFilter_Click" />
    </p>
    <p><asp:Label ID="lCount" runat="server" /></p>
    <asp:ListView ID="lvErrors" runat="server" DataSourceID="odsErrors">
        <LayoutTemplate>
            <table class="errors">
                <tr><th>Kdy</th><th>Typ</th><th>Server</th><th>Adresa</th><th>Chyba</th></tr>
                <tr id="itemPlaceholder" runat="server" />
            </table>
        </LayoutTemplate>
        <ItemTemplate>
            <tr>
                <td><%# Eval("CreateDate") %></td>
                <td><%# new ErrorTypeEnumDS().GetText((ErrorTypeEnum)Eval("Category")) %></td>
                <td><%# Eval("SourceServerId") %></td>
                <td><%# HttpUtility.HtmlEncode(Eval("SourceUrl")) %></td>
                <td class="error"><%# HttpUtility.HtmlEncode(Eval("Value")) %></td>
            </tr>
        </ItemTemplate>
        <EmptyDataTemplate><p>Žádné chyby.</p></EmptyDataTemplate>
    </asp:ListView>
    <asp:ObjectDataSource ID="odsErrors" runat="server" TypeName="MeltaNor.JalnoZo.vDataScraper.Business.FacadeSecured"
        SelectMethod="GetErrors" SelectCountMethod="GetErrorsCount" EnablePaging="true"
        MaximumRowsParameterName="maximumRows" StartRowIndexParameterName="startRowIndex">
        <SelectParameters>
            <asp:ControlParameter Name="fulltext" ControlID="tbFulltext" PropertyName="Text" Type="String" />
            <asp:ControlParameter Name="categoryId" ControlID="ddlErrorType" PropertyName="SelectedValue" Type="Int32" />
            <asp:ControlParameter Name="sourceServerId" ControlID="ddlServers" PropertyName="SelectedValue" Type="Int32" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <div class="pager">
        <asp:DataPager ID="dpPager" runat="server" PagedControlID="lvErrors" PageSize="20">
            <Fields><asp:NumericPagerField /></Fields>
        </asp:DataPager>
    </div>
</asp:Content>
