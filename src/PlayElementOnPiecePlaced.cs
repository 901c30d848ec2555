/*
 * Restarts the element when a piece of its gameType is placed, listening to PiecePlacedEvent and
 * InertPiecePlacedEvent separately because Events matches exact types; onlyReactOnInertPieces
 * makes it ignore the regular event.
 */
using UnityEngine;

public class PlayElementOnPiecePlaced : ClickableItem
{
	public Element element;
	public GameType gameType;
	public bool onlyReactOnInertPieces;
	
	void Start()
	{
		if(!element)
		{
			element = GetComponent(typeof(Element)) as Element;
		}
	}
	
	void OnEnable()
	{
		Events.instance.AddListener<InertPiecePlacedEvent>(OnInertPiecePlaced);
		Events.instance.AddListener<PiecePlacedEvent>(OnPiecePlaced);
	}

	void OnDisable()
	{
		Events.instance.RemoveListener<InertPiecePlacedEvent>(OnInertPiecePlaced);
		Events.instance.RemoveListener<PiecePlacedEvent>(OnPiecePlaced);
	}


	public void OnPiecePlaced (PiecePlacedEvent e)
	{
		// Regular placements, such as those raised by ScoreElement, are ignored when only inert
		// pieces should count.
		if(!onlyReactOnInertPieces)
		{
			if(e.gameType == gameType)
			{
				// Stopping first lets a placement restart an element that is still playing; for
				// elements whose Stop clears isPlaying, the play below always runs.
				element.Stop();
				if(!element.isPlaying)
				{
					if(element.description != null && element.description.Length > 0 && element.GetComponent<AfterEffectElement>() != null)
					{
						int pageIndex = 999;
						if(PageManager.instance){
							pageIndex = PageManager.instance.pageIndex;	
						}
						Debug.Log("element:p"+pageIndex+"-"+element.description+":trigger");
					}
					element.Play();
				}
			}
		}
	}

	public void OnInertPiecePlaced (InertPiecePlacedEvent e)
	{
		if(e.gameType == gameType)
		{
			element.Stop();
			if(!element.isPlaying)
			{
				if(element.description != null && element.description.Length > 0 && element.GetComponent<AfterEffectElement>() != null)
				{
					int pageIndex = 999;
					if(PageManager.instance){
						pageIndex = PageManager.instance.pageIndex;	
					}
					Debug.Log("element:p"+pageIndex+"-"+element.description+":trigger");
				}
				element.Play();
			}
		}
	}

}
