/*
 * Drives the WebDAV connect and browse scenes by parsing the text lines that EngineHost.GuiDrawn
 * records for each GUI control. Controls are clicked at the centre of their parsed rectangles. The
 * tests then check the loaded levels, PlayerPrefs, the files under persistentDataPath and the
 * settings objects left in the scene. Connect stores the URL and credentials in PlayerPrefs before
 * loading the connect scene, so the fields start filled in and a single Connect press logs in. The
 * server is expected to hold the ProjectA and ProjectB folders that these assertions name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The WebDAV screens of the example against the apache WebDAV server (tests/run.sh starts it and sets WEBDAV_URL).</summary>
public class WebDavTests : EngineTest
{
	static readonly string Url = Environment.GetEnvironmentVariable("WEBDAV_URL") ?? "http://127.0.0.1:8089/webdav/";
	/// <summary>
	/// Group 1 is the control kind, group 2 its quoted text, and groups 3 to 6 its rectangle as x,
	/// y, width and height; for example "Button 'Go Back' at (10,40,200,30)".
	/// </summary>
	static readonly Regex Drawn = new Regex(@"^(\w+) '(.*)' at \(([-\d.]+),([-\d.]+),([-\d.]+),([-\d.]+)\)");

	static IEnumerable<Match> Controls(string kind)
	{
		return EngineHost.GuiDrawn.Select(d => Drawn.Match(d)).Where(m => m.Groups[1].Value == kind);
	}

	static string[] Texts(string kind) { return Controls(kind).Select(m => m.Groups[2].Value).ToArray(); }

	static float Y(string kind, string text)
	{
		// Group 4 is the control's top y. First throws if no control of that kind with that text
		// was drawn.
		return float.Parse(Controls(kind).First(m => m.Groups[2].Value == text).Groups[4].Value);
	}

	/// <summary>Clicks the centre of a control (GUI y runs down), then runs a frame so a loaded level draws.</summary>
	static void Press(Match m)
	{
		// Range(3, 4) picks groups 3 to 6. For a rect (10,40,200,30) on a 600-high screen, the
		// click lands at (110, 545), because screen y runs up.
		float[] r = Enumerable.Range(3, 4).Select(i => float.Parse(m.Groups[i].Value)).ToArray();
		EngineHost.Click(r[0] + r[2] / 2, Screen.height - (r[1] + r[3] / 2));
		EngineHost.Step();
	}

	static void Press(string button) { Press(Controls("Button").First(m => m.Groups[2].Value == button)); }

	static void Type(int field, string text)
	{
		// The field index counts TextFields in draw order; on the connect screen 0 is the URL, 1
		// the username and 2 the password.
		Press(Controls("TextField").ElementAt(field));
		EngineHost.TypeText(text);
		EngineHost.Step();
	}

	static string Pp(string path) { return Path.Combine(Application.persistentDataPath, path); }

	static void Connect(string url)
	{
		PlayerPrefs.SetString("URL_WEBDAV", url);
		PlayerPrefs.SetString("USERNAME_WEBDAV", "reader");
		PlayerPrefs.SetString("PASSWORD_WEBDAV", "reader");
		EngineHost.LoadScene("WebDAVConnect");
		EngineHost.Step();
		Press("Connect");
	}

	[Fact]
	public void ConnectListsTheServerAndOpensBrowse()
	{
		PlayerPrefs.SetString("URL_WEBDAV", Url);
		EngineHost.LoadScene("WebDAVConnect");
		EngineHost.Step();
		Assert.Equal(new[] { Url, "", "" }, Texts("TextField"));
		Type(1, "reader");
		Type(2, "reader");
		Press("Connect");
		// A successful login moves to WebDAVBrowse, and a WebDAVSettings object with a Manager is
		// left behind in the scene.
		Assert.Equal("WebDAVBrowse", EngineHost.LoadedLevel);
		var settings = UnityEngine.Object.FindObjectOfType<WebDAVSettings>();
		Assert.NotNull(settings.Manager);
		Assert.Equal(Url, settings.Url);
		Assert.False(PlayerPrefs.HasKey("PASSWORD_WEBDAV"));	// the password is not kept on the device
		Assert.Equal(new[] { "ProjectA", "ProjectB", "Go Back", "Clear Cache" }, Texts("Button"));
	}

	[Fact]
	public void EmptyFieldOrRefusedLoginStaysOnConnect()
	{
		PlayerPrefs.SetString("URL_WEBDAV", Url);
		PlayerPrefs.SetString("USERNAME_WEBDAV", "reader");
		EngineHost.LoadScene("WebDAVConnect");
		EngineHost.Step();
		Press("Connect");
		// The first Connect has an empty password and the second has a wrong one; both must stay
		// on WebDAVConnect without loading any other level.
		Type(2, "wrong");
		Press("Connect");
		Assert.Equal(new[] { "WebDAVConnect" }, EngineHost.LoadedLevels);
		Assert.Null(UnityEngine.Object.FindObjectOfType<WebDAVSettings>());
		Assert.Equal("", PlayerPrefs.GetString("PASSWORD_WEBDAV"));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]	// a server address with no path after the host
	public void PressingAProjectDownloadsItAndFillsSceneSettings(bool atRoot)
	{
		Connect(atRoot ? new Uri(Url).GetLeftPart(UriPartial.Authority) : Url);
		Directory.CreateDirectory(Pp("ProjectA"));
		// The download must replace the whole cached folder, removing this stale file, and must
		// not fetch ProjectB.
		File.WriteAllText(Pp("ProjectA/stale.txt"), "old");
		Press("ProjectA");
		Assert.Equal("ViewerScene", EngineHost.LoadedLevel);
		Assert.False(File.Exists(Pp("ProjectA/stale.txt")));
		Assert.Contains("RobinRun", File.ReadAllText(Pp("ProjectA/stage.xml")));
		Assert.True(File.Exists(Pp("ProjectA/images/readme.txt")));
		Assert.False(Directory.Exists(Pp("ProjectB")));
		var scene = UnityEngine.Object.FindObjectOfType<SceneSettings>();
		Assert.Equal(new object[] { "WebDAVBrowse", "ProjectA/", 0 }, new object[] { scene.backTo, scene.projectFolder, scene.clipIdx });
		Assert.Equal(new[] { "RobinIdle", "RobinRun", "RobinJump" }, scene.clipNames);
	}

	[Fact]
	public void GoBackThenSkipBrowsesTheCacheAndClearCacheEmptiesIt()
	{
		Connect(Url);
		var settings = UnityEngine.Object.FindObjectOfType<WebDAVSettings>();
		Press("ProjectB");
		Press("Go Back");
		Assert.Equal("WebDAVConnect", EngineHost.LoadedLevel);
		Press("Skip");
		Assert.Equal("WebDAVBrowse", EngineHost.LoadedLevel);
		// The same settings object survives Go Back and Skip; after Skip it has no Manager, so
		// only the cached ProjectB is listed.
		Assert.Same(settings, UnityEngine.Object.FindObjectOfType<WebDAVSettings>());
		Assert.Null(settings.Manager);
		Assert.Equal(new[] { "ProjectB", "Go Back", "Clear Cache" }, Texts("Button"));
		Press("ProjectB");
		Assert.Equal("ViewerScene", EngineHost.LoadedLevel);
		Assert.Equal(new[] { "KingWave", "KingBow" }, UnityEngine.Object.FindObjectOfType<SceneSettings>().clipNames);
		Press("Clear Cache");
		Assert.Empty(Directory.GetFileSystemEntries(Application.persistentDataPath));
		Assert.Equal(new[] { "Go Back", "Clear Cache" }, Texts("Button"));
	}

	[Fact]
	public void LongListScrollsByDragWithinItsBounds()
	{
		// Twelve cached folders, P00 to P11, make the list long enough to scroll.
		for (int i = 0; i < 12; i++) Directory.CreateDirectory(Pp("P" + i.ToString("00")));
		EngineHost.LoadScene("WebDAVBrowse");
		EngineHost.Step();
		Assert.Equal(40f, Y("Box", "WebDav Menu"));
		foreach (float up in new[] { 100f, 400f })
		{
			EngineHost.MouseDown(100, 300);
			EngineHost.Step();
			EngineHost.MouseMove(100, 300 + up);
			EngineHost.Step();
			EngineHost.MouseUp();
			EngineHost.Step();
			// The menu box starts at y = 40. Dragging up 100 moves it to -60, and a further 400
			// stops at -200 instead of -460, the scroll limit.
			Assert.Equal(up == 100f ? -60f : -200f, Y("Box", "WebDav Menu"));
		}
	}
}
