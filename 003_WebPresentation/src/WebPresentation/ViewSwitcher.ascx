<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaNor.JalnoZo.vDataScraper.WebPresentation.ViewSwitcher" %>
<div id="viewSwitcher">
    Zobrazení: <%: CurrentView %> | <a href="<%: SwitchUrl %>">Přepnout na <%: AlternateView %></a>
</div>
