/*
 * Builds the promo menu from the JSON that CrossConnect cached, at once if CrossConnect already
 * reports its images ready, or otherwise when it signals. Each kept entry gets a copy of templ
 * under menuPnt when its sprite arrives, placed 3.4 units further along x than the previous one.
 * Both firstDone and currentActive set currentData, which PromoText reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
public class PromoPageLoader : MonoBehaviour
{
	CrossConnect cc;
	string my_sys;
	List<PromoData> pData = new List<PromoData> ();
	List<PromoData> avail = new List<PromoData> ();
	int loadedCount;
	public Transform menuPnt;
	public Transform templ;
	public PromoData currentData;
	public Subject<PromoData> firstDone = new Subject<PromoData>();
	public Subject<PromoData> currentActive = new Subject<PromoData>();
	// Use this for initialization
	void Start ()
	{
		// Items already under menuPnt mean the menu was built, so nothing is spawned again.
		if (menuPnt.childCount> 0)
						return;
		this.cc = CrossConnect.ccSingleton;
		if(cc == null){
			Debug.LogError("No Cross Connect in scene. Terminating.");
			return;
		}
		this.my_sys = cc.my_sys;
		this.firstDone.Subscribe (x => this.currentData = x);
		this.currentActive.Subscribe (x => this.currentData = x);
		var json = PlayerPrefs.GetString (CrossConnect._rawJson);
		if(json == string.Empty)
		{
			Debug.LogWarning("Is there no internet?");
		}
		if(cc.imgAvail)
		{
				FromJson (json);
		}
		else
		{
			// The JSON is reread here because CrossConnect stores it before signalling.
			cc.obsImgAvail.Subscribe(_ =>{
				json = PlayerPrefs.GetString(CrossConnect._rawJson);
				FromJson(json);
				});
		}
	}

    void FromJson(string json)
	{
			List<System.Object> plist = MiniJSON.Json.Deserialize(json) as List<System.Object>;
			foreach (Dictionary<string, System.Object> data in plist)
			{
				PromoData nData = new PromoData(data);
				this.pData.Add(nData);
			}
			ConvertToAvail();
			SpawnAvail();
	}

    void ConvertToAvail()
    {
		avail.AddRange (pData.Where (av => av.use == true && av.sys_name != my_sys));
    }

    void SpawnAvail()
    {
		this.templ.gameObject.SetActive (false);
        float mult = 3.4f;
		foreach (PromoData po in avail)
		{
			PromoData nPo = po;
			po.obsSprite.Subscribe (spr => 
			                          {
				var clone = Instantiate(templ) as Transform;
				var clsprite = clone.GetComponent<SpriteRenderer>();
				clone.transform.parent = menuPnt;
				clone.localScale = Vector3.one;
				clsprite.sprite = spr;
				// loadedCount orders items by sprite arrival, not list order; e.g. the third
				// sprite to arrive sits at x 6.8.
				Vector3 clPos = new Vector3(loadedCount*mult,0);
				CenterItem cItm = clone.GetComponent<CenterItem>();
				cItm.CurrentData(nPo,this);
				clone.localPosition = clPos;
				clone.gameObject.SetActive(true);
			    this.firstDone.OnNext(nPo);
				this.firstDone.OnCompleted();
				loadedCount++;
			    });
			// Prefs starts the sprite load, so the subscription above must already exist to
			// receive it.
			po.Prefs ();
		}
    }

}
