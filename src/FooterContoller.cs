/*
 * Footer table cell that writes the tracked app version into its text on start.
 */
using UnityEngine;
using UnityEngine.UI;


public class FooterContoller : Tacticsoft.TableViewCell {

    public Text version;

    private void Start()
    {
        version.text = "Ruzzle " + TrackedBundleVersion.Current.version + " - © 2016 MeldeNix";
    }
}
