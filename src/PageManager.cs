using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UniRx; // For executing coroutines using observers (asynchronous stuff really - the way I like to do it)

/// <summary>
/// Holds the current page index, loads each page prefab from Resources using pagePaths, and runs
/// the loading picture and the page curl around every page change.
/// </summary>
public class PageManager : MonoBehaviour {

	public bool canTurnPage = true;

	private GameObject currentPage;

	private RotatePage rotatePage;

	public int pageIndex = 0;

	// What page we have read last
	private int lastPageRead;

	// For knowling when to load the current page
	private bool loadNextPageOnNextUpdate;

	// Wether or not we are loading a scene
	private bool loadingFutureScene = false;

	// Keep track of the paths to our pages (Note: they're the scene, not the image pages - sad use of names. Need to change that.)
	public List<string> pagePaths = new List<string>();

	// Reference to our loading image page
	public UploadingPage uploadingPage;

	// Render an extra frame to ensure that the uploading page in the scene is always rendered in front of the loading screen
	public bool renderExtraFrame;
	// Ensure we do that extra frame before we start turning the page
	private bool waitingOneFrame;
	// For ensuring we start the next frame after all our scripts have executed their update methods
	private bool passedPrematureUpdate;
	// Remember what direction to start rotating from
	private bool oneFrameDirectionForward;

	// Store the orignal scales and positions for turning the page so we can resize them
	// for the books that need that
	private Vector3 rotatePageOriginalScale;
	private Vector3 uploadingPageOriginalScale;
	private Vector3 mainButtonsOriginalScale;
	private Vector3 rotatePageOriginalPosition;
	private Vector3 mainButtonsOriginalPosition;
	private Vector3 uploadingPageOriginalPosition;

	public Transform mainButtons;
	
	// For whether or not we should resize certain pages (because phone doesn't have the same screen as an iPad)
	public List<int> pageIndicesNeedingResizing = new List<int>();

	private string memoryused;
	private int lastpageIndex;

	public static PageManager instance;
	private void Awake()
	{
		// The first instance to wake keeps the static slot; later instances never replace it.
		if (!instance)
			instance = this;
	}

	private InAppPurchaseHandler inAppPurchaseHandler;
	public void AttemptRestorePurchases()
	{
		inAppPurchaseHandler.AttemptRestoreTheInApp();
	}

	public void BuyPurchase()
	{
		inAppPurchaseHandler.BuyTheInApp();
	}

	void Start () {
		inAppPurchaseHandler = InAppPurchaseHandler.instance;

		// GetInt gives 0 when nothing was saved, so a first run starts on page 0. A saved index
		// past the end of pagePaths falls back to page 0, so pagePaths needs at least one entry.
		pageIndex = PlayerPrefs.GetInt("CurrentPage");
		inAppPurchaseHandler.pageIndex = pageIndex;
		string pageName;
		if (pagePaths.Count > pageIndex)
		{
			pageName = pagePaths[pageIndex];
		}
		else
		{
			pageName = pagePaths[0];
			pageIndex = 0;
		}
		
		GameObject pagePrefab = Resources.Load(pageName) as GameObject;
		currentPage = Instantiate(pagePrefab, pagePrefab.transform.position, Quaternion.identity) as GameObject;

		rotatePage = FindObjectOfType<RotatePage>();

		// These originals are captured before the first DoResizing. DoResizing always scales and
		// offsets from them, so repeated calls never compound.
		rotatePageOriginalScale = rotatePage.transform.localScale;
		uploadingPageOriginalScale = uploadingPage.transform.localScale;
		mainButtonsOriginalScale = mainButtons.localScale;

		uploadingPageOriginalPosition = uploadingPage.transform.position;
		rotatePageOriginalPosition = rotatePage.transform.position;
		mainButtonsOriginalPosition = mainButtons.position;

		DoResizing();

		// So that the "continue?" menu shows up
		if (pageIndex != 0)
		{
			// For a saved page other than 0, the PageTurnedEvent is raised later by
			// OnContinueMenuEvent, once the player answers.
			MenuManager.instance.continueMenu.SetActive(true);
		}
		else
		{
			// Go to the first page to trigger the first page start event so everything still happens
			Events.instance.Raise(new PageTurnedEvent());
		}
	}

	// Go to a page immediately (switch to it and set the pageIndex)
	public void GoToPageImmediate(int pageIndex)
	{
		// Free-version lock: indices from totalFreePages up to, but not including, the last two
		// pages are refused. Example: totalFreePages 5 with 20 paths blocks 5..17, while 18 and 19
		// stay reachable.
		if (!InAppPurchaseHandler.instance.HaveFullVersion && (pageIndex > (InAppPurchaseHandler.instance.totalFreePages - 1) && pageIndex < (pagePaths.Count-2)))
		{
			return;
		}
		// GoToPage refuses to change page during the curl, so there is nothing to load then.
		if (rotatePage.IsRotating())
		{
			return;
		}

		lastpageIndex = 0;
		GoToPage(pageIndex);
		// GoToPage has just cleared currentPage, so PageTurned starts loading straight away
		// without a curl animation.
		PageTurned(null);
	}

	// Go to a page gradually, turning all the way
	public void GoToPage(int pageIndex)
	{
		// Don't go to the page if we're in the middle of a rotation
		if (rotatePage.IsRotating())
		{
			return;
		}

		// The index is set before DoResizing because DoResizing looks up pageIndex.
		this.pageIndex = pageIndex;
		inAppPurchaseHandler.pageIndex = pageIndex;

		DoResizing();

		// Destroy the current page, if there is one
		if (currentPage != null)
		{
			Destroy(currentPage);
		}
		// A null currentPage tells PageTurned to load, and tells Update to reset pageReadingTime.
		currentPage = null;

		// Load up the loading page
		uploadingPage.gameObject.SetActive(true);
		uploadingPage.GoToPage(pageIndex);
	}
	
	// Call this after you new pages to PageManager pageIndicesNeedingResizing
	public void DoResizing()
	{
		if (pageIndicesNeedingResizing.Contains(pageIndex))
		{	
			// Listed pages use a camera size of 4 instead of 40, showing a tenth of the height.
			// The overlay objects are scaled by 0.1 to match, and their offsets are added to the
			// stored originals.
			Camera.main.orthographicSize = 4f;
			uploadingPage.transform.localScale = uploadingPageOriginalScale * 0.1f;
			rotatePage.transform.localScale = rotatePageOriginalScale * 0.1f;
			mainButtons.localScale = mainButtonsOriginalScale * 0.1f;


			uploadingPage.transform.position = uploadingPageOriginalPosition + new Vector3(0f, .51f, 0f);
			rotatePage.transform.position = rotatePageOriginalPosition + new Vector3(27.07f, .03f, 0f);
			mainButtons.position = mainButtonsOriginalPosition + new Vector3(0f, .5f, 0f);

		}
		else
		{
			Camera.main.orthographicSize = 40f;
			uploadingPage.transform.localScale = uploadingPageOriginalScale;
			rotatePage.transform.localScale = rotatePageOriginalScale;
			mainButtons.localScale = mainButtonsOriginalScale;

			uploadingPage.transform.position = uploadingPageOriginalPosition;
			rotatePage.transform.position = rotatePageOriginalPosition;
			mainButtons.position = mainButtonsOriginalPosition;
		}
	}

	// Going to the next or previous page
	public void StartGoingToNextPage(bool directionForward)
	{
		// Stop it from turning if we immediately click the turning page button
		// or if the current page we're clicking is not allowed to turn the page
		if (!canTurnPage)
		{
			return;
		}
		if (rotatePage.IsRotating())
		{
			return;
		}
		
		// Set the new page index to turn the textures on the rotating page
		if (directionForward)
		{
			// Turning wraps around: moving past the last page goes to 0, and moving back before 0
			// goes to the last page.
			pageIndex += 1;
			if (pageIndex > (pagePaths.Count - 1))
				pageIndex = 0;
		}
		else 
		{
			pageIndex -= 1;
			if (pageIndex < 0)
				pageIndex = pagePaths.Count-1;
		}
		
		
		// Need to wait a frams so the main camera will have time to update its texture to the new page
		if (renderExtraFrame)
		{
			// Rendering the current page to the texture (which currently should have the last page captured)
			// That way the player will still see the old page, because no rendering after this has happened yet
			// We can now capture a new image and change the texture
			if (directionForward)
			{
				// The old page is captured now. Update then waits one more pass before calling
				// StartRotatingRotatePage(true).
				rotatePage.Render();
				waitingOneFrame = true;
				passedPrematureUpdate = false;
			}
			else
			{
				// Going backward takes no snapshot and plays no curl. StartRotatingRotatePage
				// raises PageTurnedEvent directly.
				StartRotatingRotatePage(directionForward);
			}
			
		}
		else
		{
			// Render the current texture on the rotating page, then change the texture
			if (directionForward)
			{
				rotatePage.Render();
			}
			StartRotatingRotatePage(directionForward);
		}
		
		Debug.Log("starting to turn page");
	}
	
	// Finish preparing the page and rotate the rotating page
	private void StartRotatingRotatePage(bool directionForward)
	{
		
		// Load the new page
		GoToPage(pageIndex);

		// Check if we can start rotating
		if (!rotatePage.IsRotating())
		{
			// Start the rotation to turn the current page
			if (directionForward)
			{
				// Wrapping forward onto page 0 skips the curl and loads directly.
				if (pageIndex != 0)
				{
					rotatePage.Play();
				}
				else
				{
					Events.instance.Raise(new PageTurnedEvent());
				}
			}
			else
			{
					Events.instance.Raise(new PageTurnedEvent());
			}
		}
	}

	private void LateUpdate()
	{
		// Call our start rotating function after the rotatepage's camera has rendered the old page

		// If we want to render an extra frame
		if (waitingOneFrame)
		{
			// Get ready to flip the page in the next frame
			// (after all other scripts have executed their update methods
			// so the scene is ready to be rendered with new textures)

		}
	}

	public bool autoPlayOn;
	private float autoPageTurnTimer = Mathf.Infinity;

	void Update () {
		if (currentPage != null)
		{
			pageReadingTime += Time.deltaTime;
		}
		else if (pageReadingTime != 0f)
		{
			// Snap to 0 for a page change
			pageReadingTime = 0f;
		}

		// As long as we're not viewing the menus.
		if (!MenuManager.instance.mainMenu.activeSelf)
			autoPageTurnTimer -= Time.deltaTime;

		if (autoPlayOn && autoPageTurnTimer < 0f)
		{
			// Set to Infinity so it fires once. The next value comes from OnPageStart or a
			// NarrationStartedEvent.
			autoPageTurnTimer = Mathf.Infinity;
			StartGoingToNextPage(true);
		}

		// Check if we have just finished rendering the old scene and can now
		// turn the page with an updated texture
		if (waitingOneFrame)
		{
			// Two-step handshake: the pass that finds passedPrematureUpdate false only sets it, so
			// the rotation starts on a later Update, after the captured frame has rendered.
			if (passedPrematureUpdate)
			{
				waitingOneFrame = false;
				StartRotatingRotatePage(true);
			}
			else
			{
				passedPrematureUpdate = true;
			}
		}
	}

	private IEnumerator LoadingNewPage(IObserver<string> observer, CancellationToken cancellationToken)
	{
		// In the free version only indices below totalFreePages are saved. A page past that limit
		// is therefore never restored by Start.
		if (!inAppPurchaseHandler.HaveFullVersion)
		{
			if (pageIndex <= (InAppPurchaseHandler.instance.totalFreePages - 1))
			{
				PlayerPrefs.SetInt("CurrentPage", pageIndex);
				PlayerPrefs.Save();
			}
		}
		else
		{
			PlayerPrefs.SetInt("CurrentPage", pageIndex);
			PlayerPrefs.Save();
		}
		// Single-frame yields before and after the load spread the work over separate frames.
		yield return null;
		GameObject pagePrefab = Resources.Load(pagePaths[pageIndex]) as GameObject;
		if (cancellationToken.IsCancellationRequested) yield break;

		yield return null;

		// Instantiate the current page
		currentPage = Instantiate(pagePrefab, pagePrefab.transform.position, Quaternion.identity) as GameObject;

		// The previous page was destroyed in GoToPage, so its assets can be released now that the
		// new page exists.
		System.GC.Collect();
		Resources.UnloadUnusedAssets();

		uploadingPage.StartFadingOut();
		// Page turning stays off until UploadingPageFaded turns it back on, once the fade has
		// finished.
		canTurnPage = false;
		
		observer.OnNext("done");
	}

	private void OnEnable()
	{
		Events.instance.AddListener<AutoPlayTurnedOnEvent>(OnAutoPlayToggled);
		Events.instance.AddListener<PageTurnedEvent>(PageTurned);
		Events.instance.AddListener<PageStartEvent>(OnPageStart); // Needs to start everything
		Events.instance.AddListener<UploadingPageFadedEvent>(UploadingPageFaded);
		Events.instance.AddListener<ContinueMenuEvent>(OnContinueMenuEvent);
		Events.instance.AddListener<NarrationStartedEvent>(OnNarrationStartedOver);
	}

	private void OnDisable()
	{
		Events.instance.RemoveListener<AutoPlayTurnedOnEvent>(OnAutoPlayToggled);
		Events.instance.RemoveListener<PageTurnedEvent>(PageTurned);
		Events.instance.RemoveListener<PageStartEvent>(OnPageStart);
		Events.instance.RemoveListener<UploadingPageFadedEvent>(UploadingPageFaded);
		Events.instance.RemoveListener<ContinueMenuEvent>(OnContinueMenuEvent);
		Events.instance.RemoveListener<NarrationStartedEvent>(OnNarrationStartedOver);
	}

	// Actually start the page (i.e. start the page's background narration)
	// because we know the music started or page has loaded already
	private void OnPageStart(PageStartEvent e)
	{
		lastPageRead = pageIndex;

		// Default autoplay delay of 5 + 3 seconds. A NarrationStartedEvent replaces it.
		SetTimerForAutoPlay(5f);
	}
	
	private float pageStartedLoadingTime;
	public float pageReadingTime = 0f;

	private void PageTurned(PageTurnedEvent e)
	{
		// PageTurnedEvent comes from RotatePage.Stop, from Start, from the continue menu and from
		// GoToPageImmediate. An unloaded page is loaded; a loaded page is started.
		if (currentPage == null) // page isn't loaded yet
		{
			pageStartedLoadingTime = Time.time;
			
			IObservable<string> loadingNewPageObservable = Observable.FromCoroutine<string>(
					(observer, cancellationToken) => LoadingNewPage(observer, cancellationToken));
		
			loadingNewPageObservable.Subscribe(_ => {});
		}
		else
		{
			// This is for starting the page again after background music
			// or if we immediate go to page.
			Events.instance.Raise(new PageStartEvent());	
		}
	}

	private void UploadingPageFaded(UploadingPageFadedEvent e)
	{
		canTurnPage = true;

		// Same lock rule as GoToPageImmediate. A locked page shows the purchase page and raises no
		// PageStartEvent, so narration does not start and the autoplay timer is not reset.
		if (pageIndex > (InAppPurchaseHandler.instance.totalFreePages - 1) 
		 && !inAppPurchaseHandler.HaveFullVersion
		 && pageIndex < (instance.pagePaths.Count-2))
		{
			MenuManager.instance.ShowPurchasePage();
		}
		else
		{
			// Start the background narration and sound effects
			PageStartEvent ne = new PageStartEvent();
			Events.instance.Raise(ne);
		}

		lastpageIndex = pageIndex;	
	}
	
	private void OnContinueMenuEvent(ContinueMenuEvent e)
	{
		if (!e.shouldContinue)
		{
			GoToPageImmediate(0);
		}
		else
		{
			Events.instance.Raise(new PageTurnedEvent());
		}
		MenuManager.instance.continueMenu.SetActive(false);
	}

	private void OnNarrationStartedOver(NarrationStartedEvent e)
	{
		SetTimerForAutoPlay(e.timeLeft);
	}

	private void OnAutoPlayToggled(AutoPlayTurnedOnEvent e)
	{
		autoPlayOn = e.isTurnedOn;
		if (autoPlayOn)
		{
			// Turning autoplay on gives 5 seconds before the first turn.
			autoPageTurnTimer = 5f;
		}
	}

	private void SetTimerForAutoPlay(float value)
	{
		// Example: a timeLeft of 12 turns the page after 15 seconds spent outside the main menu.
		autoPageTurnTimer = value + 3f; // Add for extra attention
	}
}
