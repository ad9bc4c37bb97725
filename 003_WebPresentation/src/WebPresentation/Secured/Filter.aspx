<%@ Page Title="Nastavení serverů" Language="C#" MasterPageFile="~/Secured/SiteMaster.master" AutoEventWireup="true" Inherits="MeltaNor.JalnoZo.vDataScraper.WebPresentation.Secured.Filter" %>
<asp:Content ContentPlaceHolderID="HeadContent" runat="server">
    <script>
        google.load('visualization', '1', { packages: ['corechart'] });
        google.setOnLoadCallback(function () {
            var data = <%= GetDataForLineChart() %>;
            if (data) {
                new google.visualization.LineChart(document.getElementById('chart')).draw(google.visualization.arrayToDataTable(data), { title: 'Výsledky serveru za 60 dní' });
            }
        });
    </script>
</asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h1>Nastavení serverů</h1>
    <p>
        Server <asp:DropDownList ID="ddlServers" runat="server" AutoPostBack="true" DataTextField="Name" DataValueField="Name" />
        <% if (IsLoggedAsAdmin()) { %><asp:Button ID="lbSave" runat="server" Text="Uložit nastavení" OnClick="LbSave_Click" /><% } %>
    </p>
    <div id="chart"></div>
    <asp:UpdatePanel ID="upFilters" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:ListView ID="lvFilters" runat="server">
                <LayoutTemplate><asp:PlaceHolder ID="itemPlaceholder" runat="server" /></LayoutTemplate>
                <ItemTemplate>
                    <div class="setting-group" data-group="<%# Eval("Key") %>">
                        <asp:HiddenField ID="hfLvMainPropName" runat="server" Value='<%# Eval("Key") %>' />
                        <h2><%# GetMainCategoryName((string)Eval("Key")) %></h2>
                        <asp:Repeater ID="prMain" runat="server" DataSource='<%# Eval("Value") %>'>
                            <ItemTemplate>
                                <fieldset data-name="<%# Eval("Name") %>">
                                    <legend><%# Eval("Name") %></legend>
                                    <asp:HiddenField ID="hfRepMainPropName" runat="server" Value='<%# Eval("Name") %>' />
                                    <asp:HiddenField ID="hfRepMainCat" runat="server" Value='<%# Eval("Category") %>' />
                                    <asp:Repeater ID="rpItem" runat="server" DataSource='<%# Eval("ValueCollection") %>'>
                                        <ItemTemplate>
                                            <div class="row">
                                                <asp:Repeater ID="rpItemCollection" runat="server" DataSource='<%# Container.DataItem %>' OnItemDataBound="RpItemCollection_ItemDataBound">
                                                    <ItemTemplate>
                                                        <span class="field" data-key="<%# Eval("Key") %>">
                                                            <asp:HiddenField ID="hfItemCol" runat="server" Value='<%# Eval("Key") %>' />
                                                            <%# Eval("Key") %>
                                                            <asp:TextBox ID="txt" runat="server" />
                                                            <asp:DropDownList ID="ddlMethod" runat="server" DataTextField="Key" DataValueField="Value" />
                                                        </span>
                                                    </ItemTemplate>
                                                </asp:Repeater>
                                            </div>
                                        </ItemTemplate>
                                    </asp:Repeater>
                                </fieldset>
                            </ItemTemplate>
                        </asp:Repeater>
                    </div>
                </ItemTemplate>
            </asp:ListView>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
