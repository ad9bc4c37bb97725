namespace MeltaNor.JalnoZo.vDataScraper.WebPresentation
{
    public static class AuthConfig
    {
        public static void RegisterOpenAuth()
        {
            // No external sign-in provider: OpenAuth is not served here, the site uses Forms authentication (Web.config).
        }
    }
}
