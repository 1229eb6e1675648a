/*
 * Replaces emoji found in a Text component's message with spacer characters and lays an animated
 * emoji image over each spacer. Setting SourceText parses the message, records one EmojiPostion
 * per spacer keyed by its character index, and asks EmojiDB for each image. The mesh pass then
 * copies each spacer's six stream vertices into its EmojiPostion, and an end-of-frame coroutine
 * places the images. emojisToUpdate counts images still pending, and new text is refused while it
 * is above zero. emojiInit marks the vertex capture as done until new text replaces it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

[AddComponentMenu("UI/Effects/EmojiText")]
[RequireComponent(typeof(Text))]
public class EmojiText : BaseMeshEffect
{
    /// <summary>
    /// Set together with SourceTextToUpdate when text arrives while the object is inactive;
    /// OnEnable applies the stored text and clears the flag.
    /// </summary>
    public bool updateEmojiTextOnStart;
    public string SourceTextToUpdate;
    bool isPlaying = true;

    /// <summary>
    /// Maps each spacer's character index in the displayed string to the object that owns that
    /// spacer's image.
    /// </summary>
    Dictionary<int, EmojiPostion> emDic;
    Text text;

    [TextArea(3, 10)]
    public string sourceText;
    bool emojiInit;
    public System.Action finishCallback;
    /// <summary>
    /// Counts emoji added by the last parse whose images have not yet been attached or dropped;
    /// while it is above zero, SourceText ignores new values.
    /// </summary>
    public int emojisToUpdate;

    /// <summary>
    /// Applies the text at once when the object is active in the hierarchy; otherwise it stores the
    /// text for OnEnable, so parsing and image placement wait until the component can run.
    /// </summary>
    public void DoEmojiText(string content)
    {
        Text text = GetComponent<Text>();

        if (text.gameObject.activeInHierarchy)
        {
            SourceText = content;
        }
        else
        {
            SourceTextToUpdate = content;
            updateEmojiTextOnStart = true;
        }
    }

    /// 考虑性能，禁用OnEnable和OnDisable
    void Awake()
    {
        // Both SourceText and the mesh pass depend on these existing.
        emDic = new Dictionary<int, EmojiPostion>();
        text = GetComponent<Text>();
        generator = new TextGenerator();
    }
    
    void OnEnable()
    {
        if (updateEmojiTextOnStart)
        {
            SourceText = SourceTextToUpdate;
            updateEmojiTextOnStart = false;
        }
    }

    void OnDisable() { } 
    /// <summary>
    /// Unlike ClearEmoji, also resets emojiInit so the next mesh pass captures spacer positions
    /// again, and drops finishCallback.
    /// </summary>
    void Clear()
    {
        emojiInit = false;
        sourceText = string.Empty;
        finishCallback = null;
        ClearEmoji();
    }
    void ClearEmoji()
    {
        ///清除所有EmojiPostion对象和EmojiImage对象
        EmojiImage[] allImages = GetComponentsInChildren<EmojiImage>(true);
		// The search includes inactive children, so images still hidden while awaiting placement
		// are removed too, and they are destroyed immediately rather than at the end of the frame.
		if (allImages != null)
		{
			foreach (EmojiImage image in allImages)
			{
				if (image != null)
				{
	                DestroyImmediate(image.gameObject);
				}
			}
		}
        if(emDic == null)
        {
            return;
        }
        // Each position also destroys its own image, and then the map is emptied so keys from the
        // next parse do not collide on Add.
        foreach (EmojiPostion ep in emDic.Values)
        {
            if (ep != null)
            {
                ep.Destroy();
            }
        }
        emDic.Clear();
    }
    /// <summary>
    /// 处理初始化Emoji
    /// </summary>
    void InitEmojiText()
    {
        // Without EmojiDB nothing is parsed, and the displayed text is left unchanged.
        if (EmojiDB.Instance != null)
        {
            string parsed = ParseEmoji(sourceText, delegate (string unicode, System.Text.StringBuilder sb)
            {
                AddEmoji(unicode, sb);
            });

            text.text = parsed;
            TextGenerationSettings settings = text.GetGenerationSettings(text.rectTransform.rect.size);

            // 这里计算出要渲染几次Emoji, 压缩字体大小，让Best Fit还是有效
            if (settings.resizeTextForBestFit)
            {
                // Best Fit may shrink the displayed font, so each image is resized to the font
                // size the generator picked, scaled by the rect width over the generated extents
                // width; for example, 20 × (200 / 400) gives 10.
                generator.Populate(parsed, settings);
                foreach (EmojiPostion ep in emDic.Values)
                {
                    if (ep != null)
                    {
                        ep.SetSize((int)(generator.fontSizeUsedForBestFit * (text.rectTransform.rect.width / Mathf.Abs(generator.rectExtents.width))));
                    }
                }
            }
        }
    }
    /// <summary>
    /// Registers one emoji at the spacer's position in sb and then appends the spacer, wrapped in a
    /// size tag when EmojiDB uses native image size. Empty input returns false and leaves sb
    /// untouched.
    /// </summary>
    bool AddEmoji(string unicode, System.Text.StringBuilder sb)
    {
        if (string.IsNullOrEmpty(unicode))
        {
            return false;
        }
        EmojiPostion ep = null;
        // The key is the spacer's character index: sb's current length, plus the size tag's length
        // when that tag comes first. With sb holding two characters and a nine-character tag, the
        // key is 11.
        int index = sb.Length;
        System.Text.StringBuilder sbSize = new System.Text.StringBuilder();
        if (EmojiDB.Instance.emojiNativeSize)
        {
            sbSize.Append("<size=").Append(EmojiDB.DefaultEmojiImageSize).Append(">");
            index += sbSize.Length;
        }
        // A key that is already present keeps its object and only reassigns the symbol, which
        // reloads the image.
        if (emDic.TryGetValue(index, out ep))
        {
            ep.symbol = unicode;
        }
        else
        {
            // With native size the image uses EmojiDB's default image size; otherwise it matches
            // the text's font size.
            ep = new EmojiPostion(unicode, transform as RectTransform
                , EmojiDB.Instance.emojiNativeSize ? EmojiDB.DefaultEmojiImageSize : text.fontSize);
            emDic.Add(index, ep);
        }

        if (EmojiDB.Instance.emojiNativeSize)
        {
            sb.Append(sbSize).Append("　").Append("</size>");
        }
        else
        {
            sb.Append("　");
        }
        // Balanced by the decrement in LoadImage's callback, or by one in ModifyVertices when the
        // key has no vertices or its image arrived before them.
        emojisToUpdate++;
        return true;
    }
    /// <summary>
    /// Matches candidate emoji sequences, including surrogate pairs; ParseEmoji still asks EmojiDB
    /// whether each match is a known emoji.
    /// </summary>
    public static Regex RegexEmoji = new Regex(@"\uD83C[\uDD00-\uDDFF]\uD83C[\uDD00-\uDDFF]|[\u0023-\u21FF]\u20E3|\uD83C[\uDC00-\uDFFF]|\uD83D[\uDC00-\uDEFF]|\uDBBA[\uDC20-\uDFFF]|[\u203C-\u2049]|[\u2100-\u214F]|[\u2190-\u21FF]|[\u2300-\u23FF]|[\u2460-\u24FF]|[\u25A0-\u25FF]|[\u2600-\u26FF]|[\u2B00-\u2BFF]|[\u2700-\u27BF]|[\u2900-\u297F]|[\u3000-\u303F]|[\u3200-\u32FF]|\uDBB8[\uDD9F-\uDFFF]|[\u00A9-\u00AE]");
    /// <summary>
    /// Rebuilds value with every regex match removed, and lets the callback append a replacement
    /// for each match EmojiDB recognises; afterwards it strips any surrogate characters that
    /// remain. Null or empty input returns an empty string.
    /// </summary>
    public static string ParseEmoji(string value, System.Action<string, System.Text.StringBuilder> emojiCallBack)
    {
        if (string.IsNullOrEmpty(value))
        {
            return string.Empty;
        }
        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        MatchCollection mc = RegexEmoji.Matches(value);
        if (mc.Count > 0)
        {
            string match;
            int index = 0;
            int endIndex = 0;
            string split = value;
            foreach (Match sub in mc)
            {
                match = sub.Value;
                // Each match is searched for in the remaining tail rather than by its Match.Index,
                // because the prefix has already been cut away. For "ab", an emoji and "c", the
                // first pass appends "ab", lets the callback append the spacer and leaves "c" as
                // the tail.
                index = split.IndexOf(match);
                endIndex = index + match.Length;

                if (index > -1)
                {
                    string as3 = split.Substring(0, index);
                    sb.Append(as3);

                    // A match that is not a known emoji, or any match when there is no callback,
                    // is dropped from the output with nothing in its place. EmojiDB.Instance must
                    // exist here whenever a callback is given.
                    if (emojiCallBack != null && EmojiDB.Instance.IsEmoji(match))
                    {
                        emojiCallBack(match, sb);
                    }

                    split = split.Substring(endIndex);
                }

            }
            sb.Append(split);
        }
        else
        {
            sb.Append(value);
        }

        string cahce = sb.ToString();
        // Removes every surrogate character still in the result, one char at a time. For an intact
        // pair at i, only the high half is removed and i steps back, so the next pass finds the
        // low half at i and removes it through the lone-surrogate branch.
        for (int i = 0; i < cahce.Length; i++)
        {
            if (i < cahce.Length - 1)
            {
                if (i >= 0 && Char.IsSurrogatePair(cahce, i))
                {
                    cahce = cahce.Remove(i, 1);
                    i--;
                }
                else if (Char.IsLowSurrogate(cahce, i) || Char.IsHighSurrogate(cahce, i))
                {
                    cahce = cahce.Remove(i, 1);
                    i--;
                }
            }
            else if (Char.IsLowSurrogate(cahce, i) || Char.IsHighSurrogate(cahce, i))
            {
                // The last char has no follower to pair with, so only the lone-surrogate test
                // applies.
                cahce = cahce.Remove(i, 1);
                i--;
            }
        }

        return cahce;
    }

    #region public method
    /// <summary>
    /// Gets or sets whether this instance is playing.
    /// </summary>
    public bool IsPlaying
    {
        get
        {
            return isPlaying;
        }
        set
        {
            // Unchanged values return early; otherwise the state is pushed to every position,
            // which forwards it only to images already loaded.
            if (isPlaying == value) return;

            isPlaying = value;
            foreach (EmojiPostion ep in emDic.Values)
            {
                if (ep != null)
                {
                    ep.IsPlaying = value;
                }
            }
        }
    }
    /// <summary>
    /// Stops the playing.
    /// </summary>
    public void StopPlaying()
    {
        IsPlaying = false;
    }
    /// <summary>
    /// Play this instance.
    /// </summary>
    public void Play()
    {
        IsPlaying = true;
    }
    /// <summary>
    /// 手动设置Emoji Image Frame
    /// </summary>
    public void SetEmojiImageFrame(string symbol, int frame)
    {
        // Applies to every position showing this symbol; a frame of zero or less is stored but
        // does not move the animation.
        foreach (EmojiPostion ep in emDic.Values)
        {
            if (ep != null)
            {
                if (ep.symbol.Equals(symbol))
                {
                    ep.frame = frame;
                }
            }
        }
    }

    public string SourceText
    {
        get
        {
            return sourceText;
        }
        set
        {
            if (text == null)
            {
                text = GetComponent<Text>();
            }
            // While image loads are pending, any change is dropped without notice, including
            // clearing.
            if (emojisToUpdate > 0) { return; }

            if (string.IsNullOrEmpty(value))
            {
                // Clearing an already empty source does nothing.
                if (string.IsNullOrEmpty(sourceText))
                {
                    return;
                }

                sourceText = string.Empty;
                text.text = string.Empty;

                ClearEmoji();
            }
            else
            {
                // The same text is ignored so its images are not reloaded.
                if (value.Equals(sourceText))
                {
                    return;
                }

                // Clear also resets emojiInit, so the vertex capture in ModifyVertices runs again
                // for the new text.
                Clear();

                sourceText = value;

                /// 重新生成所有实时表情
                InitEmojiText();

                // Forces a mesh rebuild so that ModifyMesh captures the spacers' new vertex
                // positions.
                if (graphic != null)
                {
                    graphic.SetVerticesDirty();
                }
            }
        }
    }
    #endregion
    private TextGenerator generator;
    #region override
    /// <summary>
    /// Reads the mesh's triangle stream, captures the spacer vertices and writes the same stream
    /// back as the mesh.
    /// </summary>
    public override void ModifyMesh(Mesh mesh)
    {
        if (!IsActive()) return;
        var verts = new System.Collections.Generic.List<UIVertex>();
        using (var helper = new VertexHelper(mesh))
        {
            helper.GetUIVertexStream(verts);
        }
        ModifyVertices(verts);
        using (var helper = new VertexHelper())
        {
            helper.AddUIVertexTriangleStream(verts);
            helper.FillMesh(mesh);
        }
    }

    /// <summary>
    /// Only reads the stream to record spacer positions; the VertexHelper itself is left unchanged,
    /// so the text draws as generated. Skipped once emojiInit is set.
    /// </summary>
    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive() || emojiInit) return;

        var verts = new System.Collections.Generic.List<UIVertex>();
        vh.GetUIVertexStream(verts);
        ModifyVertices(verts);
    }
    public void ModifyVertices(System.Collections.Generic.List<UIVertex> verts)
    {
        if (!IsActive() || emojiInit) return;

        int index = 0;
        Text text = GetComponent<Text>();
        if (text == null || string.IsNullOrEmpty(text.text))
        {
            return;
        }
        EmojiPostion ep = null;
        foreach(int k in emDic.Keys)
        {
            index = k;
            // Each character is a quad emitted as two triangles, which is six vertices in the
            // stream, so character k starts at k × 6; key 3 reads vertices 18 to 23.
            if (index >= 0 && index * 6 < verts.Count)
            {
                if (emDic.TryGetValue(index, out ep))
                {
                    if (ep.verts == null && ep.ei != null)
                    {
                        emojisToUpdate--;
                    }
                    //进度表情设置UIVertex verts
                    ep.verts = new UIVertex[]
                    {
                        verts[index * 6],
                        verts[index * 6 + 1],
                        verts[index * 6 + 2],
                        verts[index * 6 + 3],
                        verts[index * 6 + 4],
                        verts[index * 6 + 5]
                    };
                }
            }
            else
            {
                // A key past the end of the stream has no visible character, so its image is
                // destroyed and is no longer counted as pending.
                if (emDic.TryGetValue(index, out ep))
                {
                    emojisToUpdate--;
                    ep.Destroy();
                }
            }
        }

        // Placement waits for the coroutine; each mesh pass that runs before the coroutine
        // finishes starts another one.
        StartCoroutine(UpdateEI());
    }
    /// <summary>
    /// 重新设置Emoji UI位置，父节点, Emoji表情最后处理
    /// </summary>
    /// <returns></returns>
    IEnumerator UpdateEI()
    {
        if (emojiInit) yield break;

        yield return new WaitForEndOfFrame();

        try
        {
            foreach (EmojiPostion item in emDic.Values)
            {
                item.UpdateParent();
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }

        emojiInit = true;
    }
    #endregion

    #region EmojiPostion
    /// <summary>
    /// Owns one emoji image: its symbol, its pixel size, the six vertices of its spacer and an
    /// optional fixed frame. Setting symbol loads the image, and placement needs both the image and
    /// verts.
    /// </summary>
    class EmojiPostion
    {
        int size;
        string _symbol;
        bool destroyed;
        private EmojiImage _ei;
        private RectTransform _parent;
        public UIVertex[] verts;
        /// <summary>
        /// -1 means no fixed frame; UpdateParent only jumps to frames above zero.
        /// </summary>
        private int _frame = -1;

        public EmojiPostion(string _symbol, RectTransform parent, int size)
        {
            _parent = parent;
            symbol = _symbol;
            this.size = size;
        }
        /// <summary>
        /// 按最合适的字体大小来设置Emoji Image size
        /// </summary>
        public void SetSize(int size)
        {
            // An image that is already loaded keeps its sizeDelta, but the new size still enters
            // the vertical offset in anchoredPosition.
            this.size = size;
        }
        public bool IsPlaying
        {
            get
            {
                return _ei != null && _ei.IsPlaying;
            }
            set
            {
                if (_ei != null)
                {
                    _ei.IsPlaying = value;
                }
            }
        }
        public string symbol
        {
            get { return _symbol; }
            set
            {
                _symbol = value;
                // Assigning a symbol clears destroyed and requests the image again, so a reused
                // key gets a fresh image.
                destroyed = false;
                LoadImage();
            }
        }

        /// <summary>
        /// EmojiDB delivers the image through the callback, and any previous image is destroyed
        /// first. The new image stays hidden until it is placed. If both the owner and the spacer
        /// vertices are known, the image is counted as done, parented to the text and positioned;
        /// with only the owner known it is parented and waits hidden for the vertices; otherwise
        /// it is destroyed.
        /// </summary>
        void LoadImage()
        {
            ///把emoji按照指定大小加载出来，超过的就缩小,emoji来源与网络、本地
            EmojiDB.Instance.GetEmojiImage(_symbol, delegate (EmojiImage e)
            {
                //设置源Image
                if (_ei != null)
                {
                    DestroyImmediate(_ei.gameObject);
                }
                _ei = e;
                e.rectTransform.sizeDelta = new Vector2(size, size);
                _ei.gameObject.SetActive(false);

                if (_parent != null&&verts!=null)
                {
                    _parent.GetComponent<EmojiText>().emojisToUpdate--;
                    _ei.transform.SetParent(_parent);
                    UpdateParent();
                }
                else if (_parent != null)
                {
                    _ei.transform.SetParent(_parent);
                }
                else if (e != null)
                {
                    DestroyImmediate(_ei.gameObject);
                    _ei = null;
                }
            });
        }

        /// <summary>
        /// Setting a frame reapplies placement at once, which jumps the image to that frame and
        /// stops it there.
        /// </summary>
        public int frame
        {
            get
            {
                return _frame;
            }
            set
            {
                _frame = value;
                UpdateParent();
            }
        }

        public RectTransform parent
        {
            get
            {
                return _parent;
            }
            set
            {
                _parent = value;
                UpdateParent();
            }
        }

        public EmojiImage ei
        {
            get
            {
                return _ei;
            }
        }
        /// <summary>
        /// Updates the parent.
        /// </summary>
        public void UpdateParent()
        {
            // Frames of zero or less leave the animation as it is.
            if (_ei && _frame > 0)
            {
                _ei.GotoAndStop(_frame);
            }
            if (_ei && _parent)
            {
                _ei.gameObject.SetActive(true);
                // Anchoring both corners to the parent's pivot measures anchoredPosition from the
                // same origin as the text's local vertex positions.
                _ei.rectTransform.anchorMin = _parent.pivot;
                _ei.rectTransform.anchorMax = _parent.pivot;

                _ei.rectTransform.anchoredPosition = anchoredPosition;
                _ei.rectTransform.localScale = new Vector3(1, 1, 1);
            }
        }

        Vector2 anchoredPosition
        {
            get
            {
                // x is the midpoint of the first two stream vertices plus half the image width. y
                // is the midpoint of the first and fourth vertices, plus half the height and minus
                // size / 8 in integer division; for size 30 the drop is 3 rather than 3.75.
                float x = (verts[0].position.x + verts[1].position.x) / 2;
                x += _ei.rectTransform.rect.width / 2;

                float y = (verts[0].position.y + verts[3].position.y) / 2;
                y += _ei.rectTransform.rect.height / 2 - size / 8;
                return new Vector2(x, y);
            }
        }
        /// <summary>
        /// Destruction is deferred to the end of the frame, unlike the immediate destroys in
        /// ClearEmoji and LoadImage. The object itself stays in emDic until the map is cleared.
        /// </summary>
        public void Destroy()
        {
            if (_ei)
            {
                GameObject.Destroy(_ei.gameObject);
            }
            destroyed = true;
        }
    }
    #endregion

    public delegate void EmojiText2InitCallback();
}
