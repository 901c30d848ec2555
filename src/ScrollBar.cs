/*
 * Lays out ScrollItems as a horizontal strip whose list order gives each item its slot.
 * scrollPosition shifts the strip by less than one spacing, and crossing either end rotates the
 * list by one item. Each frame it writes every item's slot x, which the items follow. Scroll sets
 * a velocity that decays over time. Insert and remove recompute spacing and send every item
 * gliding to its new slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScrollBar : MonoBehaviour {

    Transform cachedTransform;

    public float barLength { get; private set; }
    
    float xVelocity = 0.0f;

    float scrollPosition;

    float targetVelocity;
    float maxVelocity = 60.0f;

    public float minItemSpacing = 40.0f;
    float itemSpacing = 30.0f;

    public float minBarLength = 135.0f;

    public int centerWhenLessThan = 4;

    public List<ScrollItem> scrollItems = new List<ScrollItem>();

	// Use this for initialization
	void Start () 
    {
        itemSpacing = minItemSpacing;
	}
	
	// Update is called once per frame
	void Update () 
    {

        // With one item or none, the strip does not move.
        if (scrollItems.Count <= 1)
        {
            xVelocity = 0;
        }
        else
        {
            xVelocity = 0.25f * targetVelocity;
        }

        ScrollInternal();
        // Decays by 24 per second, so a velocity of 60 stops after 2.5 seconds; only a quarter of
        // it is applied each frame.
        targetVelocity = Mathf.MoveTowards(targetVelocity, 0, 24f * Time.deltaTime);
	}

    void ScrollInternal()
    {
        int i = 0;
        scrollPosition += xVelocity * Time.deltaTime;

        RecalculateBarLength();

        // the scroll wrapping at back
        if (scrollPosition < 0)
        {
            scrollPosition = 0;
            var item = scrollItems[0];
            scrollItems.RemoveAt(0);
            scrollItems.Add(item);
            scrollPosition += itemSpacing;

            // An item that is still gliding back would cross the whole strip, so it attaches at
            // once instead.
            if (item.GetAttachedMode() == ScrollItem.AttachedMode.returning)
            {
                item.Attach();
            }
        }
        // the scroll wrapping at front
        else if (scrollItems.Count > 0 && scrollPosition > itemSpacing)
        {
            // Wraps forwards in the same way: the last item moves to the front and the position
            // drops by one spacing.
            var item = scrollItems[scrollItems.Count - 1];

            scrollItems.RemoveAt(scrollItems.Count - 1);
            scrollItems.Insert(0, item);
            scrollPosition -= itemSpacing;

                
            if (item.GetAttachedMode() == ScrollItem.AttachedMode.returning)
            {
                item.Attach();
            }
        }



        foreach (var item in scrollItems)
        {
            // record the item's scroll bar position, and its derived position
            item.scrollBarPosition = scrollPosition + itemSpacing * i;


            // Centres the strip on this object's x. For example 3 items, minItemSpacing 40 and
            // minBarLength 135 give a spacing of 45; at position 22.5 the slots 22.5, 67.5 and
            // 112.5 become -45, 0 and 45 about x.
            item.offsetScrollBarPosition = item.scrollBarPosition - barLength / 2 + transform.position.x;
            i++;
        }
    }

    public void ProperlyInsert(int index, ScrollItem scrollItem)
    {
        RecalculateBarLength();

        // With few items the position is reset to half a spacing, which centres them as in the
        // example above. Spacing here still reflects the count before insertion, and the next
        // ScrollInternal recomputes it.
        if (scrollItems.Count < centerWhenLessThan)
        {
            scrollPosition = itemSpacing / 2;
        }

        scrollItems.Insert(index, scrollItem);

        foreach (var item in scrollItems)
        {
            // Every item, the inserted one included, glides to its new slot.
            item.BarReturn();
        }
    }

    public void ProperlyInsertAtCenter(ScrollItem scrollItem)
    {
        // Count / 2 is integer division, so 5 items insert at index 2.
        this.ProperlyInsert(Mathf.RoundToInt(scrollItems.Count / 2), scrollItem);
    }

    public void ProperlyRemove(ScrollItem scrollItem)
    {
        scrollItems.Remove(scrollItem);

        RecalculateBarLength();


        if (scrollItems.Count < centerWhenLessThan)
        {
            scrollPosition = itemSpacing / 2;
        }

        foreach (var item in scrollItems)
        {
            item.BarReturn();
        }
    }

    void RecalculateBarLength()
    {
        // Length is minItemSpacing per item, raised to at least minBarLength. When raised, the
        // items spread over that length; with no items, the spacing keeps its last value.
        barLength = minItemSpacing * scrollItems.Count;

        if (minBarLength > barLength)
        {
            barLength = minBarLength;

            if (scrollItems.Count > 0)
            {
                itemSpacing = barLength / scrollItems.Count;
            }
        }
        else
        {
            itemSpacing = minItemSpacing;
        }
    }

    public void StopScrolling()
    {
        targetVelocity = 0;
    }

    public void Scroll(float scrollDelta)
    {
        // Turns a per-frame drag distance into a velocity, of which Update applies a quarter.
        targetVelocity = scrollDelta / Time.deltaTime;
    }
}
