<%@ Page Title="Slovník" Language="C#" MasterPageFile="~/Secured/SiteMaster.master" AutoEventWireup="true" EnableEventValidation="false" Inherits="MeltaNor.JalnoZo.vDataScraper.WebPresentation.Secured.Dictionary" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h1>Slovník</h1>
    <ajaxToolkit:TabContainer ID="tcTabs" runat="server">
        <ajaxToolkit:TabPanel ID="tabDictionary" runat="server" HeaderText="Slovníky">
            <ContentTemplate>
                <asp:UpdatePanel ID="upDic" runat="server" UpdateMode="Conditional">
                    <ContentTemplate>
                        <% if (IsLoggedAsAdmin()) { %><asp:Button ID="Button1" runat="server" Text="Uložit slovníky" OnClick="BtnSaveDic_Click" /><% } %>
                        <asp:ListView ID="lvDic" runat="server">
                            <LayoutTemplate><asp:PlaceHolder ID="itemPlaceholder" runat="server" /></LayoutTemplate>
                            <ItemTemplate>
                                <fieldset class="dictionary" data-name="<%# Eval("Key") %>">
                                    <legend><%# Eval("Key") %></legend>
                                    <asp:HiddenField ID="hfDicCat" runat="server" Value='<%# Eval("Key") %>' />
                                    <asp:Repeater ID="rpDicOneFromGroup" runat="server" DataSource='<%# Eval("Value") %>'>
                                        <ItemTemplate>
                                            <div class="entry">
                                                <asp:TextBox ID="txtValue" runat="server" Text='<%# Eval("Value") %>' ToolTip="klíč (slovo ze stránky)" />
                                                &rarr;
                                                <asp:TextBox ID="txtKey" runat="server" Text='<%# Eval("Key") %>' ToolTip="hodnota" />
                                                <asp:HiddenField ID="hfDeleted" runat="server" /><a href="#" class="delete" onclick="this.previousElementSibling.value = '10'; this.parentNode.className = 'entry deleted'; return false;">smazat</a>
                                            </div>
                                        </ItemTemplate>
                                    </asp:Repeater>
                                </fieldset>
                            </ItemTemplate>
                        </asp:ListView>
                    </ContentTemplate>
                </asp:UpdatePanel>
            </ContentTemplate>
        </ajaxToolkit:TabPanel>
        <ajaxToolkit:TabPanel ID="tabErrors" runat="server" HeaderText="Neznámá slova">
            <ContentTemplate>
                <asp:UpdatePanel ID="upDicProblem" runat="server" UpdateMode="Conditional">
                    <ContentTemplate>
                        <p><asp:Label ID="lCount" runat="server" /></p>
                        <asp:ListView ID="lvDicProblem" runat="server" DataSourceID="odsDicProblem" OnItemDataBound="LvDicProblem_ItemDataBound">
                            <LayoutTemplate>
                                <table class="problems">
                                    <tr><th>Klíč</th><th>Hodnota</th><th>Řešení</th><th>Skupina / vlastnost</th><th>Atribut</th></tr>
                                    <tr id="itemPlaceholder" runat="server" />
                                </table>
                            </LayoutTemplate>
                            <ItemTemplate>
                                <tr class="problem">
                                    <td><asp:TextBox ID="txtKey" runat="server" Text='<%# Eval("DicKey") %>' /></td>
                                    <td><asp:TextBox ID="txtValue" runat="server" Text='<%# Eval("DicValue") %>' /></td>
                                    <td>
                                        <asp:DropDownList ID="ddlFirst" runat="server" CssClass="dic-first">
                                            <asp:ListItem Value="0" Text="-" />
                                            <asp:ListItem Value="-10" Text="Ignorovat klíč" />
                                            <asp:ListItem Value="2" Text="Atribut" />
                                            <asp:ListItem Value="3" Text="Vlastnost nemovitosti" />
                                            <asp:ListItem Value="-20" Text="Smazat" />
                                        </asp:DropDownList>
                                    </td>
                                    <td>
                                        <asp:DropDownList ID="ddlKey" runat="server" CssClass="dic-key" DataTextField="Key" DataValueField="Value" />
                                        <asp:HiddenField ID="hfKey" runat="server" />
                                    </td>
                                    <td>
                                        <asp:DropDownList ID="ddlValue" runat="server" CssClass="dic-value" DataTextField="Key" DataValueField="Value" />
                                        <asp:HiddenField ID="hfValue" runat="server" />
                                    </td>
                                </tr>
                            </ItemTemplate>
                            <EmptyDataTemplate><p>Žádná neznámá slova.</p></EmptyDataTemplate>
                        </asp:ListView>
                        <asp:ObjectDataSource ID="odsDicProblem" runat="server" TypeName="MeltaNor.JalnoZo.vDataScraper.Business.FacadeSecured" SelectMethod="GetDicProblem" />
                        <% if (IsLoggedAsAdmin()) { %><asp:Button ID="btnSave" runat="server" Text="Uložit řešení" OnClick="BtnSave_Click" /><% } %>
                    </ContentTemplate>
                </asp:UpdatePanel>
            </ContentTemplate>
        </ajaxToolkit:TabPanel>
    </ajaxToolkit:TabContainer>
</asp:Content>
