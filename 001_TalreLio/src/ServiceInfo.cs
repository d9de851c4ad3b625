using System;
using TalreLio.DAL.WebService;

namespace TalreLio
{
    public class ServiceUrl
    {
        public string Url { get; set; }

        public ServiceUrl(string url)
        {
            Url = url;
        }
    }

    /// <summary>
    /// The app service address: the live or test URL of ServiceProxy by IsTest, unless the
    /// environment variable APP_SERVICE_URL names another one.
    /// </summary>
    public static class ServiceInfo
    {
        public static bool IsTest { get; set; }

        public static ServiceUrl GetDefaultServiceUrl
        {
            get
            {
                var url = Environment.GetEnvironmentVariable("APP_SERVICE_URL");
                if (string.IsNullOrWhiteSpace(url))
                {
                    url = IsTest ? ServiceProxy<string>.APP_SERVICE_TEST_URL : ServiceProxy<string>.APP_SERVICE_URL;
                }
                return new ServiceUrl(url);
            }
        }
    }
}
