/*
 * Fetches the promo list on Awake, caches the raw JSON in PlayerPrefs, and keeps entries marked
 * for use whose sys_name differs from my_sys, then starts each entry's image load. When every kept
 * entry has published its sprite, imgAvail is set and obsImgAvail emits true and completes.
 * PromoPageLoader waits on this through the static ccSingleton.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;

public class CrossConnect : ObservableMonoBehaviour
{


	public const string _promoList = "http://promo.example/get_promo_list/";
	public const string _promoImgs = "http://promo.example/img/";
	public const string _downAtLeastOnce = "download atleast once";
	public const string _rawJson = "rawJsonFromServer";
	public string my_sys = "robin";
	List<PromoData> pData = new List<PromoData>();
	List<PromoData> avail = new List<PromoData>();
	public PromoData currentData;
	public static CrossConnect ccSingleton;
	public bool imgAvail;
	public Subject<bool> obsImgAvail = new Subject<bool>();

	public override void Awake()
	{
		ccSingleton = this;
        IObservable<string> www = ObservableWWW.Get(_promoList).Select(
            plist => plist);
		www
            .Subscribe(MakePromoList, ex => Debug.LogWarning("Error occured"));

		base.Awake ();
	}

	void ConvertToAvail()
	{

		avail.AddRange(pData.Where(av => av.use == true && av.sys_name != my_sys));
	}
	void MakePromoList(string json)
	{
        List<System.Object> plist = MiniJSON.Json.Deserialize(json) as List<System.Object>;
        // JSON that isn't a list leaves the previously cached copy untouched.
        if (plist == null) return;
        PlayerPrefs.SetString(_rawJson, json);
        foreach (Dictionary<string,System.Object> data in plist)
        {
            PromoData nData = new PromoData(data);
            pData.Add(nData);
        }
		ConvertToAvail ();
		pData = null;
		var readyCount = 0;
        foreach (PromoData po in avail)
        {
            PromoData nPo = po;
			nPo.obsSprite.Subscribe 
				(_ => {
				readyCount++;
				// If no entry is kept, this never runs, so imgAvail stays false and obsImgAvail
				// never emits.
				if(avail.Count-readyCount==0)
				{
					imgAvail = true;
					avail = null;
					obsImgAvail.OnNext(true);
					obsImgAvail.OnCompleted();
				}

			});
        }
		avail.ForEach (po => PrefsHolder(po));
	}
	static void PrefsHolder(PromoData po)
	{
		po.Prefs ();
	}
}
