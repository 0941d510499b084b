using System.Net;

namespace gardaNix
{
    /// <summary>
    /// A WebClient whose requests give up after the given number of milliseconds.
    /// </summary>
    public class TimeoutWebClient : WebClient
    {
        private readonly int _timeoutInMilliseconds;

        public TimeoutWebClient(int timeoutInMilliseconds)
        {
            _timeoutInMilliseconds = timeoutInMilliseconds;
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            var request = base.GetWebRequest(address);
            request.Timeout = _timeoutInMilliseconds;
            return request;
        }
    }
}
