/*
 * Opens webAddress through Application.OpenURL when the tk2dUIItem on this object fires OnClick;
 * an empty address is ignored.
 */
using UnityEngine;

public class WebLinkButton : MonoBehaviour
{
    private tk2dUIItem button;

    public string webAddress = string.Empty;

    void Start()
    {
        button = GetComponent<tk2dUIItem>();
        button.OnClick += OnButtonPress;
    }

    void Update()
    {

    }

    void OnButtonPress()
    {
        if(webAddress != string.Empty)
        {
            Application.OpenURL(webAddress);
        }
    }
}
