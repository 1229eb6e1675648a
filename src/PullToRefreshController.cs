/*
 * Turns the end of a drag into a refresh request: if the cell is idle and was pulled past its
 * threshold, it is marked as refreshing and subscribers are notified.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class PullToRefreshController : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// You will place this script in the content of the Scroll View.
    /// </summary>
    public PullToRefreshCell pullToRefreshCell;

    public delegate void PullToRefreshActivated();
    public event PullToRefreshActivated pullToRefreshActivated;

    public void OnBeginDrag(PointerEventData data)
    {
    }

    public void OnEndDrag(PointerEventData data)
    {
        // The refreshing check makes a drag during a refresh fire nothing.
        if(!pullToRefreshCell.refreshing && pullToRefreshCell.ShouldRefreshOnEndDrag())
        {
            pullToRefreshCell.refreshing = true;

            if(pullToRefreshActivated != null)
                pullToRefreshActivated();
        }
    }

    /// <summary>
    /// Call this when the refresh ends, or OnEndDrag never fires the event again.
    /// </summary>
    public void ResetRefresh()
    {
        pullToRefreshCell.refreshing = false;
    }
}
