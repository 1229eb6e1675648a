/*
 * Adds a DoEmojiText extension to Text that attaches an EmojiText component when missing and
 * passes it the content.
 */
using UnityEngine;
using UnityEngine.UI;

public static class EmojiTextExtension {
    public static void DoEmojiText(this Text text ,string content) {
        EmojiText emojiText = text.gameObject.GetComponent<EmojiText>();

        if (emojiText == null) {
            emojiText = text.gameObject.AddComponent<EmojiText>();
        }

        // Inactive objects store the content and flag it for an update on start instead.
        if (text.gameObject.activeInHierarchy){
            emojiText.SourceText = content;
        }else{
            emojiText.SourceTextToUpdate = content;
            emojiText.updateEmojiTextOnStart = true;
        }
    }
}
