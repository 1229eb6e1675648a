/*
 * Lets a script that owns a native text field receive text changes and a send action.
 */
using UnityEngine;
using UnityEngine.UI;

/** Interface that should be implemented by scripts that want to attach a native input field to itself. */
public interface INativeInputField
{
	void TextUpdated(string newText);
	void Send();
}
