/*
 * Turns a Button into one cell of a looping horizontal scroller and drives it from its own Update.
 * Each frame it measures its x offset from the scroller's Cursor and compares it with last
 * frame's. While the offset changes, it hands the cell back to the scroller once it passes a
 * scrolling limit, and drops focus once it leaves the focus range. Once it stops, it claims focus,
 * re-centres itself or snaps against its anchored neighbour. The scroller's ScrollerParams and
 * AutoRepositionEnabled steer every choice, and CheckPosition runs the same checks once when the
 * scroller asks.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(Button))]
public class CircularScrollItem_Behaviour : MonoBehaviour {
	/// <summary>
	/// Called with no arguments when this cell gains or loses focus; ReloadData fills them from the
	/// clone's ICircularScrollable component.
	/// </summary>
	public OnScrollItemFocusGained OnScrollItemFocusGainedDelegate;
	public OnScrollItemFocusLost OnScrollItemFocusLostDelegate;

	private OnScrollItemEnteredFocusArea OnScrollItemEnteredFocusAreaDelegate;
	private OnScrollItemExitedFocusArea OnScrollItemExitedFocusAreaDelegate;

	/// <summary>
	/// The neighbour that AnchorToItem places this cell against, and on which side. The scroller
	/// sets both when the cell wraps or loses focus, and clears AnchoredItem when it centres the
	/// cell.
	/// </summary>
	public CircularScrollItem_Behaviour AnchoredItem;
	public AnchorSide SideToAnchor = AnchorSide.Left;

	public CircularScroller_Behaviour scroller;
	public int indexInScroller;

	private bool isInFocus = false;
	private bool _checkAnchor = true;

	/// <summary>
	/// Any value at or below -10000 means "not yet measured", so the first Update seeds it from the
	/// real offset instead of comparing against it.
	/// </summary>
	private float lastXposition = -10000f;

	/// <summary>
	/// Until the cell is centred, a click asks the scroller to bring this cell to the middle.
	/// </summary>
	void Start() {
		GetComponent<Button>().onClick.RemoveAllListeners();
		GetComponent<Button>().onClick.AddListener(()=> {
			scroller.scrollToItem(this);
		});
	}
	
	void Update() {
		if(scroller != null) {
			float cursor_x_location = scroller.Cursor.GetComponent<RectTransform>().localPosition.x;

			// Seeding here makes the first frame compare equal, so it takes the stationary branch
			// below.
			if(lastXposition <= -10000f) {
				lastXposition = this.GetComponent<RectTransform>().localPosition.x - cursor_x_location;
			}
			// An offset that differs from last frame's means the cell is moving. An equal offset
			// means it has come to rest.
			if(this.GetComponent<RectTransform>().localPosition.x - cursor_x_location != lastXposition) {

				lastXposition = this.GetComponent<RectTransform>().localPosition.x - cursor_x_location;
				_checkAnchor = true;
				
				// With five cells the limits are ±1251, so a cell whose offset drops below -1251
				// is moved by the scroller to the far end of the strip.
				if(lastXposition < this.scroller.ScrollerParams.leftScrollingLimit) {
					scroller.exitedFromLeft(this);
				} else if(lastXposition > this.scroller.ScrollerParams.rightScrollingLimit) {
					scroller.exitedFromRight(this);
				}

				if(scroller.AutoRepositionEnabled) {
					//check if its out of focus
					if(isInFocus && (lastXposition < this.scroller.ScrollerParams.leftFocusLimit || lastXposition > this.scroller.ScrollerParams.rightFocusLimit)) {
						GetComponent<Button>().onClick.RemoveAllListeners();
						GetComponent<Button>().onClick.AddListener(()=> {
							scroller.scrollToItem(this);
						});
						isInFocus = false;
						scroller.itemOutFocus(this);
						if(OnScrollItemFocusLostDelegate != null) {
							OnScrollItemFocusLostDelegate();
						}
					}
				}
			} else {
				if(scroller.AutoRepositionEnabled) {
					//check if its in focus
					if(!isInFocus && (lastXposition > this.scroller.ScrollerParams.leftFocusLimit && lastXposition < this.scroller.ScrollerParams.rightFocusLimit)) {
						scroller.itemInFocus(this);	
						isInFocus = true;
						if(OnScrollItemFocusGainedDelegate != null) {
							OnScrollItemFocusGainedDelegate();
						}
					}
					else if (isInFocus && (lastXposition > this.scroller.ScrollerParams.leftFocusLimit && lastXposition < this.scroller.ScrollerParams.rightFocusLimit) && (lastXposition >= 0.1f || lastXposition <= -0.1f))
                    {
                        // A focused cell that rests 0.1 or more from the centre is centred again,
                        // for example one left at x = 3 by a drag.
                        scroller.scrollToItem(this);
					} else if(_checkAnchor) {
						// A resting cell outside the focus range snaps edge-to-edge against its
						// anchored neighbour, if it has one.
						AnchorToItem();
					}
				}
			}
			lastXposition = this.GetComponent<RectTransform>().localPosition.x - cursor_x_location;
		}
	}

    /// <summary>
    /// Runs once per cell when a drag ends. It works on the offset from the last Update, not a
    /// fresh one, and checks focus loss even without AutoRepositionEnabled. After that it runs the
    /// wrap check and the same resting-state logic as Update, then stores the current offset.
    /// </summary>
    public void CheckPosition() {
		float cursor_x_location = scroller.Cursor.GetComponent<RectTransform>().localPosition.x;
        
        if(isInFocus) {
            if((lastXposition < this.scroller.ScrollerParams.leftFocusLimit || lastXposition > this.scroller.ScrollerParams.rightFocusLimit)) {
                GetComponent<Button>().onClick.RemoveAllListeners();
                GetComponent<Button>().onClick.AddListener(()=> {
                    scroller.scrollToItem(this);
                });
                isInFocus = false;
                scroller.itemOutFocus(this);
                if(OnScrollItemFocusLostDelegate != null) {
                    OnScrollItemFocusLostDelegate();
                }
            }
        }
        if(lastXposition < this.scroller.ScrollerParams.leftScrollingLimit) {
            scroller.exitedFromLeft(this);
        } else if(lastXposition > this.scroller.ScrollerParams.rightScrollingLimit) {
            scroller.exitedFromRight(this);
        }

        if(scroller.AutoRepositionEnabled) {
            //	check if its in focus
			if(!isInFocus && (lastXposition > this.scroller.ScrollerParams.leftFocusLimit && lastXposition < this.scroller.ScrollerParams.rightFocusLimit)) {
                scroller.itemInFocus(this);	
                isInFocus = true;
                if(OnScrollItemFocusGainedDelegate != null) {
                    OnScrollItemFocusGainedDelegate();
                }
            } else if(isInFocus && (lastXposition > this.scroller.ScrollerParams.leftFocusLimit && lastXposition < this.scroller.ScrollerParams.rightFocusLimit) && (lastXposition >= 0.1f || lastXposition <= -0.1f)) {
				scroller.scrollToItem(this);
				//	reposition in center anyway
			}
            else if(_checkAnchor) {
				AnchorToItem();
			}

        }
        lastXposition = this.GetComponent<RectTransform>().localPosition.x - cursor_x_location;
	}

    public enum AnchorSide {
        Left,
        Right
    }

    /// <summary>
    /// Moves only x so that the two cells touch. Example: the neighbour is at 0 and 700 wide, this
    /// cell is 450 wide, and the side is Left, so x = 0 - 350 - 225 = -575. With Right it is +575.
    /// Nothing happens when no neighbour is set.
    /// </summary>
    public void AnchorToItem() {
        if(AnchoredItem != null) {
            Vector3 newpos = GetComponent<RectTransform>().localPosition;
            switch(SideToAnchor) {
                case AnchorSide.Left :
                    newpos.x = AnchoredItem.GetComponent<RectTransform>().localPosition.x - AnchoredItem.GetComponent<RectTransform>().sizeDelta.x / 2f - this.GetComponent<RectTransform>().sizeDelta.x / 2f;
                    break;
                case AnchorSide.Right :
                    newpos.x = AnchoredItem.GetComponent<RectTransform>().localPosition.x + AnchoredItem.GetComponent<RectTransform>().sizeDelta.x / 2f + this.GetComponent<RectTransform>().sizeDelta.x / 2f;
                    break;
            }
			this.GetComponent<RectTransform>().localPosition = newpos;
        }
    }

    public delegate void OnScrollItemEnteredFocusArea(CircularScrollItem_Behaviour item);
    public delegate void OnScrollItemExitedFocusArea(CircularScrollItem_Behaviour item);
    public delegate void OnScrollItemFocusGained();
    public delegate void OnScrollItemFocusLost();
}
