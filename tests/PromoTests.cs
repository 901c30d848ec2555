/*
 * Tests the Promo scene, which fetches a promo list over HTTP and builds a row of clickable items
 * from it. It caches each item's image under Application.persistentDataPath and its title and
 * description in PlayerPrefs. Helpers write cached PNGs of a chosen size, read a TextBox's
 * rendered text and poll frames in real time until the row is built. Image width tells a cached
 * image (2 or 4 wide, as written) from a downloaded one (4). The last test runs the example as its
 * own dotnet process with http_proxy on a closed port, drives it through standard input and checks
 * its standard output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CatlikeCoding.TextBox;
using UnityEngine;
using Xunit;

/// <summary>The promo page scene of the example against the promo stand-in server (tests/run.sh starts it and sets http_proxy).</summary>
public class PromoTests : EngineTest
{
	/// <summary>
	/// Grey expected on every item except the selected one, which is white.
	/// </summary>
	static readonly Color Dull = new Color(0.5f, 0.5f, 0.5f, 1f);

	static string Pp(string name) { return Path.Combine(Application.persistentDataPath, name); }

	static string Text(string name) { return GameObject.Find(name).GetComponent<TextBox>().RenderedText; }

	static void CachePng(string sysName, int width, int height)
	{
		// A blank texture of the given size encoded as PNG, so later width checks show whether
		// this file was kept or replaced.
		File.WriteAllBytes(Pp(sysName), new Texture2D(width, height).EncodeToPNG());
	}

	/// <summary>Runs frames (in real time too, for the HTTP answers) until the row holds this many items.</summary>
	static List<SpriteRenderer> Items(int count)
	{
		// Polls until count active item clones exist or 10 seconds of wall time pass; the sleep
		// gives real time to the HTTP answers, and a timeout shows up as the count assertion
		// failing.
		var clock = Stopwatch.StartNew();
		List<SpriteRenderer> items;
		// Ordering by local x makes index 0 the leftmost item.
		while ((items = EngineHost.SceneObjects.Where(g => g.name == "Promo Item(Clone)" && g.activeSelf)
			.Select(g => g.GetComponent<SpriteRenderer>()).OrderBy(r => r.transform.localPosition.x).ToList()).Count < count
			&& clock.ElapsedMilliseconds < 10000)
		{
			EngineHost.Step();
			Thread.Sleep(5);
		}
		EngineHost.Step(2);
		Assert.Equal(count, items.Count);
		return items;
	}

	[Fact]
	public void FirstVisitDownloadsTheImagesAndBuildsTheRow()
	{
		EngineHost.LoadScene("Promo");
		List<SpriteRenderer> items = Items(2);
		// The raw JSON saved in PlayerPrefs names owl, yet only the king and seal images are
		// written and only two items built.
		Assert.Contains("\"owl\"", PlayerPrefs.GetString(CrossConnect._rawJson));
		Assert.Equal(new[] { true, true, false, false }, new[] { "king", "seal", "robin", "owl" }.Select(n => File.Exists(Pp(n))));
		Assert.Equal("The Little King", PlayerPrefs.GetString("kingtitle"));
		Assert.Equal("A seal pup learns to swim.", PlayerPrefs.GetString("sealdesc"));
		// Neighbouring items are expected to sit 3.4 apart in local x.
		Assert.Equal(3.4f, items[1].transform.localPosition.x - items[0].transform.localPosition.x, 3);
		Assert.All(items, r => Assert.Equal(4, r.sprite.texture.width));
		// Only clones are shown; the template object named Promo Item is not found active.
		Assert.False(GameObject.Find("Promo Item") != null);
		PromoData first = GameObject.Find("Promo Page Loader").GetComponent<PromoPageLoader>().currentData;
		Assert.Contains(first.sys_name, new[] { "king", "seal" });
		Assert.Equal(first.title, Text("Title"));
		Assert.Equal(first.desc, Text("Description"));
		float start = items[0].transform.localPosition.x;
		EngineHost.LoadScene("Promo");
		items = Items(2);
		Assert.Equal(start, items[0].transform.localPosition.x, 3);	// a reload starts the row again
		Click(items[1].gameObject);
		EngineHost.Run(0.6f);
		Assert.Equal(new[] { Dull, Color.white }, items.Select(r => r.color));	// the destroyed row no longer answers
	}

	[Fact]
	public void CachedImageIsKeptUnlessTitleAndDescriptionBothChanged()
	{
		// King keeps the server's title with an old description, seal has both changed; so king's
		// 2-wide image is kept while seal's is downloaded again at width 4, and king's description
		// is still updated.
		CachePng("king", 2, 3);
		PlayerPrefs.SetString("kingtitle", "The Little King");
		PlayerPrefs.SetString("kingdesc", "Old");
		CachePng("seal", 2, 3);
		PlayerPrefs.SetString("sealtitle", "Old");
		PlayerPrefs.SetString("sealdesc", "Old");
		EngineHost.LoadScene("Promo");
		List<SpriteRenderer> items = Items(2);
		Assert.Equal(2, items[0].sprite.texture.width);
		Assert.Equal(2, PromoData.LoadPNG(Pp("king")).width);
		Assert.Equal(4, PromoData.LoadPNG(Pp("seal")).width);
		Assert.Equal("A picture book about a little king.", PlayerPrefs.GetString("kingdesc"));
	}

	[Fact]
	public void ClickedItemIsCentredAndItsStoreAndWebLinksOpen()
	{
		foreach (string n in new[] { "king", "seal" }) CachePng(n, 4, 4);
		PlayerPrefs.SetString("kingtitle", "The Little King");
		PlayerPrefs.SetString("sealtitle", "Seal Pup");
		EngineHost.LoadScene("Promo");
		List<SpriteRenderer> items = Items(2);
		Assert.Equal("The Little King", Text("Title"));
		// The first item starts selected, showing its title.
		Assert.Equal(new[] { Color.white, Dull }, items.Select(r => r.color));

		Click(items[1].gameObject);
		EngineHost.Run(0.6f);
		// After 0.6 seconds the clicked item has been moved to world x 0.
		Assert.Equal(0f, items[1].transform.position.x, 3);
		Assert.Equal(new[] { Dull, Color.white }, items.Select(r => r.color));
		Assert.Equal("Seal Pup", Text("Title"));
		Assert.Equal("A seal pup learns to swim.", Text("Description"));

		Click(GameObject.Find("Open Store"));
		GameObject web = GameObject.Find("Web Link");
		Click(web);
		// With the address emptied, the third click opens nothing, so only the store link and the
		// first web link click are recorded.
		web.GetComponent<WebLinkButton>().webAddress = "";
		Click(web);
		Assert.Equal(new[] { "https://apps.example/android/seal", "http://promo.example/" }, EngineHost.OpenedUrls);
	}

	/// <summary>
	/// The WWW stand-in's HttpClient reads http_proxy once per process, so the no-server case runs the
	/// example in its own process with the proxy on a closed port.
	/// </summary>
	[Fact]
	public void WithoutTheServerTheErrorIsLoggedAndNothingIsBuilt()
	{
		// Binding to port 0 lets the system pick a free port; stopping the listener leaves nothing
		// there, so connections through the proxy fail.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\" Promo")
			{ RedirectStandardInput = true, RedirectStandardOutput = true };
		start.Environment["http_proxy"] = "http://127.0.0.1:" + closedPort;
		// The child process gets its own persistent data folder under this test's one.
		start.Environment["PERSISTENT_DATA_PATH"] = Pp("no-server");
		var output = new List<string>();
		using (Process example = Process.Start(start))
		{
			example.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.Add(e.Data); };
			example.BeginOutputReadLine();
			var clock = Stopwatch.StartNew();
			// Sends wait 0.1 commands until the error warning appears in the output or 20 seconds
			// pass.
			while (clock.ElapsedMilliseconds < 20000 && !Lines(output).Contains("Warning: Error occured"))
			{
				example.StandardInput.WriteLine("wait 0.1");
				Thread.Sleep(100);
			}
			// After show, the output must contain the Title position line and no line naming a
			// clone, so no item was built.
			example.StandardInput.WriteLine("show");
			example.StandardInput.WriteLine("quit");
			Assert.True(example.WaitForExit(20000));
		}
		Assert.Contains("Warning: Error occured", Lines(output));
		Assert.Contains("Title at (0, -1.5, 0)", Lines(output));
		Assert.DoesNotContain(Lines(output), l => l.Contains("(Clone)"));
	}

	/// <summary>
	/// OutputDataReceived runs on another thread, so readers copy the list under the same lock the
	/// handler writes with.
	/// </summary>
	static List<string> Lines(List<string> output) { lock (output) return output.ToList(); }
}
