<%@ Page Title="Parser" Language="C#" MasterPageFile="~/Secured/SiteMaster.master" AutoEventWireup="true" Inherits="MeltaNor.JalnoZo.vDataScraper.WebPresentation.Secured._Default" %>
<asp:Content ContentPlaceHolderID="HeadContent" runat="server">
    <script>
        google.load('visualization', '1', { packages: ['corechart'] });
        google.setOnLoadCallback(function () {
            var data = google.visualization.arrayToDataTable(<%= GetDataForLineChart() %>);
            new google.visualization.LineChart(document.getElementById('chart')).draw(data, { title: 'Výsledky parseru za 60 dní' });
        });
        // refreshes the server list every ddlTime seconds through btnRefresh (an asynchronous postback)
        function scheduleRefresh() {
            var seconds = Number(document.getElementById('<%= ddlTime.ClientID %>').value);
            clearTimeout(window.refreshTimer);
            if (seconds > 0) {
                window.refreshTimer = setTimeout(function () { document.getElementById('<%= btnRefresh.ClientID %>').click(); }, seconds * 1000);
            }
        }
        window.addEventListener('load', function () {
            Sys.WebForms.PageRequestManager.getInstance().add_endRequest(scheduleRefresh);
            scheduleRefresh();
        });
    </script>
</asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h1>Parser</h1>
    <p class="operations">
        <asp:DropDownList ID="ddlOperationMain" runat="server">
            <asp:ListItem Value="1" Text="Všechny nemovitosti" />
            <asp:ListItem Value="2" Text="Všechny realitní kanceláře" />
            <asp:ListItem Value="5" Text="Nemovitosti chybějících kanceláří" />
            <asp:ListItem Value="10" Text="Doplnit neúplné kanceláře" />
            <asp:ListItem Value="20" Text="Test číselníků" />
        </asp:DropDownList>
        <asp:LinkButton ID="lbPlayAll" runat="server" OnClick="LbPlayAll_Click">Spustit vše</asp:LinkButton>
        <asp:LinkButton ID="lbPauseAll" runat="server" OnClick="LbPauseAll_Click">Pozastavit vše</asp:LinkButton>
        <asp:LinkButton ID="lbStopAll" runat="server" OnClick="LbStopAll_Click">Zastavit vše</asp:LinkButton>
    </p>
    <p class="settings">
        Obnovovat seznam
        <asp:DropDownList ID="ddlTime" runat="server" onchange="scheduleRefresh()">
            <asp:ListItem Value="0" Text="ručně" />
            <asp:ListItem Value="5" Text="každých 5 s" />
            <asp:ListItem Value="15" Text="každých 15 s" />
            <asp:ListItem Value="60" Text="každou minutu" />
        </asp:DropDownList>
        Nejvýše URL za běh (0 = podle nastavení serveru)
        <input type="number" min="0" value="<%= hfMaxParsedUrl.Value %>" onchange="document.getElementById('<%= hfMaxParsedUrl.ClientID %>').value = this.value" />
        <asp:HiddenField ID="hfMaxParsedUrl" runat="server" Value="0" />
    </p>
    <asp:UpdatePanel ID="upFiltersList" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:Button ID="btnRefresh" runat="server" Text="Obnovit" OnClick="BtnRefresh_Click" />
            <asp:ListView ID="lvFilters" runat="server" OnItemDataBound="LvFilters_ItemDataBound">
                <LayoutTemplate>
                    <table class="servers">
                        <tr><th>Server</th><th>Operace</th><th></th><th>Stav</th><th>URL</th><th>Zpracováno</th><th>Vloženo</th><th>Upraveno</th><th>Chyb</th></tr>
                        <tr id="itemPlaceholder" runat="server" />
                    </table>
                </LayoutTemplate>
                <ItemTemplate>
                    <tr>
                        <td><asp:Label ID="lName" runat="server" Text='<%# Eval("Name") %>' /></td>
                        <td>
                            <asp:DropDownList ID="ddlOperation" runat="server">
                                <asp:ListItem Value="1" Text="Všechny nemovitosti" />
                                <asp:ListItem Value="2" Text="Všechny realitní kanceláře" />
                                <asp:ListItem Value="5" Text="Nemovitosti chybějících kanceláří" />
                                <asp:ListItem Value="10" Text="Doplnit neúplné kanceláře" />
                                <asp:ListItem Value="20" Text="Test číselníků" />
                            </asp:DropDownList>
                        </td>
                        <td>
                            <asp:Button ID="btnPlay" runat="server" Text="Spustit" CommandArgument='<%# Eval("Name") %>' OnClick="LbPlay_Click" />
                            <asp:Button ID="btnPause" runat="server" Text="Pozastavit" CommandArgument='<%# Eval("Name") %>' OnClick="LbPause_Click" />
                            <asp:Button ID="btnStop" runat="server" Text="Zastavit" CommandArgument='<%# Eval("Name") %>' OnClick="LbStop_Click" />
                        </td>
                        <td class="state"><%# GetServerState((string)Eval("Name")) %></td>
                        <%# GetActualResults((int)Eval("ID")) %>
                    </tr>
                </ItemTemplate>
            </asp:ListView>
            <div class="outcome"><%= GetGlobalOutcome() %></div>
        </ContentTemplate>
    </asp:UpdatePanel>
    <div id="chart"></div>
</asp:Content>
