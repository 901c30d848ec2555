/*
 * Holds the WebDAV manager and URL set in the connect scene on an object kept across scene loads,
 * so the browse scene can read them.
 */
using UnityEngine;

using XML_ProjectLoader;
using WebDav;

public class WebDAVSettings : MonoBehaviour
{
    private WebDavManager _manager;
    private string _url;

    public WebDavManager Manager
    {
        get { return this._manager; }
        set { _manager = value; }
    }

    public string Url
    {
        get { return _url; }
        set { _url = value; }
    }
    
    void Awake()
    {
        DontDestroyOnLoad(this.transform.gameObject);
    }
}
