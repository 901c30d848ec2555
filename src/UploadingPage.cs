/*
 * Shows a full-screen image while a page loads, then fades it out. GoToPage picks the image for a
 * page index from the Spanish or English path list and makes the image fully opaque.
 * StartFadingOut begins the fade. Once at least a second has passed since GoToPage and the alpha
 * drops below zero, the object raises UploadingPageFadedEvent and deactivates itself.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Raised by StartFadingOut when the fade begins.
/// </summary>
public class UploadingPageStartedFadingEvent : GameEvent {

}

public class UploadingPage : MonoBehaviour {

	public Renderer sprRenderer;
	public List<string> spritePaths = new List<string>();
	public List<string> engSpritePaths = new List<string>();
	private int currentPage = 0;
	private bool fading = false;
	/// <summary>
	/// Alpha falls by 0.8 per second, so a full fade from 1 takes about 1.25 seconds after the
	/// minimum wait.
	/// </summary>
	private float fadeRate = .8f;
	public bool useExactNumbers = true;

	private float minTimer = 1f;
	
	void Awake () {
		// Writes to the shared material, so every renderer using that material changes too.
		sprRenderer.sharedMaterial.color = new Color(1f, 1f, 1f, 1f);
		
		Texture2D texture = Resources.Load<Texture2D>(spritePaths[currentPage]);
		sprRenderer.sharedMaterial.mainTexture = texture;
	}

	void Update () {
		// Keeps counting down even when not fading, so the fade always waits at least one second
		// after GoToPage.
		minTimer -= Time.deltaTime;
		if (fading && minTimer < 0f)
		{
			float alpha = sprRenderer.sharedMaterial.color.a;
			alpha -= fadeRate * Time.deltaTime;
			
			sprRenderer.sharedMaterial.color = new Color(1f, 1f, 1f, alpha);
			
			if (alpha < 0f)
			{
				fading = false;
				Events.instance.Raise(new UploadingPageFadedEvent());
				gameObject.SetActive(false);
			}
		}
	}

	public void GoToPage(int pageNumber) {
		// Restarts the minimum display time for the new page.
		minTimer = 1f;
		currentPage = pageNumber;
		List<string> listUsed;

		if (MenuManager.instance.currentLanguage == Language.Spanish)
			listUsed = spritePaths;
		else
			listUsed = engSpritePaths;

		Texture2D texture;
		if (!useExactNumbers)
			texture = Resources.Load<Texture2D>(listUsed[currentPage % listUsed.Count]);
		else
			texture = Resources.Load<Texture2D>(listUsed[currentPage]);
		sprRenderer.sharedMaterial.mainTexture = texture;
		sprRenderer.sharedMaterial.color = new Color(1f, 1f, 1f, 1f);
		gameObject.SetActive(true);
	}

	public void StartFadingOut() {
		fading = true;
		Events.instance.Raise(new UploadingPageStartedFadingEvent());
	}

	
}
