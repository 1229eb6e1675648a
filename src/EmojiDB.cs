/*
 * Keeps one emoji catalogue object and lends out pooled emoji images. Reading Instance while none
 * is set loads and spawns the catalogue prefab from Resources. That copy's Awake registers itself
 * and indexes the serialized list by unicode and short code. Callers look emoji up, fetch cached
 * per-category lists, request images through a coroutine that prefers recycled ones, and hand
 * images back with Recycle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Emoji {
    public string shortCode;
    public string unicode;
    public int index;
    public List<Sprite> sprites;
    public Category category = Category.People;

    public override string ToString() {
        return shortCode;
    }

    public string DefaultImageSourceName {
        // Pads the index to three digits, so category People with index 7 gives People_007;
        // PackageImageSourceName below gives People_7 for the same emoji.
        get { return string.Format("{0}_{1}", category, index.ToString("D3")); }
    }

    public string PackageImageSourceName {
        get { return string.Format("{0}_{1}", category, index); }
    }
}

public class EmojiDB : MonoBehaviour {
    static EmojiDB instance;
    static bool initializing;
    public static readonly int DefaultEmojiImageSize = 34;

    public static EmojiDB Instance {
        get {
            if (instance == null) {
                Init();
            }
            return instance;
        }
        set {
            instance = value;
        }
    }

    public static void Init() {
        if (instance == null && !initializing) {
            initializing = true;
            string path = "Prefabs/EmojisDB";
            // Resources.Load is synchronous, so the callback runs before LoadAsset returns, and it
            // gets null when no prefab exists at the path.
            LoadAsset(path, delegate(UnityEngine.Object ob) {
                if (ob) {
                    Instantiate(ob);
                }
            });
            initializing = false;
        }
    }

    static void LoadAsset(string path, Action<UnityEngine.Object> onLoaded = null) {
        UnityEngine.Object ob = null;
        ob = Resources.Load(path, typeof(GameObject));
        if (onLoaded != null) {
            onLoaded(ob);
        }
    }

    [SerializeField]
    public EmojiImage emojiImage;
    [SerializeField]
    public List<Emoji> emojis;
    [SerializeField]
    public bool emojiNativeSize;

    List<EmojiImage> emotionsCache = new List<EmojiImage>();
    Dictionary<Category, List<Emoji>> emojisCategoryMap = new Dictionary<Category, List<Emoji>>();
    public Dictionary<string, Emoji> emojiUnicodeMap = new Dictionary<string, Emoji>();
    public Dictionary<string, Emoji> emojiShortCodeMap = new Dictionary<string, Emoji>();

    void Awake() {
        // A newer catalogue replaces an existing one by destroying the old object outright.
        if (Instance != null) {
            DestroyImmediate(Instance.gameObject);
        }
        Instance = this;

        InitDB();
    }

    void OnDestroy() {
        Instance = null;
    }

    void InitDB() {
        foreach(var emoji in emojis) {
            if (emoji != null) {
                // Entries whose unicode was already seen are skipped, so the first one wins and
                // only its short code is registered.
                if (!emojiUnicodeMap.ContainsKey(emoji.unicode)) {
                    emojiUnicodeMap.Add(emoji.unicode, emoji);
                    emojiShortCodeMap.Add(emoji.shortCode, emoji);
                }
            }
        }
    }

    public bool IsEmoji(string unicode) {
        return emojiUnicodeMap.ContainsKey(unicode);
    }

    public Emoji GetEmoji(string unicode) {
        if (emojiUnicodeMap.ContainsKey(unicode)) {
            return emojiUnicodeMap[unicode];
        }
        return null;
    }

    public List<Emoji> GetEmojis(Category category = Category.All) {
        List<Emoji> emojis = null;
        // All returns the serialized list itself, not a copy. Other categories are filtered once
        // and then cached, so later changes to emojis do not show up there.
        if (category == Category.All) {
            emojis = this.emojis;
        } else if (!emojisCategoryMap.TryGetValue(category, out emojis)) {
            emojis = new List<Emoji>();
            foreach(var emoji in this.emojis) {
                if (emoji != null) {
                    if (category.Equals(emoji.category)) {
                        emojis.Add(emoji);
                    }
                }
            }
            emojisCategoryMap.Add(category, emojis);
        }
        return emojis;
    }

    public void GetEmojiImage(string unicode, Action<EmojiImage> callback) {
        StartCoroutine(IGetImage(unicode, callback));
    }

    public IEnumerator IGetImage(string unicode, Action<EmojiImage> callback) {
        EmojiImage ob = null;
        // Waits a frame before taking an image, so the callback always runs later, even when the
        // pool has images.
        yield return null;
        if (emotionsCache.Count > 0) {
            ob = emotionsCache[0];
            emotionsCache.RemoveAt(0);
        }
        if (ob == null) {
            ob = Instantiate<EmojiImage>(emojiImage);
        }

        yield return ob;
        var emoji = GetEmoji(unicode);
        // An unknown unicode leaves the image's previous emoji and visibility as they were. A
        // known one switches its sprites and activates it.
        if (emoji != null) {
            ob.emoji = emoji;
        }
        ob.name = ob.name.Replace("(Clone)", string.Empty);
        callback(ob);
    }

    public void Recycle(EmojiImage ei) {
        // Null and already pooled images are ignored, so one image is never queued twice; the
        // image is not deactivated here.
        if (ei == null || emotionsCache.Contains(ei)) {
            return;
        }

        emotionsCache.Add(ei);
    }
}
