/*
 * Lists project folders from a WebDAV server, or from local storage when no manager is set, as a
 * scrollable column of buttons; pressing one copies that folder into the app's persistent data
 * path and opens the viewer scene. Awake runs UpdateConnection before initConnection, because the
 * listing needs the manager, host URL and root path that UpdateConnection reads from the shared
 * WebDAVSettings. Update turns touch or mouse drags into the deltaTouch and deltaOld offsets, and
 * OnGUI clamps them and uses them as the box's vertical position. Downloads pass through
 * listDirectory, downloadDirectory and downloadFile, and each local write or delete is checked
 * first by isInsideLocalStorage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using XML_ProjectLoader;
using WebDav;

public class WebDAVBrowse : MonoBehaviour
{
    public string rootFolder;

    /// <summary>
    /// Tracks the left mouse button between frames, since GetMouseButtonDown and GetMouseButtonUp
    /// are true only on the frame of the change; NONE holds until the first press.
    /// </summary>
    private enum StateButton
    {
        PRESSED, RELEASED, NONE
    };
    private StateButton buttonState;

    /// <summary>
    /// Mouse position where the current drag began, used as the reference for the drag offset.
    /// </summary>
    private Vector2 beginTouch;
    /// <summary>
    /// Offset of the drag in progress, in pixels; it is added to deltaOld to place the box and is
    /// folded into deltaOld when the drag ends.
    /// </summary>
    private float deltaTouch;
    /// <summary>
    /// Offset from finished drags; it starts at topSpacing, so the box first sits that far below
    /// the top of the screen.
    /// </summary>
    private float deltaOld;
    /// <summary>
    /// True while no drag is in progress; the first frame of a drag clears it, and the end of a
    /// drag sets it again after committing the offset.
    /// </summary>
    private bool isFirstTouch;

    private WebDavManager _webdavManager;
    private List<string> _projectFolders;

    /// <summary>
    /// _url keeps the scheme and host of the configured address and _rootPath keeps the path after
    /// the host; both stay null when no manager is set.
    /// </summary>
    private string _url;
    private string _rootPath;

    private int topSpacing = 40;
    private int bottomSpacing = 10;
    private int leftSpacing = 10;
    private int rightSpacing = 10;
    private int buttonSpacing = 10;

    public WebDavManager WebdavManager
    {
        get { return _webdavManager; }
        set { _webdavManager = value; }
    }

    public List<string> ProjectFolders
    {
        get { return _projectFolders; }
        set { _projectFolders = value; }
    }

    private void Awake()
    {
        // Must come before initConnection, which lists through the manager, _url and _rootPath
        // that this sets.
        UpdateConnection();

        // The list must exist before initConnection clears and fills it.
        ProjectFolders = new List<string>();
        initConnection();

        isFirstTouch = true;
        buttonState = StateButton.NONE;
        deltaOld = topSpacing;
        deltaTouch = 0;
    }

    public void Update()
    {
        if (!Input.mousePresent)
        {
            // On touch devices, the offset is the first touch's vertical movement for the current
            // frame.
            Touch[] touches = Input.touches;
            if (touches.Count() <= 0)
            {
                // When the touch ends, the pending offset is committed once and the state is
                // reset, so the next touch starts a new drag.
                if (!isFirstTouch)
                {
                    deltaOld += deltaTouch;
                    deltaTouch = 0;
                }
                isFirstTouch = true;
                return;
            }

            deltaTouch = touches[0].deltaPosition.y;

            if (isFirstTouch)
                isFirstTouch = false;
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                buttonState = StateButton.PRESSED;
            }
            if (Input.GetMouseButtonUp(0))
            {
                buttonState = StateButton.RELEASED;
            }

            // PRESSED lasts across frames until release, so the offset keeps following the pointer
            // while the button is held.
            switch (buttonState)
            {
                case StateButton.PRESSED:
                    if(isFirstTouch)
                    {
                        beginTouch = Input.mousePosition;
                        isFirstTouch = false;
                    }
                    Vector2 mousePos = Input.mousePosition;
                    // Mouse y grows upward and GUI y grows downward, so the sign is flipped:
                    // dragging up by 50 pixels gives -50 and moves the box up.
                    deltaTouch = -mousePos.y + beginTouch.y;
                    break;
                case StateButton.RELEASED:
                    if (!isFirstTouch)
                    {
                        deltaOld += deltaTouch;
                        deltaTouch = 0;
                    }
                    isFirstTouch = true;
                    break;
                case StateButton.NONE:
                    break;
            }
        }
    }

    private void OnGUI()
    {
        Camera mainCamera = Camera.main;
        float width = mainCamera.pixelWidth;
        float height = mainCamera.pixelHeight;

        // Creates a SceneSettings holder if none exists, so the folder buttons have somewhere to
        // record the chosen project.
        SceneSettings sceneSettings = FindObjectOfType(typeof(SceneSettings)) as SceneSettings;
        if (sceneSettings == null)
        {
            GameObject sceneSettingsObject = new GameObject("Settings");
            sceneSettings = sceneSettingsObject.AddComponent("SceneSettings") as SceneSettings;
        }

        int nbButtons = ProjectFolders.Count;

        float portraitRatio = 0.008333334f;
        int fontSize = 15;
        // Scales the base size by screen density: at 240 dpi, 240 * 0.008333334 * 15 gives about
        // 30. When dpi is reported as 0, the size stays at 15.
        fontSize = Screen.dpi != 0 ? (int)(Screen.dpi * portraitRatio * fontSize) : fontSize;
        GUIStyle buttonStyle = new GUIStyle(GUI.skin.GetStyle("button"));
        buttonStyle.fontSize = fontSize;

        GUIStyle boxStyle = new GUIStyle(GUI.skin.GetStyle("box"));
        boxStyle.fontSize = fontSize;

        GUIStyle labelStyle = new GUIStyle(GUI.skin.GetStyle("label"));
        labelStyle.fontSize = fontSize;

        GUIStyle textfieldStyle = new GUIStyle(GUI.skin.GetStyle("textfield"));
        textfieldStyle.fontSize = fontSize;

        // The box is a third of the camera width, and each button keeps a 5:1 shape; with a width
        // of 900 the box is 300 and the buttons are 280 by 56.
        int boxWidth = (int)(width / 3);
        int buttonWidth = boxWidth - leftSpacing - rightSpacing; ;
        int buttonHeight = buttonWidth / 5;

        // With 3 folders and 56-pixel buttons: 40 + 168 + 10 * 5 + 10 = 268.
        int boxHeight = topSpacing + buttonHeight * nbButtons + buttonSpacing * (ProjectFolders.Count+2) + bottomSpacing;

        // The first clamp stops the box top below topSpacing, and the second keeps the box bottom
        // from rising above bottomSpacing from the screen bottom. Each clamp rewrites deltaOld and
        // zeroes deltaTouch, so dragging past a limit adds nothing. The second clamp runs last.
        if (deltaTouch + deltaOld > topSpacing)
        {
            deltaOld = topSpacing; deltaTouch = 0;
        }
        if (-(deltaTouch + deltaOld) > boxHeight + bottomSpacing - height)
        {
            deltaOld = -(boxHeight + bottomSpacing - height); deltaTouch = 0;
        }

        Rect boxRect = new Rect((width - boxWidth) / 2, deltaTouch + deltaOld, boxWidth, boxHeight);
        GUIContent boxLabel = new GUIContent("WebDav Menu");
        GUI.Box(boxRect, boxLabel, boxStyle);

        for (int i = 0; i < nbButtons; i++)
        {
            Rect buttonRect = new Rect(boxRect.x + leftSpacing, boxRect.y + topSpacing + i * (buttonHeight + buttonSpacing), buttonWidth, buttonHeight);
            // The label is only the last path segment of the folder.
            GUIContent buttonLabel = new GUIContent(new DirectoryInfo(ProjectFolders[i]).Name);
            if (GUI.Button(buttonRect, buttonLabel, buttonStyle))
            {
                // With a server, the local copy is emptied before downloading so the new files
                // replace it. A failed download skips the viewer, and the loop goes on drawing the
                // remaining buttons.
                if (WebdavManager != null)
                {
                    cleanDirectory(ProjectFolders[i]);
                }
                if (!downloadDirectory(ProjectFolders[i]))
                    continue;
                sceneSettings.backTo = "WebDAVBrowse";
                sceneSettings.projectFolder = ProjectFolders[i];
                // Clip names are read from the local copy, so the download must finish first.
                sceneSettings.clipNames = XML_StageLoader.loadStageClipNames(Application.persistentDataPath + "/" + sceneSettings.projectFolder).ToArray();
                sceneSettings.clipIdx = 0;
                Application.LoadLevel("ViewerScene");
            }
        }

        GUIContent label = new GUIContent("Go Back");
        GUIStyle style = new GUIStyle(GUI.skin.GetStyle("button"));
        style.fontSize = fontSize;
        // Measures the label in this style to size the button, which is then placed 5 pixels from
        // the bottom-right corner.
        Rect rect = GUILayoutUtility.GetRect(label, style);

        buttonWidth = (int)(rect.width + 1);
        buttonHeight = (int)(rect.height + 1);

        Rect buttonRect2 = new Rect(width - buttonWidth - 5, height - buttonHeight - 5, buttonWidth, buttonHeight);
        if (GUI.Button(buttonRect2, label, style))
        {
            Application.LoadLevel("WebDAVConnect");
        }

        GUIContent label2 = new GUIContent("Clear Cache");
        GUIStyle style2 = new GUIStyle(GUI.skin.GetStyle("button"));
        style2.fontSize = fontSize;
        Rect rect2 = GUILayoutUtility.GetRect(label2, style2);

        buttonWidth = (int)(rect2.width + 1);
        buttonHeight = (int)(rect2.height + 1);

        Rect buttonRect3 = new Rect(5, 5, buttonWidth, buttonHeight);
        if (GUI.Button(buttonRect3, label2, style2))
        {
            // An empty dir resolves to the persistent data path itself, so its whole contents are
            // removed before the folder list is read again.
            cleanDirectory("");
            initConnection();
        }
    }

    private void UpdateConnection()
    {
        WebDAVSettings webDAVSettings = FindObjectOfType(typeof(WebDAVSettings)) as WebDAVSettings;
        if (webDAVSettings == null)
        {
            GameObject webDAVSettingsObject = new GameObject("WebdavSettings");
            webDAVSettings = webDAVSettingsObject.AddComponent("WebDAVSettings") as WebDAVSettings;
        }

        if (webDAVSettings.Manager != null)
        {
            WebdavManager = webDAVSettings.Manager;

            int index = webDAVSettings.Url.IndexOf("//");
            int index2 = webDAVSettings.Url.IndexOf("/", index + 2);

            _url = index2 < 0 ? webDAVSettings.Url : webDAVSettings.Url.Substring(0, index2);
            _rootPath = index2 < 0 ? "/" : webDAVSettings.Url.Substring(index2);
        }
    }

    private void initConnection()
    {
        List<WebDavResource> res = listDirectory();
        ProjectFolders.Clear();
        // The first entry is dropped; listLocalDirectory puts a blank entry first so both sources
        // are handled alike. Each remaining URL is stored relative to _rootPath.
        foreach (WebDavResource resource in res.Skip(1))
        {
            ProjectFolders.Add(extractPath(resource.Url, _rootPath));
        }
    }

    /// <summary>
    /// dir is relative to _rootPath. In local mode _rootPath is null, and concatenation treats null
    /// as empty, so the path is relative to the persistent data path.
    /// </summary>
    private List<WebDavResource> listDirectory(string dir = "")
    {
        if (WebdavManager == null)
        {
            return listLocalDirectory(_rootPath + dir);
        }
        else
        {
            string dirl = _url + _rootPath + dir;
            formatPath(ref dirl);
            return WebdavManager.List(dirl);
        }
    }

    /// <summary>
    /// Mirrors a server folder and its subfolders into the persistent data path. It returns false
    /// at the first listing, path or file failure and leaves files already copied in place. In
    /// local mode it copies nothing.
    /// </summary>
    private bool downloadDirectory(string dir)
    {
        if (WebdavManager == null)
        {
            return isDirectoryPresent(dir);
        }
        else
        {
            // Guards formatPath, which reads the last character and would throw on an empty
            // string.
            if (dir == "")
                return false;
            formatPath(ref dir);
            // dir now ends in "/", so GetDirectoryName keeps the whole folder: "A/B/" becomes
            // "/A/B/" and gives "/A/B", and that is appended to the persistent path.
            string dst = Application.persistentDataPath + Path.GetDirectoryName("/" + dir);
            if (!isInsideLocalStorage(dst))
            {
                Debug.Log("LIST ERROR : " + dir);
                return false;
            }
            List<WebDavResource> res = listDirectory(dir);

            // An empty listing is treated as an error.
            if (res.Count == 0)
            {
                Debug.Log("LIST ERROR : " + dir);
                return false;
            }

            if (!Directory.Exists(dst))
            {
                Directory.CreateDirectory(dst);
            }

            foreach (WebDavResource resource in res.Skip(1))
            {
                if (resource.IsDirectory)
                {
                    // Subfolders are passed on relative to _rootPath, the same form as the
                    // ProjectFolders entries.
                    if (!downloadDirectory(extractPath(resource.Url, _rootPath)))
                        return false;
                }
                else
                {
                    string furl = _url + _rootPath + dir;
                    if (!downloadFile(furl, dst, resource))
                        return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Strips the host from url to get the folder's server path, then strips that path from the
    /// resource URL to get the file name. For example, "/dav/A/" and "/dav/A/x.xml" give "x.xml",
    /// which is downloaded to dst plus that name.
    /// </summary>
    private bool downloadFile(string url, string dst, WebDavResource resource)
    {
        formatPath(ref url);
        formatPath(ref dst);
        string file = extractPath(resource.Url, extractPath(url, _url));
        if (!isInsideLocalStorage(dst + file))
            return false;
        // A return of 0 from DownloadFile counts as failure.
        if (WebdavManager.DownloadFile(url + file, dst + file) == 0)
            return false;
        return true;
    }

    /// <summary>
    /// Deletes the files and subfolders inside the folder but keeps the folder itself. A missing
    /// folder or a path outside storage is ignored.
    /// </summary>
    private void cleanDirectory(string dir)
    {
        if (!isInsideLocalStorage(Application.persistentDataPath + "/" + dir))
            return;
        DirectoryInfo directoryInfo = new DirectoryInfo(Application.persistentDataPath + "/" + dir);
        if (!directoryInfo.Exists)
            return;

        foreach (FileInfo file in directoryInfo.GetFiles())
            file.Delete();
        foreach (DirectoryInfo subDirectory in directoryInfo.GetDirectories())
            subDirectory.Delete(true);
    }

    private bool isDirectoryPresent(string dir)
    {
        return true;
    }

    /// <summary>
    /// Both paths are resolved and end with one separator, so the base folder itself counts as
    /// inside, while a sibling whose name only begins with the base name does not.
    /// </summary>
    private bool isInsideLocalStorage(string path)
    {
        char[] separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
        string basePath = Path.GetFullPath(Application.persistentDataPath).TrimEnd(separators) + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(path).TrimEnd(separators) + Path.DirectorySeparatorChar;
        return fullPath.StartsWith(basePath, StringComparison.Ordinal);
    }

    /// <summary>
    /// Builds a listing shaped like the server's: a blank first entry, then each subfolder with the
    /// persistent data path prefix removed.
    /// </summary>
    private List<WebDavResource> listLocalDirectory(string path)
    {
        string[] dirs = Directory.GetDirectories(Application.persistentDataPath + "/" + path);
        List<WebDavResource> res = new List<WebDavResource>();
        res.Add(new WebDavResource());
        foreach (string dir in dirs)
        {
            WebDavResource rec = new WebDavResource();
            rec.Url = dir.Replace(Application.persistentDataPath + "/", "");
            res.Add(rec);
        }
        return res;
    }

    /// <summary>
    /// Removes extract from the start of path when present; otherwise, or when extract is null,
    /// returns path unchanged.
    /// </summary>
    private string extractPath(string path, string extract)
    {
        if (extract == null)
        {
            return path;
        }
        return path.StartsWith(extract, StringComparison.Ordinal) ? path.Substring(extract.Length) : path;
    }

    /// <summary>
    /// Appends "/" when it is missing; dir must not be empty.
    /// </summary>
    private void formatPath(ref string dir)
    {
        if (dir[dir.Length - 1] != '/')
            dir += "/";
    }
}
