// Stand-in for the maker's HongJuZi.Net: HTTP through the framework's WebClient, reachability by TCP or ping.
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;

namespace HongJuZi.Net
{
    public static class HRequest
    {
        private static WebClient NewClient(Encoding encoding)
        {
            return new WebClient { Encoding = encoding };
        }

        public static string get(string url)
        {
            using (WebClient client = NewClient(Encoding.UTF8))
            {
                return client.DownloadString(url);
            }
        }

        public static string get(string url, string param)
        {
            return get(url + (url.Contains("?") ? "&" : "?") + param);
        }

        public static string post(string url, string data, string encoding)
        {
            using (WebClient client = NewClient(Encoding.GetEncoding(encoding)))
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                return client.UploadString(url, data);
            }
        }

        public static void Download(string url, string file)
        {
            using (WebClient client = NewClient(Encoding.UTF8))
            {
                client.DownloadFile(url, file);
            }
        }

        /// <summary>
        /// True when every host answers: "host:port" must accept a TCP connection, a bare host a ping.
        /// </summary>
        public static bool CheckServeStatus(string[] hosts)
        {
            foreach (string host in hosts)
            {
                try
                {
                    string[] parts = host.Split(':');
                    if (parts.Length == 2)
                    {
                        using (TcpClient client = new TcpClient())
                        {
                            if (!client.ConnectAsync(parts[0], int.Parse(parts[1])).Wait(2000))
                            {
                                return false;
                            }
                        }
                    }
                    else if (new Ping().Send(host, 2000).Status != IPStatus.Success)
                    {
                        return false;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
