/*
 * Shows a form for server URL, user name and password, filled in from PlayerPrefs, and leads to
 * the browse scene. Connect first checks that every field is filled and that listing the URL with
 * those credentials returns something. Only then are the URL and a new WebDavManager put on the
 * shared WebDAVSettings object, and the URL and user name saved. Skip clears any stored manager,
 * so the browse scene falls back to local folders.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using XML_ProjectLoader;
using WebDav;

public class WebDAVConnect : MonoBehaviour
{
    /// <summary>
    /// The lists run in parallel: index 0 is the URL, 1 the user name and 2 the password, and
    /// isParametersValid relies on that order.
    /// </summary>
    private List<string> labelText;
    private List<string> textfieldInput;

    private int topSpacing = 40;
    private int bottomSpacing = 10;
    private int leftSpacing = 10;
    private int rightSpacing = 10;
    private int buttonSpacing = 10;

    private void Awake()
    {
        labelText = new List<string>();
        labelText.Add("Url : ");
        labelText.Add("Username : ");
        labelText.Add("Password : ");
        textfieldInput = new List<string>();
        textfieldInput.Add(PlayerPrefs.GetString("URL_WEBDAV"));
        textfieldInput.Add(PlayerPrefs.GetString("USERNAME_WEBDAV"));
        // The password key is deleted after each successful connect, so it normally loads as an
        // empty string.
        textfieldInput.Add(PlayerPrefs.GetString("PASSWORD_WEBDAV"));
    }

    private void OnGUI()
    {
        Camera mainCamera = Camera.main;
        float width = mainCamera.pixelWidth;

        float portraitRatio = 0.008333334f;
        int fontSize = 15;
        fontSize = Screen.dpi != 0 ? (int)(Screen.dpi * portraitRatio * fontSize) : fontSize;
        GUIStyle buttonStyle = new GUIStyle(GUI.skin.GetStyle("button"));
        buttonStyle.fontSize = fontSize;

        GUIStyle boxStyle = new GUIStyle(GUI.skin.GetStyle("box"));
        boxStyle.fontSize = fontSize;

        GUIStyle labelStyle = new GUIStyle(GUI.skin.GetStyle("label"));
        labelStyle.fontSize = fontSize;

        GUIStyle textfieldStyle = new GUIStyle(GUI.skin.GetStyle("textfield"));
        textfieldStyle.fontSize = fontSize;

        // With a width of 800, the box is 780, the fields 760 and each button (260 - 20) / 2 =
        // 120.
        int boxWidth = (int)(width - (leftSpacing + rightSpacing));
        int buttonWidth = (boxWidth / 3 - leftSpacing - rightSpacing) /2;
        int stringFieldWidth = boxWidth - leftSpacing - rightSpacing;
        int rowHeight = fontSize + 10;

        int boxHeight = topSpacing + rowHeight * 4 + buttonSpacing * 5 + bottomSpacing;

        Rect boxRect = new Rect((width - boxWidth) / 2, topSpacing, boxWidth, boxHeight);
        GUIContent boxLabel = new GUIContent("WebDAV connection menu");
        GUI.Box(boxRect, boxLabel, boxStyle);

        float currentX = boxRect.x + leftSpacing;
        float currentY = 0f;
        float currentWidth = stringFieldWidth;
        float currentHeight = rowHeight;

        for (int i = 0; i < labelText.Count; i++)
        {
            currentY = boxRect.y + topSpacing + i * (rowHeight + buttonSpacing);
            Rect labelRect = new Rect(currentX, currentY, currentWidth, currentHeight);
            // The text field starts six font sizes to the right of the label, which leaves that
            // space for the label text.
            Rect textfieldRect = new Rect(currentX+ 6*fontSize, currentY, currentWidth- 6 * fontSize, currentHeight);

            GUI.Label(labelRect, labelText[i], labelStyle);
            textfieldInput[i] = GUI.TextField(textfieldRect, textfieldInput[i], textfieldStyle);
        }

        currentY = boxRect.y + topSpacing + labelText.Count * (rowHeight + buttonSpacing);

        Rect buttonRectCon = new Rect(width/3, currentY, buttonWidth, currentHeight);
        GUIContent labelCon = new GUIContent("Connect");
        // The && means validation, which contacts the server, runs only on the frame the button is
        // clicked.
        if (GUI.Button(buttonRectCon, labelCon, buttonStyle) && isParametersValid())
        {
            Application.LoadLevel("WebDAVBrowse");
        }
        
        buttonRectCon = new Rect(2 * (width/3), currentY, buttonWidth, currentHeight);
        labelCon = new GUIContent("Skip");
        if (GUI.Button(buttonRectCon, labelCon, buttonStyle))
        {
            WebDAVSettings webDAVSettings = FindObjectOfType(typeof(WebDAVSettings)) as WebDAVSettings;
            if (webDAVSettings != null)
            {
                // Without a manager, the browse scene lists and opens folders already in local
                // storage.
                webDAVSettings.Manager = null;
            }
            Application.LoadLevel("WebDAVBrowse");
        }
    }

    private bool isParametersValid()
    {
        foreach (string field in textfieldInput)
        {
            // Any empty field fails validation before the server is contacted.
            if (field.Count() < 1)
                return false;
        }

        WebDavCredential credential = new WebDavCredential(textfieldInput[1], textfieldInput[2]);
        WebDavManager manager = new WebDavManager(credential);

        // An empty listing is treated as a failed connection.
        if (manager.List(textfieldInput[0]).Count == 0)
            return false;

        WebDAVSettings webDAVSettings = FindObjectOfType(typeof(WebDAVSettings)) as WebDAVSettings;
        if (webDAVSettings == null)
        {
            GameObject webDAVSettingsObject = new GameObject("WebdavSettings");
            webDAVSettings = webDAVSettingsObject.AddComponent("WebDAVSettings") as WebDAVSettings;
        }
        webDAVSettings.Url = textfieldInput[0];
        webDAVSettings.Manager = manager;

        PlayerPrefs.SetString("URL_WEBDAV",textfieldInput[0]);
        PlayerPrefs.SetString("USERNAME_WEBDAV", textfieldInput[1]);
        // The password is not kept between sessions.
        PlayerPrefs.DeleteKey("PASSWORD_WEBDAV");
        
        return true;
    }

}
