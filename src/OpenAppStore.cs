/*
 * Holds the promo set by PromoText and opens that promo's urlGplay address when its UI item is
 * clicked.
 */
using UnityEngine;
using UniRx;

public class OpenAppStore : MonoBehaviour {
    private PromoData data;
	// Use this for initialization
	void Start () {
	
	}

    public void SetData(PromoData dat)
    {
        this.data = dat;
        Debug.Log("Data has been set!");
    }
    public void OpenStore(tk2dUIItem clickedUIItem)
    {
        Application.OpenURL(this.data.urlGplay);
    }
}
