/*
 * Keeps the play button's label and interactable state in step with the chip wallet. It subscribes
 * to wallet updates in Start and unsubscribes in OnDestroy. OnWillShow feeds the cached wallet
 * through the same handler, so the button is correct as soon as it appears.
 */
using UnityEngine;
using UnityEngine.UI;

using Spitfire;
using DavinciConnector;

[RequireComponent(typeof(Button))]
public class TeamPlayButton : MonoBehaviour {
    [SerializeField]
    Text m_text;

    Button m_button;

    [SerializeField]
    int m_minimumChips = 10;

    void Awake() {
        m_button = GetComponent<Button>();
    }

    void Start() {
        CommerceMethods.RegisterChipWalletListener(OnChipWalletUpdated);
    }

    void OnDestroy() {
        CommerceMethods.UnregisterChipWalletListener(OnChipWalletUpdated);
    }

    public void OnWillShow() {
        CommerceWallet wallet = CommerceMethods.GetCachedCommerceWalletChips();
        // With no cached wallet yet, the button keeps its state until the listener fires.
        if (wallet != null) {
            OnChipWalletUpdated(wallet);
        }
    }

    void OnChipWalletUpdated(CommerceWallet wallet) {
        // An active team game always enables the button with the continue label, whatever the chip
        // count; otherwise 10 chips by default enable Play and 9 disable it.
        if (TeamplayHelper.HasActiveTeamGame()) {
            m_button.interactable = true;
            m_text.DoEmojiText(LocalizationManager.Localize("TUTORIAL_BUTTON_CONTINUE"));
        } else if (wallet.amount >= m_minimumChips) {
            m_text.DoEmojiText(LocalizationManager.Localize("Play"));
            m_button.interactable = true;
        } else {
            m_text.DoEmojiText(LocalizationManager.Localize("TEAM_NOT_ENOUGH_CHIPS"));
            m_button.interactable = false;
        }
    }
}
