/*
 * Runs a horizontal carousel that loops its cells by moving them from one end of the strip to the
 * other. AddItem parks items under OriginalItemStorage, and ReloadData then turns them into
 * CircularScrollItem_Behaviour clones inside Content. It also sets the scroll and focus limits,
 * starts centring the first item and destroys the parked originals. Drag events shift every clone
 * by the pointer delta. Each clone's Update then calls back into exitedFromLeft/Right, itemInFocus
 * and itemOutFocus to wrap, centre or anchor itself. ScrollingEnabled, CanDrag,
 * AutoRepositionEnabled and RepositionAfterDrag are shared with the clones and with the timing
 * coroutines, which switch them off and on.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;

public class CircularScroller_Behaviour : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public delegate void OnScrollBegan();
    private OnScrollBegan OnScrollBeganDelegate;

    public delegate void OnScrollEnded();
    private OnScrollEnded OnScrollEndedDelegate;

    /// <summary>
    /// CanDrag and ScrollingEnabled are cleared while a centring runs, then restored when it
    /// finishes or one second after the last guard call. Clearing AutoRepositionEnabled during a
    /// drag stops clones from claiming focus or snapping. Centring clears RepositionAfterDrag,
    /// which cancels the delayed re-centre after a drag.
    /// </summary>
    public bool ScrollingEnabled = true;
    public bool CanDrag = true;
    public bool AutoRepositionEnabled = true;
    public bool RepositionAfterDrag = true;

    public RectTransform Content;
    /// <summary>
    /// Cursor serves as a temporary parent for moveItems and goes back to zero after each move.
    /// Clones therefore measure their offset from it as plain Content x.
    /// </summary>
    public RectTransform Cursor;
    public RectTransform OriginalItemStorage;

    // Made with the scroller, so items can be added before its Start runs.
    private List<MonoBehaviour> originalItems = new List<MonoBehaviour>();
    private List<CircularScrollItem_Behaviour> visibleItems = new List<CircularScrollItem_Behaviour>();

    /// <summary>
    /// _currentItemIndex holds the last cell that was centred and is re-centred after a drag. The
    /// central cell is 700 wide, and the other cells are 450 wide and spaced 450 apart.
    /// </summary>
    private int _originalItemIndex;
    private int _currentItemIndex;
    private int _listRepetitions = 1;
    private int _centralItemSize = 700;
    private int _otherItemSize = 450;

    /// <summary>
    /// ReloadData fills these from the cell count. With 5 cells the strip is 450×4+700 = 2500 wide,
    /// so the scrolling limits are ±1251 and the focus limits are ±224.
    /// </summary>
    [System.Serializable]
    public struct ScrollerParameters
    {
        public int leftScrollingLimit;
        public int rightScrollingLimit;
        public int leftFocusLimit;
        public int rightFocusLimit;
    }
    public ScrollerParameters ScrollerParams;

    Coroutine ScrollingRoutine;
    Coroutine ScrollingGuardRoutine;

    void Start()
    {
        Debug.Log("Start Scroller");
    }

    void Update()
    {
    }

    /// <summary>
    /// newItem must carry an ICircularScrollable component, because that component is what gets
    /// stored. The item waits, reset to unit scale at the origin, until ReloadData clones it.
    /// </summary>
    public void AddItem(GameObject newItem, CircularScrollItem_Behaviour.OnScrollItemFocusGained OnFocusGainedDelegate, CircularScrollItem_Behaviour.OnScrollItemFocusLost OnFocusLostDelegate)
    {
        Debug.Log("AddItem");
        // we piggy back on originalItems collection from the ICircularScrollable
        newItem.transform.SetParent(OriginalItemStorage.transform);
        newItem.GetComponent<RectTransform>().localScale = Vector3.one;
        newItem.GetComponent<RectTransform>().localPosition = Vector3.zero;

        originalItems.Add((MonoBehaviour)newItem.GetComponent<ICircularScrollable>());
    }

    /// <summary>
    /// Destroys the clones of an earlier load, clones the stored items _listRepetitions times into
    /// Content, lays them out at 450 spacing around the start index, then destroys the originals.
    /// Needs at least one item added with AddItem, because originalItems[0] is read.
    /// </summary>
    public void ReloadData(int initFromPosition = 0)
    {
        Debug.Log("ReloadData");
        ScrollingEnabled = false;
        foreach(CircularScrollItem_Behaviour item in visibleItems) {
            Destroy(item.gameObject);
        }
        visibleItems = new List<CircularScrollItem_Behaviour>();

        // With one repetition the start block is 0, so _originalItemIndex equals initFromPosition.
        // With three repetitions of 4 items and a start of 1, the index is 1×4+1 = 5.
        int leftCentralIndex = (int)System.Math.Floor(_listRepetitions / 2d) ;

        _originalItemIndex = leftCentralIndex * originalItems.Count + initFromPosition;

        // full items
        for (int i = 0; i < originalItems.Count * _listRepetitions; i++) {
            Vector3 newPos = Vector3.zero;
            Vector2 size = originalItems[0].GetComponent<RectTransform>().sizeDelta;
            size.x = _otherItemSize;

            if(i != _originalItemIndex) {
                // Cells sit 450 apart around the start cell. With start 1, cell 0 goes to -450,
                // cell 1 to 0 and cell 3 to 450+1×450 = 900.
                float offset = _otherItemSize + (Mathf.Abs(_originalItemIndex - i) - 1) * _otherItemSize;
                if(i < _originalItemIndex) {
                    offset = offset * -1;
                }
                newPos.x = offset;
            }
            //	instantiate here

            GameObject instantiatedItem = Instantiate(originalItems[i % originalItems.Count].gameObject);
            instantiatedItem.transform.SetParent(Content.transform);
            instantiatedItem.name = i.ToString() + " - " + originalItems[i % originalItems.Count].gameObject.name;

            instantiatedItem.GetComponent<RectTransform>().localPosition = newPos;
		    instantiatedItem.GetComponent<RectTransform>().sizeDelta = size;
		    instantiatedItem.GetComponent<RectTransform>().localScale = Vector3.one;

            // Every clone gets an item behaviour that is linked back to this scroller and given
            // its global index, which exitedFromLeft/Right use to find its neighbours.
            if(instantiatedItem.GetComponent<CircularScrollItem_Behaviour>() == null) {
                instantiatedItem.AddComponent<CircularScrollItem_Behaviour>();
            }
            instantiatedItem.GetComponent<CircularScrollItem_Behaviour>().scroller = this;
            instantiatedItem.GetComponent<CircularScrollItem_Behaviour>().OnScrollItemFocusGainedDelegate = instantiatedItem.GetComponent<ICircularScrollable>().onFocusGained;
            instantiatedItem.GetComponent<CircularScrollItem_Behaviour>().OnScrollItemFocusLostDelegate = instantiatedItem.GetComponent<ICircularScrollable>().onFocusLost;
            instantiatedItem.GetComponent<CircularScrollItem_Behaviour>().indexInScroller = i;

            visibleItems.Add(instantiatedItem.GetComponent<CircularScrollItem_Behaviour>());
		}

        // Half the strip width plus one, so a cell wraps only once it is fully past the last slot
        // on either side.
        ScrollerParams.leftScrollingLimit = -(_otherItemSize * (visibleItems.Count - 1) + _centralItemSize) / 2 - 1;
        ScrollerParams.rightScrollingLimit = (_otherItemSize * (visibleItems.Count - 1) + _centralItemSize) / 2 + 1;
        ScrollerParams.leftFocusLimit = -_otherItemSize/2 + 1;
        ScrollerParams.rightFocusLimit = _otherItemSize / 2 - 1;

		// Started directly rather than through scrollToItem, so it runs even when the start cell
		// is already at x = 0, and ScrollingRoutine does not track it.
		StartCoroutine(ScrollToItemCoroutine(visibleItems[_originalItemIndex]));
	
        // destroy the original items
        foreach(MonoBehaviour item in originalItems) {
            Destroy(item.gameObject);
        }
        originalItems.Clear();
    }

    /// <summary>
    /// A drag that begins while CanDrag is set turns off auto-repositioning so clones only move,
    /// and marks a re-centre as wanted once the drag ends.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData) {
        Debug.Log("------- OnBeginDrag - " + CanDrag.ToString());
        if(CanDrag) {
            AutoRepositionEnabled = false;
            RepositionAfterDrag = true;
        }
        SetScrollingGuard();
	}

    public void OnDrag(PointerEventData eventData) {
        Debug.Log("OnDrag - " + CanDrag.ToString());
        // Only horizontal pointer movement shifts the cells. Drags are ignored while a centring
        // has CanDrag cleared.
        float deltaMouse = eventData.delta.x;
        if(deltaMouse != 0 && CanDrag) {
            moveItems(deltaMouse);
        }
    }

    public void OnEndDrag(PointerEventData eventData) {
        Debug.Log("OnEndDrag ----------------------------------------------------------------------------------");
        // Blocks new drags until the guard or a centring restores them. It re-enables
        // auto-repositioning and lets every clone settle focus and anchoring once. Needs
        // visibleItems filled by ReloadData, because _currentItemIndex indexes it.
        CanDrag = false;
        AutoRepositionEnabled = true;

        for (int i = 0; i < visibleItems.Count; i++) {
            visibleItems[i].CheckPosition();
        }
        StartCoroutine(CheckRepositionAfterDrag(visibleItems[_currentItemIndex]));
        SetScrollingGuard();
    }

    /// <summary>
    /// If no centring has started within 0.2 s, for example because a clone claimed focus, the
    /// previously centred cell is brought back to the middle.
    /// </summary>
    IEnumerator CheckRepositionAfterDrag(CircularScrollItem_Behaviour item) {
        yield return new WaitForSeconds(0.2f);
        if(RepositionAfterDrag) {
            Debug.Log("Repositioning After Drag");
            scrollToItem(item);
        }
    }

    /// <summary>
    /// Each clone is moved under Cursor, Cursor is shifted, and each clone goes back to Content.
    /// SetParent keeps world positions by default, so every clone ends up displaced by x_offset.
    /// Cursor is then reset to zero so offsets measured from it stay equal to Content x.
    /// </summary>
    private void moveItems(float x_offset) {
        Vector3 movement = new Vector3(x_offset, 0, 0);

        for(int i = 0; i < visibleItems.Count; i++) {
            visibleItems[i].transform.SetParent(Cursor.transform);
        }

        RectTransform rectCursor = Cursor.GetComponent<RectTransform>();

        rectCursor.localPosition = rectCursor.localPosition + movement;

        for(int i = 0; i < visibleItems.Count; i++) {
            visibleItems[i].transform.SetParent(Content.transform);
        }
		Cursor.GetComponent<RectTransform>().localPosition = Vector3.zero;
    }

    /// <summary>
    /// A cell leaving on the left rejoins on the right, next to its predecessor in index order,
    /// which wraps from 0 to the last index. With 5 cells, cell 0 is placed on the right edge of
    /// cell 4. Its running tweens are paused and it ends as the last sibling.
    /// </summary>
    public void exitedFromLeft(CircularScrollItem_Behaviour item) {
        item.transform.SetAsFirstSibling();

        int newIndex = item.indexInScroller - 1;
        if (newIndex < 0)
        {
            newIndex = visibleItems.Count - 1;
        }

        item.GetComponent<RectTransform>().DOPause();
        item.transform.SetAsLastSibling();

        item.AnchoredItem = visibleItems[newIndex];
        item.SideToAnchor = CircularScrollItem_Behaviour.AnchorSide.Right;
        item.AnchorToItem();

    }

    /// <summary>
    /// The mirror case: a cell leaving on the right is placed on the left edge of its successor, so
    /// with 5 cells, cell 4 sits before cell 0.
    /// </summary>
    public void exitedFromRight(CircularScrollItem_Behaviour item) {
        item.transform.SetAsFirstSibling();

        int newIndex = (item.indexInScroller + 1) % visibleItems.Count;

        item.GetComponent<RectTransform>().DOPause();
        item.transform.SetAsLastSibling();

        item.AnchoredItem = visibleItems[newIndex];
        item.SideToAnchor = CircularScrollItem_Behaviour.AnchorSide.Left;
        item.AnchorToItem();
    }

    private void StopAll() {
        for(int i = 0; i < visibleItems.Count; i++) {
            visibleItems[i].GetComponent<RectTransform>().DOPause();
        }
    }

    /// <summary>
    /// Each call restarts the one-second timer, so scrolling and dragging come back one second
    /// after the most recent call.
    /// </summary>
    private void SetScrollingGuard() {
        if(ScrollingGuardRoutine != null) {
            StopCoroutine(ScrollingGuardRoutine);
        }
        ScrollingGuardRoutine = StartCoroutine(GrantScrolling());
    }

    IEnumerator GrantScrolling() {
		yield return new WaitForSeconds(1);
        ScrollingEnabled = true;
        CanDrag = true;
    }

    public void scrollToItem(CircularScrollItem_Behaviour item) {
		// A cell already at x = 0 only re-enables scrolling. Otherwise the running centring is
		// stopped, all tweens are paused and a new centring starts.
		if (item.GetComponent<RectTransform>().localPosition.x != 0)
		{
			if (ScrollingRoutine != null)
			{
				StopCoroutine(ScrollingRoutine);
			}
			StopAll();
			ScrollingRoutine = StartCoroutine(ScrollToItemCoroutine(item));
		}
		else
		{
			ScrollingEnabled = true;
			CanDrag = true;
		}
    }

    /// <summary>
    /// Blocks input, cancels any pending post-drag re-centre and records the target as current. It
    /// then tweens the target to the middle and to 700 wide over half a second, while the other
    /// cells are sent to fixed slots around it.
    /// </summary>
    IEnumerator ScrollToItemCoroutine(CircularScrollItem_Behaviour item) {
		ScrollingEnabled = false;
        RepositionAfterDrag = false;
        CanDrag = false;
        SetScrollingGuard();
		_currentItemIndex = item.indexInScroller;
		
		item.transform.SetAsLastSibling();
        item.AnchoredItem = null;

        // Every cell gets a tween shifted by minus the target's x, so the target heads to 0.
        float x_offset = -1*item.GetComponent<RectTransform>().localPosition.x;
        for(int i = 0; i < visibleItems.Count; i++) {
            visibleItems[i].GetComponent<RectTransform>().DOLocalMoveX(visibleItems[i].GetComponent<RectTransform>().localPosition.x + x_offset, 0.5f, false).SetEase(Ease.InOutCubic);
        }

        Vector2 size = item.GetComponent<RectTransform>().sizeDelta;
        size.x = _centralItemSize;
        item.GetComponent<RectTransform>().DOSizeDelta(size, 0.5f, false).SetEase(Ease.InOutCubic);

        Debug.Log(item.gameObject.name + " to size " + size.x.ToString());

        // Slots are chosen from the positions before any tween moves, counting distance around the
        // loop. With 5 cells and cell 1 centred, cell 0 goes to -(350+225) = -575, cell 4 on the
        // left to -(575+450) = -1025, and cell 3 on the right to 1025.
        for(int i = 0; i < visibleItems.Count; i++) {
            if(visibleItems[i].GetComponent<RectTransform>().localPosition.x < item.GetComponent<RectTransform>().localPosition.x) {
                float newPos = 0;
                if (_currentItemIndex > i)
                {
                    newPos = _centralItemSize / 2 + _otherItemSize / 2 + (Mathf.Abs(_currentItemIndex - i) - 1) * _otherItemSize;

                }
                else if(_currentItemIndex < i)
                {
                    newPos = _centralItemSize / 2 + _otherItemSize / 2 + (Mathf.Abs(_currentItemIndex + (visibleItems.Count - i)) - 1) * _otherItemSize;
                }

                newPos *= -1;
                visibleItems[i].GetComponent<RectTransform>().DOLocalMoveX(newPos, 0.5f, false).SetEase(Ease.InOutCubic);

                size.x = _otherItemSize;
                visibleItems[i].GetComponent<RectTransform>().DOSizeDelta(size, 0.5f, false).SetEase(Ease.InOutCubic);
            } else if(visibleItems[i].GetComponent<RectTransform>().localPosition.x > item.GetComponent<RectTransform>().localPosition.x) {
                float newPos = 0;
                if (_currentItemIndex < i)
                {
                    newPos = _centralItemSize / 2 + _otherItemSize / 2 + (Mathf.Abs(i - _currentItemIndex) - 1) * _otherItemSize;
                }
                else if (_currentItemIndex > i)
                {
                    newPos = _centralItemSize / 2 + _otherItemSize / 2 + (Mathf.Abs(i + (visibleItems.Count - _currentItemIndex)) - 1) * _otherItemSize;
                }

                visibleItems[i].GetComponent<RectTransform>().DOLocalMoveX(newPos, 0.5f, false).SetEase(Ease.InOutCubic);

                size.x = _otherItemSize;
                visibleItems[i].GetComponent<RectTransform>().DOSizeDelta(size, 0.5f, false).SetEase(Ease.InOutCubic);
            }
        }

        // The wait matches the 0.5 s tween length, so input is re-enabled only after the cells
        // arrive.
        yield return new WaitForSeconds(0.5f);

        ScrollingEnabled = true;
        CanDrag = true;

		yield break;
    }

    /// <summary>
    /// A cell entering the focus range is centred.
    /// </summary>
    public void itemInFocus(CircularScrollItem_Behaviour item) {
		scrollToItem(item);
    }

    /// <summary>
    /// Anchors a cell that has left focus beside its index neighbour on the side it drifted to: the
    /// predecessor's right edge if x &gt; 0, the successor's left edge if x &lt; 0. A cell at
    /// exactly 0 keeps its anchor. The cell's own Update applies the anchor once it stops moving.
    /// </summary>
    public void itemOutFocus(CircularScrollItem_Behaviour item) {
		if(item.GetComponent<RectTransform>().localPosition.x > 0) {
			int newIndex = item.indexInScroller - 1;
            if (newIndex < 0)
            {
                newIndex = visibleItems.Count - 1;
            }

            item.AnchoredItem = visibleItems[newIndex];
            item.SideToAnchor = CircularScrollItem_Behaviour.AnchorSide.Right;
        } else if(item.GetComponent<RectTransform>().localPosition.x < 0) {
			int newIndex = (item.indexInScroller + 1) % visibleItems.Count;

            item.AnchoredItem = visibleItems[newIndex];
            item.SideToAnchor = CircularScrollItem_Behaviour.AnchorSide.Left;
        }
	}
}
