<%@ Page Title="Nabídky nemovitostí" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" Inherits="MeltaNor.JalnoZo.vDataScraper.WebPresentation.RealtyList" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <asp:Panel ID="search" runat="server" CssClass="search" DefaultButton="searchBtn">
        <fieldset>
            <legend>Hledat</legend>
            <label>Lokalita <asp:TextBox ID="txtLocality" runat="server" /></label>
            <asp:DropDownList ID="ddlType" runat="server" DataTextField="Value" DataValueField="ID" AppendDataBoundItems="true">
                <asp:ListItem Value="" Text="Všechny typy" />
            </asp:DropDownList>
            <asp:DropDownList ID="ddlOperation" runat="server" DataTextField="Value" DataValueField="ID" AppendDataBoundItems="true">
                <asp:ListItem Value="" Text="Prodej i pronájem" />
            </asp:DropDownList>
            <label>Cena od <asp:TextBox ID="txtPriceFrom" runat="server" Columns="10" /></label>
            <label>do <asp:TextBox ID="txtPriceTo" runat="server" Columns="10" /> Kč</label>
            <asp:LinkButton ID="searchBtn" runat="server" OnClick="BtnSearch_Click">Hledat</asp:LinkButton>
        </fieldset>
        <div class="tabs">
            <asp:Repeater ID="rptTabHeader" runat="server">
                <ItemTemplate><a href="#tab-<%# Eval("Value") %>" onclick="return showTagTab(<%# Eval("Value") %>);"><%# Eval("Key") %></a></ItemTemplate>
            </asp:Repeater>
        </div>
        <asp:Repeater ID="rptTabContent" runat="server">
            <ItemTemplate>
                <div class="tab-content" id="tab-<%# Eval("Value") %>" style="<%# Container.ItemIndex == 0 ? string.Empty : "display:none" %>">
                    <asp:CheckBoxList ID="cblTags" runat="server" DataSource='<%# GetTags((int)Eval("Value")) %>' DataTextField="Value" DataValueField="ID"
                        RepeatLayout="Flow" RepeatDirection="Horizontal" />
                </div>
            </ItemTemplate>
        </asp:Repeater>
    </asp:Panel>
    <p class="order">
        Řadit:
        <asp:LinkButton ID="LinkButton1" runat="server" CommandName="order" CommandArgument="PriceAsc" OnClick="BtnSearch_Click">od nejlevnějších</asp:LinkButton>
        <asp:LinkButton ID="LinkButton2" runat="server" CommandName="order" CommandArgument="PriceDesc" OnClick="BtnSearch_Click">od nejdražších</asp:LinkButton>
    </p>
    <div id="divCount" runat="server" class="count"></div>
    <asp:ListView ID="lwResult" runat="server" DataSourceID="odsProperties" OnDataBound="LwResult_DataBound">
        <LayoutTemplate>
            <div class="results"><asp:PlaceHolder ID="itemPlaceholder" runat="server" /></div>
        </LayoutTemplate>
        <ItemTemplate>
            <div class="realty">
                <img src="<%# Eval("FirstPhoto") %>" alt="" />
                <h3><a href="<%# ResolveUrl("~/RealtyDetail.aspx?id=" + Eval("ID")) %>"><%# HttpUtility.HtmlEncode(Eval("Caption")) %></a></h3>
                <div class="price"><%# ((Realty)Container.DataItem).PriceNum.GetValueOrDefault().ToFormattedNumber() %> <%# HttpUtility.HtmlEncode(Eval("PriceCurrency")) %>
                    <%# ((Realty)Container.DataItem).PriceUnit == null ? string.Empty : HttpUtility.HtmlEncode(((Realty)Container.DataItem).PriceUnit.Value) %></div>
                <div class="area"><%# ((Realty)Container.DataItem).GetOneAreaIfExists() %></div>
                <div class="address"><%# HttpUtility.HtmlEncode(Eval("AddressText")) %></div>
            </div>
        </ItemTemplate>
        <EmptyDataTemplate><p>Žádná nabídka neodpovídá hledání.</p></EmptyDataTemplate>
    </asp:ListView>
    <asp:ObjectDataSource ID="odsProperties" runat="server" TypeName="MeltaNor.JalnoZo.vDataScraper.Business.Facade"
        SelectMethod="GetProperties" SelectCountMethod="GetPropertiesCount" EnablePaging="true"
        MaximumRowsParameterName="maximumRows" StartRowIndexParameterName="startRowIndex"
        OnSelecting="OdsProperties_Selecting" OnSelected="OdsProperties_Selected">
        <SelectParameters>
            <asp:Parameter Name="search" Type="Object" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <div class="pager">
        <asp:DataPager ID="dataPager" runat="server" PagedControlID="lwResult" OnInit="DataPager_Init" OnPreRender="DataPager_PreRender">
            <Fields><asp:NumericPagerField /></Fields>
        </asp:DataPager>
    </div>
</asp:Content>
