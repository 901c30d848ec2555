// Replacement for the WebDAV client of the Harmony viewer sample code: the user name and password sent with basic auth.
namespace WebDav
{
    public class WebDavCredential
    {
        internal readonly string Username;
        internal readonly string Password;

        public WebDavCredential(string username, string password)
        {
            Username = username;
            Password = password;
        }
    }
}
