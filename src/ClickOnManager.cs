/*
 * Turns each left-button press into clicks. A 2D overlap test raises a ClickedEvent for any 2D
 * collider under the cursor. A 3D raycast then calls ClickedOn on a hit ClickableItem.
 */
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
        // Both checks run on the same press, so one click can reach a 2D object and a 3D object.
        ScreenMouseRay ();
          RaycastHit hit = new RaycastHit();
          Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

      if (Physics.Raycast(ray, out hit)) 
      { 
          var clickedItem = hit.collider.GetComponent(typeof(ClickableItem)) as ClickableItem;
          if (clickedItem != null) 
              {
                  clickedItem.ClickedOn();
                 }
               }
            }
    }


      public void ScreenMouseRay()
    {
        // Clicks on 2D objects are ignored while the main menu is open.
        if (!MenuManager.instance.mainMenu.activeSelf)
        {
            Vector3 mousePos = Input.mousePosition;
            // z places the screen point this far in front of the camera; the Vector2 conversion
            // then drops it.
            mousePos.z = 5.0f;
            Vector2 worldPoint = Camera.main.ScreenToWorldPoint(mousePos);

            Collider2D target = Physics2D.OverlapPoint(worldPoint);

            if (target)
            {
                ClickedEvent clicked = new ClickedEvent();
                clicked.gameObject = target.gameObject;
                Events.instance.Raise (clicked);
            }
        }

    }
	}
