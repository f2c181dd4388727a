/*
 * Shared test helpers: fresh temporary folders, the MD5 hex of a text, and a local HTTP source
 * that holds requests open.
 */
#region
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
#endregion

namespace Torritix.Client.Framework.Downloader.Tests
{
    internal static class TestFolder
    {
        public static string Create()
        {
            // A random name under the temp path gives each call its own empty folder.
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(path);
            return path;
        }

        public static string Md5Hex(string text)
        {
            using (var md5 = MD5.Create())
            {
                // This returns upper-case hex of the UTF-8 bytes, with no dashes.
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", string.Empty);
            }
        }

        /// <summary>
        /// Starts an HTTP source on this machine whose requests wait until the test answers them.
        /// </summary>
        public static HttpListener StartBlockingSource(out string prefix)
        {
            // Port 0 lets the system pick a free port. The probe is then stopped so the
            // HttpListener can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            prefix = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            return listener;
        }
    }
}
