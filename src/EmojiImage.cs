/*
 * Plays an emoji's sprite frames on a UI Image and reports clicks to registered listeners.
 * Assigning emoji swaps the sprite list, which may pick a start frame and then sets IsPlaying.
 * IsPlaying shows a single sprite directly or restarts the PlayerAnimate coroutine, which advances
 * CurFrame and waits between frames. OnEnable restarts playback because Unity stops coroutines
 * when the object is deactivated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[Serializable]
[ExecuteInEditMode]
[RequireComponent(typeof(Image))]
[AddComponentMenu("UI/Effects/EmojiImage")]
public class EmojiImage : MonoBehaviour, IPointerClickHandler {

    static Texture2D alphaTexture;
    [Tooltip("Sprite's playSpeed, more large more slowly")]
    public float framesPerSecond = 10f;
    [Tooltip("if synchroPlay is true, sprite will play at first frame, or it will play at random frame")]
    public bool synchroPlay;
    public bool autoPlay = true;
    private int curFrame;
    bool isPlaying = true;
    private Image image;

    List<Sprite> _sprites;
    Emoji _emoji;
    public Emoji emoji {
        get {
            return _emoji;
        }
        set {
            _emoji = value;
            if (value != null) {
                sprites = value.sprites;
            }
            // A null emoji hides the object but keeps the old sprite list.
            this.gameObject.SetActive(value != null);
        }
    }

    public List<Sprite> sprites {
        get {
            return _sprites;
        }
        private set {
            _sprites = value;
            LoadSprites();
        }
    }

    void Awake() {
        image = GetComponent<Image>();
    }

    void LoadSprites() {
        // When synchroPlay is set, playback starts from a random frame rather than the current
        // one.
        if (sprites != null && sprites.Count > 0 && synchroPlay) {
            CurFrame = UnityEngine.Random.Range(0, sprites.Count);
        }
        IsPlaying = true;
    }

    void OnEnable() {
        if (IsPlaying) {
            IsPlaying = true;
        }
    }

    List<Action<EmojiImage>> OnClickEvent = new List<Action<EmojiImage>>();

    public void AddClickListener(Action<EmojiImage> act) {
        // Listeners are kept unique, so adding the same delegate twice still invokes it once per
        // click.
        if (act != null && !OnClickEvent.Contains(act)) {
            OnClickEvent.Add(act);
        }
    }

    public void RemoveClickListener(Action<EmojiImage> act) {
        if (act != null && OnClickEvent.Contains(act)) {
            OnClickEvent.Remove(act);
        }
    }

    void Press() {
        // Clicks are ignored while the Image is not active and enabled.
        if (!image.IsActive())
            return;

        foreach (var act in OnClickEvent.ToArray()) {
            if (act != null) {
                act(this);
            }
        }
    }

    IEnumerator PlayerAnimate() {
        while (autoPlay && IsPlaying) {
            // Advances before showing, and CurFrame wraps: with 4 sprites, frame 3 plus 1 clamps
            // to 4, which equals Count and resets to 0.
            this.CurFrame += 1;
            image.sprite = sprites[this.CurFrame];
            // At the default 10 frames per second this waits 0.1 seconds; larger values play
            // faster.
            yield return new WaitForSeconds(1f / framesPerSecond);
        }
    }

    public int CurFrame {
        get {
            if (curFrame < 0 || curFrame > sprites.Count) {
                curFrame = Mathf.Clamp(curFrame, 0, sprites.Count);
            }
            return curFrame;
        }
        set {
            curFrame = Mathf.Clamp(value, 0, sprites.Count);
            if (curFrame >= sprites.Count) {
                curFrame = 0;
            }
        }
    }

    public bool IsPlaying {
        get {
            return this.isPlaying;
        }
        set {
            this.isPlaying = value;
            // Setting false starts nothing; a running loop exits after its current wait, when it
            // next checks IsPlaying.
            if (this.isPlaying && sprites != null) {
                if (sprites.Count == 1) {
                    image.sprite = sprites[0];
                } else if (sprites.Count > 1) {
                    // Stopping by name first keeps only one animation loop running.
                    StopCoroutine("PlayerAnimate");
                    StartCoroutine("PlayerAnimate");
                }
            }
        }
    }

    public void GotoAndStop(int frame) {
        // Out-of-range frames are ignored and playback keeps its current state.
        if (frame >= 0 && frame < sprites.Count) {
            this.IsPlaying = false;
            this.image.sprite = this.sprites[frame];
        }
    }

    public RectTransform rectTransform {
        get { return this.image.rectTransform; }
    }

    public Texture mainTexture {
        // Falls back to the shared AlphaTexture when the Image has no texture.
        get { return this.image.mainTexture != null ? this.image.mainTexture : AlphaTexture; }
    }

    public static Texture2D AlphaTexture {
        get {
            // Created on first use and shared by every EmojiImage.
            if (alphaTexture == null) {
                alphaTexture = new Texture2D(1, 1);
                alphaTexture.SetPixel(1, 1, new Color(0f, 0f, 0f, 0f));
                alphaTexture.Apply();
            }
            return alphaTexture;
        }
    }

    void OnDestroy() {
        this.IsPlaying = false;
    }

    public void OnPointerClick(PointerEventData eventData) {
        if (eventData.button != PointerEventData.InputButton.Left)
            return;
        Press();
    }
}
