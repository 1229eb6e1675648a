/*
 * Tiles a raw image's texture across its rect: each frame, also in edit mode, the UV size becomes
 * the rect size divided by textureScale, so a 500 by 2000 rect with scale 1000 gets a UV size of
 * 0.5 by 2.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(RawImage))]
public class TeamplayTiledBackground : MonoBehaviour {
    RawImage background;
    public float textureScale = 1000;

    void Awake() {
        background = GetComponent<RawImage>();
    }

    void Update()
    {
        if (background == null) {
            background = GetComponent<RawImage>();
        }
        // The cast requires a RectTransform, so this component only works on UI objects; on a
        // plain Transform it throws.
        Rect bounds = ((RectTransform) transform).rect;
        float width = bounds.width / textureScale;
        float height = bounds.height / textureScale;
        Rect tempRect = background.uvRect;
        tempRect.height = height;
        tempRect.width = width;
        background.uvRect = tempRect;
    }
}
