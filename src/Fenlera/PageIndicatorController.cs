/*
 * Builds a row of dot images under this transform, one per page, and swaps their sprites so that
 * only the dot at the active page index shows the active sprite. Awake builds the dots from the
 * serialized count and OnEnable marks page 0, so SetActivePage relies on Init having run first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenlera {
    /// <summary>
    /// Dots displaying the current page of a paging scroll viem.
    /// </summary>
    public class PageIndicatorController : MonoBehaviour {
        public Sprite indicatorSpriteDefault;
        public Sprite indicatorSpriteActive;
        public int indicatorSize;
        public int padding;
        [SerializeField]
        private int pageCount = 5;

        private Image[] indicators;

        void Awake() {
            Init(pageCount);
        }

        void OnEnable() {
            SetActivePage(0);
        }

        /// <summary>
        /// Creates one child GameObject per page with a RectTransform and an Image. The argument
        /// also overwrites the serialized pageCount, so GetOffset and SetActivePage work from the
        /// same count.
        /// </summary>
        void Init(int pageCount) {
            indicators = new Image[pageCount];
            this.pageCount = pageCount;
            for (int i = 0; i < pageCount; i++) {
                GameObject gameObject = new GameObject();
                RectTransform rect = gameObject.AddComponent<RectTransform>();
                Image image = gameObject.AddComponent<Image>();
                image.sprite = indicatorSpriteDefault;

                rect.SetParent(transform, false);
                rect.position = Vector3.zero;
                rect.localPosition = new Vector3(GetOffset(i), 0, 0);
                rect.sizeDelta = new Vector2(indicatorSize, indicatorSize);
                indicators[i] = image;
            }
        }

        /// <summary>
        /// Places each dot's center measured from the left end of a span of
        /// pageCount*(indicatorSize+padding) that is centered on zero. Example: 5 pages, size 20,
        /// padding 10 give firstIndex -75, so index 0 sits at -65 and index 4 at 55.
        /// </summary>
        private float GetOffset(int index) {
            float firstIndex = -(pageCount * (indicatorSize + padding) / 2f);
            float indexOffset = index * indicatorSize;
            return firstIndex + indexOffset + indicatorSize / 2 + padding * index;
        }

        /// <summary>
        /// An activePage outside 0..pageCount-1, such as -1, leaves every dot on the default
        /// sprite.
        /// </summary>
        public void SetActivePage(int activePage) {
            for (int i = 0; i < pageCount; i++) {
                Image indicator = indicators[i];
                if (i == activePage)
                    indicator.sprite = indicatorSpriteActive;
                else
                    indicator.sprite = indicatorSpriteDefault;
            }
        }
    }
}
