/*
 * Turns a ScrollRect into a paging view. The ScrollRect's own inertia and clamping are switched
 * off, pointer events choose a whole page to settle on, and a coroutine eases the content toward
 * it. Awake caches the ScrollRect and Start measures the page size and the page count, so
 * PointerDown and PointerUp must be wired as event callbacks and work only after Start. The
 * pointer handlers, GoToPage and NextPage all share currentPage, and PageChanged reports page
 * changes to listeners.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fenlera {
    /// <summary>
    /// Horizontal scroll view with fixed paging, for smooth full screen pagination. Include the component in your ScrollRect and set up the callbacks.
    /// </summary>
    public class PagingScrollView : MonoBehaviour {
        /// <summary>
        /// The size of pages size in the ScrollView, normally this is the size of the parent object. If page size is 0, the size of the parent rect transform will be used.
        /// </summary>
        public Vector2 pageSize;
        /// <summary>
        /// The time it takes to snap to a new page.
        /// </summary>
        [Range(0, 1)]
        public float snapDuration = 0.25f;
        /// <summary>
        /// Current page of the ScrollView.
        /// </summary>
        [HideInInspector]
        public int currentPage;
        /// <summary>
        /// Total pages of the ScrollView.
        /// </summary>
        [HideInInspector]
        public int pages;

        /// <summary>
        /// Pointer travel in pixels below which a release counts as a tap rather than a drag.
        /// </summary>
        private float scrollClickDistance = 20;
        /// <summary>
        /// Drag speed threshold in pixels per DateTime tick. With 10,000,000 ticks per second this
        /// equals 200 pixels per second.
        /// </summary>
        private float swipeVelocity = 0.000020f;

        private ScrollRect scrollRect;

        private bool horizontal;
        private bool vertical;

        private Vector3 startMouse;
        private long startTime;

        /// <summary>
        /// Invoked when current page of the ScrollView has changed.
        /// </summary>
        public event Action<int> PageChanged;

        void Awake() {
            scrollRect = GetComponent<ScrollRect>();
        }

        public void Start() {
            // Unrestricted movement and no inertia keep the ScrollRect from moving the content on
            // its own after release, so only SnapToPosition and GoToPage settle it.
            this.scrollRect.movementType = ScrollRect.MovementType.Unrestricted;
            this.scrollRect.inertia = false;
            this.scrollRect.content.localPosition = Vector3.zero;
            this.horizontal = this.scrollRect.horizontal;
            this.vertical = this.scrollRect.vertical;

            currentPage = 0;
            // The page width always comes from this object's rect and replaces any inspector
            // value. The height stays as set.
            pageSize = new Vector2(((RectTransform)transform).rect.width, pageSize.y);
            // Example: content 2400 wide with 800-wide pages gives 3 pages. The count uses widths
            // only, also when scrolling vertically.
            pages = (int)Mathf.Round(scrollRect.content.sizeDelta.x / pageSize.x);

            if (this.horizontal && this.vertical)
                Debug.LogWarning("ScrollRect has both horizontal and vertical scrolling enabled. Please pick one!");
        }

        void OnDisable() {
            // Removes every PageChanged subscriber, so listeners must subscribe again after the
            // object is re-enabled.
            PageChanged = null;
        }

        void OnEnable() {

        }

        #region UI update events

        public void ScrollRectChanged(Vector2 position) {
        }

        /// <summary>
        /// Records where and when the press started for PointerUp. It also stops a running snap, so
        /// the user can grab the content mid-animation.
        /// </summary>
        public void PointerDown(BaseEventData data) {
            Debug.Log("Pointer down");
            startMouse = Input.mousePosition;
            startTime = DateTime.Now.Ticks;
            StopAllCoroutines();
        }

        public void PointerUp(BaseEventData data) {
            Vector2 position = scrollRect.content.localPosition;
            Vector2 targetLocation = Vector3.zero;

            // Distance is in screen pixels and time in 100-nanosecond ticks, so dragVelocity is in
            // pixels per tick.
            float dragDistance = Vector3.Distance(startMouse, Input.mousePosition);
            long dragTime = (DateTime.Now.Ticks - startTime);
            float dragVelocity = dragDistance / dragTime;
            Debug.Log("Pointer UP " + dragDistance + " page " + pages);

            //check to see if it was a click
            if (dragDistance < scrollClickDistance) {
                // A tap advances one page. On the last page GoToPage clamps and changes nothing,
                // so the content snaps back to the current page instead.
                int previousPage = currentPage;
                NextPage();
                if (currentPage == previousPage) {
                    if (horizontal)
                        targetLocation.x = -pageSize.x * currentPage;
                    else if (vertical)
                        targetLocation.y = -pageSize.y * currentPage;
                    StopAllCoroutines();
                    StartCoroutine(SnapToPosition(targetLocation));
                }
            } else {
                // A fast drag moves exactly one page against the drag direction, so dragging left
                // (negative x) raises currentPage. The result is then clamped to 0..pages-1.
                if (dragVelocity > swipeVelocity) {
                    Vector3 moveVector = Input.mousePosition - startMouse;
                    if (horizontal) {
                        currentPage -= System.Math.Sign(moveVector.x);
                        currentPage = Mathf.Min(pages - 1, currentPage);
                        currentPage = Mathf.Max(0, currentPage);
                        targetLocation.x = -pageSize.x * currentPage;
                    } else if (vertical) {
                        currentPage -= System.Math.Sign(moveVector.y);
                        currentPage = Mathf.Min(pages - 1, currentPage);
                        currentPage = Mathf.Max(0, currentPage);
                        targetLocation.y = -pageSize.y * currentPage;
                    }
                } else {
                    // A slow drag settles on the page nearest to where the content was left.
                    // Example: pages 800 wide and content at x -1300 give 1.625, which rounds to
                    // page 2 with target -1600.
                    if (horizontal) {
                        currentPage = Mathf.Clamp(Mathf.RoundToInt(-position.x / pageSize.x), 0, pages - 1);
                        targetLocation.x = -pageSize.x * currentPage;
                    } else if (vertical) {
                        currentPage = Mathf.Clamp(Mathf.RoundToInt(-position.y / pageSize.y), 0, pages - 1);
                        targetLocation.y = -pageSize.y * currentPage;
                    }
                }
                StopAllCoroutines();
                StartCoroutine(SnapToPosition(targetLocation));

                // Fires after every drag release, even when the page stays the same.
                if (PageChanged != null)
                    PageChanged(currentPage);
            }
        }

        #endregion

        /// <summary>
        /// Clamps page into 0..pages-1, giving 0 when pages is 0. When the clamped page is already
        /// current it does nothing, not even fire PageChanged. Without animation the content jumps
        /// straight to the target.
        /// </summary>
        public void GoToPage(int page, bool animated = false) {
            Vector3 targetLocation = Vector3.zero;
            page = Mathf.Min(pages - 1, page);
            page = Mathf.Max(0, page);
            if (page != currentPage) {
                currentPage = page;
                if (horizontal)
                    targetLocation.x = -pageSize.x * currentPage;
                else if (vertical)
                    targetLocation.y = -pageSize.y * currentPage;

                StopAllCoroutines();
                if (animated)
                    StartCoroutine(SnapToPosition(targetLocation));
                else {
                    scrollRect.content.localPosition = targetLocation;
                }

                if (PageChanged != null)
                    PageChanged(currentPage);
            }
        }

        public void NextPage() {
            GoToPage(currentPage + 1, true);
        }

        /// <summary>
        /// Eases one axis from the content's current position to the target over snapDuration, one
        /// step per frame; when horizontal is false it uses y. The final assignment lands exactly
        /// on the target, because the loop's last time can pass snapDuration, and it zeroes the
        /// other axis.
        /// </summary>
        IEnumerator SnapToPosition(Vector3 targetPosition) {
            AnimationCurve animationCurvle = horizontal ?
                AnimationCurve.EaseInOut(0, scrollRect.content.localPosition.x, snapDuration, targetPosition.x) :
                AnimationCurve.EaseInOut(0, scrollRect.content.localPosition.y, snapDuration, targetPosition.y);
            float time = 0;
            while (time < snapDuration) {
                time += Time.deltaTime;
                float pos = animationCurvle.Evaluate(time);
                scrollRect.content.localPosition = horizontal ? new Vector3(pos, 0, 0) : new Vector3(0, pos, 0);
                yield return null;
            }
            scrollRect.content.localPosition = horizontal ? new Vector3(targetPosition.x, 0, 0) : new Vector3(0, targetPosition.y, 0);
        }
    }
}
