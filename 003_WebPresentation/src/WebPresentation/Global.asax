<%@ Application Language="C#" Inherits="MeltaNor.JalnoZo.vDataScraper.WebPresentation.Global" %>
