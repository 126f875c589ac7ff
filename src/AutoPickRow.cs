/*
 * Snaps a vertical scroll list so an item edge lines up with the top of the view after the user
 * lets go. Update tracks the scroll bar's speed and direction while the mouse is held. After
 * release, once the speed drops below 0.3 per second, it chooses an item and eases the content
 * toward that item's offset. AutoResize shrinks the view to fit short contents.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoPickRow : MonoBehaviour
{
    public RectTransform rectContent;
    public RectTransform[] itemOnContent;
    public Scrollbar scrollBar;
    public ScrollRect scrollView;
    public RectTransform scrollViewRect;
    Vector3 targetPickting = Vector3.zero;
    private float sizeOfView;
    private RectTransform background;
    private bool up;
    private bool isChange;
    private bool isPicked;
    private float lastValue;
    /// <summary>
    /// Rate of change of the scroll bar value per second, measured between frames.
    /// </summary>
    private float verlocityScb;

	void Awake ()
    {
        lastValue = scrollBar.value;
        // The view height is captured before AutoResize changes it, so later resizes compare
        // against the original height.
        sizeOfView = scrollViewRect.rect.height;
        background = GetComponent<RectTransform>();        
	}
	
	void OnEnable () {
        AutoResize();
        
    }

	// Update is called once per frame
	void Update () {
        verlocityScb = (scrollBar.value - lastValue) / Time.deltaTime;
        lastValue = scrollBar.value;

        // A new press cancels any snap in progress, so dragging is not fought by the easing below.
        if (Input.GetMouseButtonDown(0))
            isPicked = false;
        if (Input.GetMouseButton(0))
        {
            // A zero speed keeps the last direction, so holding still does not reset it.
            if (verlocityScb != 0)
                up = verlocityScb > 0;
            return;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            isChange = true;
        }

        if (isChange && Mathf.Abs(verlocityScb) < 0.3f)
        {
            AutoPickItem();
        }

        if (isPicked)
        {
            // Lerp with a factor of 3 × deltaTime moves about that fraction of the remaining
            // distance each frame. This gives an ease-out that approaches the target without
            // landing exactly on it.
            rectContent.anchoredPosition = Vector3.Lerp(rectContent.anchoredPosition, targetPickting, 3 * Time.deltaTime);
        }

    }

    public void AutoPickItem()
    {
        if (isPicked)
            return;
        scrollView.StopMovement();
        // The value 1 is treated as the top end, so the first item is picked.
        if (scrollBar.value == 1)
        {
            PickItem(0);
            return;
        }           

        if (scrollBar.value == 0)
        {
            // At the bottom end, heights are subtracted from the view size from the last item
            // back. Example: a 300-high view with 100-high items 0 to 4 goes negative at item 1,
            // so item 2 is picked and items 2 to 4 fill the view.
            float sizeEmpty = sizeOfView;
            for (int i = itemOnContent.Length - 1; i >= 0; i--)
            {
                if (itemOnContent[i] == null)
                    continue;
                if (itemOnContent[i].gameObject.activeInHierarchy)
                    sizeEmpty -= itemOnContent[i].rect.height;
                if (sizeEmpty < 0)
                {
                    PickItem(i + 1);
                    return;
                }
            }

            PickItem(0);
            return;
        }

        // The offset falls inside some item. Scrolling up snaps back to that item's start.
        // Example: 100-high items at y 150 pick item 1 (y 100), while scrolling down picks item 2
        // (y 200).
        if(up)
        {
            if (scrollBar.value != 1)
            {
                float height = 0;
                for (int i = 0; i < itemOnContent.Length; i++)
                {
                    if (itemOnContent[i] == null)
                        continue;
                    height += itemOnContent[i].rect.height;
                    if (rectContent.anchoredPosition.y < height)
                    {
                        PickItem(i);
                        return;
                    }
                }
            }         
        }
        else
        {
            float height = 0f;
            for (int i = 0; i < itemOnContent.Length; i++)
            {
                if (itemOnContent[i] == null)
                    continue;
                height += itemOnContent[i].rect.height;
                if (rectContent.anchoredPosition.y < height)
                {
                    PickItem(i + 1);
                    return;
                }
            }
        }     
    }

    /// <summary>
    /// The target y is the summed height of the non-null items before index, and x stays unchanged.
    /// </summary>
    public void PickItem(int index)
    {
        float value = 0f;
        for (int i = 0; i < itemOnContent.Length; i++)
        {
            if (itemOnContent[i] == null)
                continue;
            if(i < index)
                value += itemOnContent[i].rect.height;
            else
                break;
        }

        targetPickting = new Vector3(rectContent.anchoredPosition.x, value);
        isPicked = true;
    }

    public void AutoResize()
    {
        // This is the height of the background around the scroll view. It is kept when both are
        // resized.
        float deltaHeight = background.rect.height - scrollViewRect.rect.height;

        Debug.Log("deltaHeight" + deltaHeight);
        float height = 0f;
        // Only leading active items count. The first inactive item ends the sum.
        for (int i = 0; i < itemOnContent.Length; i++)
        {
            if (itemOnContent[i] == null)
                continue;
            if (itemOnContent[i].gameObject.activeInHierarchy)
                height += itemOnContent[i].rect.height;
            else
                break;
        }

        // Short contents shrink the view to their height. Otherwise the view keeps its original
        // height from Awake.
        if (height < sizeOfView)
        {
                        
            background.sizeDelta = new Vector2(background.rect.width, height + deltaHeight);
            scrollViewRect.sizeDelta = new Vector2(scrollViewRect.rect.width, height);
        }
        else
        {
            background.sizeDelta = new Vector2(background.rect.width, sizeOfView + deltaHeight);
            scrollViewRect.sizeDelta = new Vector2(scrollViewRect.rect.width, sizeOfView);
        }
    }

    

}
