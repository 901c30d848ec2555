using UnityEngine;

public class ClickOnManager : MonoBehaviour {

    public static GameObject currentItem;
	// Use this for initialization
	void Start () {

	}



    void LateUpdate()
    {

      if( Input.GetMouseButtonDown(0)) 
	  {
        ScreenMouseRay ();
          RaycastHit hit = new RaycastHit();
          Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

      if (Physics.Raycast(ray, out hit)) 
      { 
          var MouseClick = hit.collider.GetComponent(typeof(ClickableItem)) as ClickableItem;
          if (MouseClick != null) 
              {
                  MouseClick.ClickedOn();
                 }
               }
            }
    }


      public void ScreenMouseRay()
    {
        if (!MenuManager.instance.mainMenu.activeSelf)
        {
            Vector3 mousePos = Input.mousePosition;
            mousePos.z = 5.0f;
            Vector2 test = Camera.main.ScreenToWorldPoint(mousePos);

            Collider2D target = Physics2D.OverlapPoint(test);

            if (target)
            {
                ClickedEvent clicked = new ClickedEvent();
                clicked.gameObject = target.gameObject;
                Events.instance.Raise (clicked);
            }
        }

    }
	}
