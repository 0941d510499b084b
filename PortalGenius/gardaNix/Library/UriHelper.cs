namespace gardaNix.Library
{
    public static class UriHelper
    {
        /// <summary>
        /// An address with or without scheme ("proxy.local" or "http://proxy.local") and a port; without a scheme http is taken.
        /// </summary>
        public static Uri CreateFromAddressAndPort(string address, int port)
        {
            var withScheme = address.Contains("://") ? address : $"http://{address}";
            return new UriBuilder(withScheme) { Port = port }.Uri;
        }
    }
}
