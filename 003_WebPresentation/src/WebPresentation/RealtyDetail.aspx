<%@ Page Title="Detail nabídky" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" Inherits="MeltaNor.JalnoZo.vDataScraper.WebPresentation.RealtyDetail" %>
<%@ Import Namespace="MeltaNor.JalnoZo.vDataScraper.Business.Enums" %>
<asp:Content ContentPlaceHolderID="HeadContent" runat="server">
    <meta name="description" content="<%: CurrentProperty.MetaDescription() %>" />
    <script>
        function InitializeMap() {
            var position = [<%= GetLatitudeLongitude() %>];
            if (position.length < 2) {
                return;
            }
            var center = new google.maps.LatLng(position[0], position[1]);
            var map = new google.maps.Map(document.getElementById('map'), { zoom: 15, center: center });
            new google.maps.Marker({ position: center, map: map, title: <%= new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(CurrentProperty.Caption) %> });
        }
    </script>
</asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h1><%: CurrentProperty.Caption %></h1>
    <p class="price"><%: CurrentProperty.PriceNum.GetValueOrDefault().ToFormattedNumber() %> <%: CurrentProperty.PriceCurrency %>
        <%: CurrentProperty.PriceUnit == null ? string.Empty : CurrentProperty.PriceUnit.Value %> <%: CurrentProperty.PriceInfo %></p>
    <p class="address"><%: CurrentProperty.AddressText %></p>
    <div class="gallery">
        <asp:Repeater ID="rptPhotoGallery" runat="server">
            <ItemTemplate><img src="<%# Container.DataItem %>" alt="" /></ItemTemplate>
        </asp:Repeater>
    </div>
    <div class="description"><%: CurrentProperty.Description %></div>
    <table class="parameters">
        <%= RenderRow("Typ", CurrentProperty.Type == null ? string.Empty : HttpUtility.HtmlEncode(CurrentProperty.Type.Value)) %>
        <%= RenderRow("Nabídka", CurrentProperty.Operation == null ? string.Empty : HttpUtility.HtmlEncode(CurrentProperty.Operation.Value)) %>
        <%= RenderRow("Aktualizováno", CurrentProperty.ModifyDate.ToString("d.M.yyyy")) %>
        <tr id="trClientKey" runat="server">
            <td class="gray" runat="server">Číslo zakázky</td>
            <td runat="server"><%: CurrentProperty.AdvertiserContractId %></td>
        </tr>
        <tr id="trEnergyLabel" runat="server">
            <td class="gray" runat="server">Energetická náročnost</td>
            <td runat="server"><%: (EnergyLabel)CurrentProperty.EnergyLabelEnum.GetValueOrDefault() %></td>
        </tr>
        <asp:Repeater ID="repTags" runat="server">
            <ItemTemplate><tr><td class="gray"><%# Eval("Name") %></td><td><%# Eval("TagValuesString") %></td></tr></ItemTemplate>
        </asp:Repeater>
        <%= RenderRow("Makléř", HttpUtility.HtmlEncode(CurrentProperty.Contact.FullName), CurrentProperty.Contact != null) %>
        <%= RenderRow("Telefon", CurrentProperty.Contact.Telephone.FormatTelephone(), !string.IsNullOrEmpty(CurrentProperty.Contact.Telephone)) %>
        <%= RenderRow("E-mail", HttpUtility.HtmlEncode(CurrentProperty.Contact.Email), !string.IsNullOrEmpty(CurrentProperty.Contact.Email)) %>
        <%= RenderRow("Realitní kancelář", CurrentProperty.Advertiser == null ? string.Empty : HttpUtility.HtmlEncode(CurrentProperty.Advertiser.Name), CurrentProperty.Advertiser != null) %>
        <%= RenderRow("Zdroj", "<a href=\"" + HttpUtility.HtmlAttributeEncode(CurrentProperty.SourceUrl) + "\">" + HttpUtility.HtmlEncode(CurrentProperty.SourceUrl) + "</a>") %>
    </table>
    <div id="map" class="map"></div>
</asp:Content>
