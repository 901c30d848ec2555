// Replacement for the WebDAV client of the Harmony viewer sample code: one entry of a folder listing.
namespace WebDav
{
    public class WebDavResource
    {
        // The server path of the entry, unescaped (e.g. "/webdav/ProjectA/"); WebDAVBrowse cuts its root path out of it.
        public string Url { get; set; }
        public bool IsDirectory { get; set; }
    }
}
