/*
 * Describes one promo entry parsed from a JSON dictionary and manages its image. Prefs compares
 * title and desc with the copies saved in PlayerPrefs under sys_name. An entry whose saved texts
 * both differ, or that has no image file, downloads its image and writes it to persistent storage;
 * any other entry loads the saved file. GenSprite then builds a Sprite and publishes it once on
 * obsSprite, which CrossConnect and PromoPageLoader wait on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using UniRx;

public class PromoData {

	public Subject<Sprite> obsSprite = new Subject<Sprite>();
	Dictionary<string,object> dataConv;
	public bool use;
	public string _id = string.Empty;
	public string title = string.Empty;
	public string desc = string.Empty;
	public string sys_name = string.Empty;
	public string ruTitle = string.Empty;
	public string ruDesc = string.Empty;
	public string urlItunes = string.Empty;
	public string urlGplay = string.Empty;
	public string urlAmazon = string.Empty;
	public Texture2D img;
	public Sprite spriteImg;
	bool isNew;

	public PromoData(System.Object data)
	{
		this.dataConv = data as Dictionary<string,System.Object>;

		GetItemString ("_id", ref _id);

		GetItemString ("title", ref title);

		GetItemString ("desc", ref desc);

		GetItemString ("sys_name", ref sys_name);

		GetItemString ("ruTitle", ref ruTitle);

		GetItemString ("ruDesc", ref ruDesc);

		GetItemString ("urlItunes", ref urlItunes);

		GetItemString ("urlGplay", ref urlGplay);

		GetItemString ("urlAmazon", ref urlAmazon);

		GetItemBool ("use", ref use);

	}
	void GetItemString(string key, ref string field)
	{
		object value = null;
		// A missing key leaves the field's default; a value of another type makes the cast throw.
		dataConv.TryGetValue (key,out value);
		if (value != null) 
			field = (string)value;

	}

	void GetItemBool(string key, ref bool field)
	{
		object value = null;
		dataConv.TryGetValue (key,out value);
		if (value != null) 
			field = (bool)value;
	}

	public void Prefs()
	{
		// Both texts must differ to count as new; e.g. a changed title with the same desc loads
		// the cached file.
		isNew = IsUpdated ("title", title) && IsUpdated ("desc", desc);
		if (isNew) {
			DLImg ();
		} 
		else {
			LoadImg();
		}
		// Saved after the comparison, so the next run compares against this run's text.
		PlayerPrefs.SetString (sys_name + "title", title);
		PlayerPrefs.SetString (sys_name + "desc", desc);
		PlayerPrefs.Save ();
	}

	bool IsUpdated(string s, string cur)
	{

		string inPrefs = PlayerPrefs.GetString ( sys_name + s);

		// A missing image file forces a download whatever the saved text says; an empty saved
		// value counts as unchanged.
		if (!File.Exists(ImgPath()))
						return true;
					if (inPrefs == string.Empty || inPrefs == cur)
						return false;

		return true;
					
	}

	
	
	void DLImg()
	{
		// In this case obsSprite never fires.
		if (use == false || sys_name == string.Empty)
						return;
		DownloadImg.GetWWW (CrossConnect._promoImgs + sys_name)
			.Subscribe (x => 
			            {
				GenSprite(x);
				this.img = x;
				SaveImg(); 
			},
			            xerr => Debug.LogError(xerr)
			            );
	}

	void SaveImg()
	{
		string fpath = ImgPath ();
		if (fpath == null)
			return;
		File.WriteAllBytes (fpath, this.img.EncodeToPNG ());
	}

	void LoadImg()
	{
		// LoadPNG returns null if the file is missing, and GenSprite would then fail on tex.width.
		img = PromoData.LoadPNG (ImgPath());
		GenSprite (img);
	}

	void GenSprite(Texture2D tex)
	{
		this.spriteImg = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
		this.obsSprite.OnNext (this.spriteImg);
		this.obsSprite.OnCompleted ();
	}
	string ImgPath()
	{
		string path = string.Format("{0}/{1}",Application.persistentDataPath,sys_name);
		try
		{
			// Rejects sys_name values that resolve outside persistentDataPath, such as ones
			// containing "..". SaveImg skips writing on the null result.
			string baseDir = Path.GetFullPath(Application.persistentDataPath)
				.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			if (!Path.GetFullPath(path).StartsWith(baseDir, StringComparison.Ordinal))
				return null;
		}
		catch (ArgumentException)
		{
			return null;
		}
		return path;
	}
	public static Texture2D LoadPNG(string filePath) {
		
		Texture2D tex = null;
		if (File.Exists(filePath))
		{
			byte[] fileData = File.ReadAllBytes(filePath);
			tex = new Texture2D(4, 4, TextureFormat.RGB24, false);
			tex.LoadImage(fileData); 
		}
		return tex;
	}
}
