// Replacement for the WebDAV client of the Harmony viewer sample code: PROPFIND and GET with basic auth over HttpClient.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Xml.Linq;

namespace WebDav
{
    public class WebDavManager
    {
        static readonly XNamespace Dav = "DAV:";
        readonly HttpClient client = new HttpClient();

        public WebDavManager(WebDavCredential credential)
        {
            string token = Convert.ToBase64String(Encoding.UTF8.GetBytes(credential.Username + ":" + credential.Password));
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", token);
        }

        // The folder itself first, then its members; Url is the server path. The callers test
        // Count == 0, so any failure (bad url, no answer, refused login) gives an empty list.
        public List<WebDavResource> List(string url)
        {
            List<WebDavResource> list = new List<WebDavResource>();
            try
            {
                Uri uri = new Uri(url);
                HttpRequestMessage request = new HttpRequestMessage(new HttpMethod("PROPFIND"), uri);
                request.Headers.Add("Depth", "1");
                request.Content = new StringContent("<?xml version=\"1.0\"?><propfind xmlns=\"DAV:\"><prop><resourcetype/></prop></propfind>", Encoding.UTF8, "application/xml");
                using (HttpResponseMessage response = client.Send(request))
                {
                    if ((int)response.StatusCode != 207)
                        return list;
                    XDocument doc = XDocument.Load(response.Content.ReadAsStream());
                    string self = Uri.UnescapeDataString(uri.AbsolutePath).TrimEnd('/');
                    foreach (XElement entry in doc.Root.Elements(Dav + "response"))
                    {
                        WebDavResource resource = new WebDavResource();
                        resource.Url = Uri.UnescapeDataString(new Uri(uri, entry.Element(Dav + "href").Value.Trim()).AbsolutePath);
                        resource.IsDirectory = entry.Descendants(Dav + "collection").Any();
                        list.Add(resource);
                    }
                    // Members in name order, whatever order the server gives.
                    list = list.OrderBy(r => r.Url.TrimEnd('/') != self).ThenBy(r => r.Url, StringComparer.Ordinal).ToList();
                }
            }
            catch (Exception)
            {
                list.Clear();
            }
            return list;
        }

        // Returns the number of bytes written, 0 on failure.
        public int DownloadFile(string url, string destination)
        {
            try
            {
                using (HttpResponseMessage response = client.Send(new HttpRequestMessage(HttpMethod.Get, url)))
                {
                    if (!response.IsSuccessStatusCode)
                        return 0;
                    using (FileStream file = File.Create(destination))
                    {
                        response.Content.ReadAsStream().CopyTo(file);
                        return (int)file.Length;
                    }
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
