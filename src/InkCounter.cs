/*
 * Shows the ink wallet amount in a label and a slider. Updates from the commerce listener animate
 * the label from the number it currently shows. Enabling the object sets the label directly from
 * the cached wallet, but only once Spitfire is initialized and the user is logged in.
 */
using System;
using DavinciConnector;
using UnityEngine;
using UnityEngine.UI;
using Spitfire;
using Fenlera;

public class InkCounter : MonoBehaviour
{
    [SerializeField]
    private Text m_inkText;
    [SerializeField]
    private Slider m_inkProgressSlider;

    private void Awake()
    {
    }

    private void Start()
    {
        // The lambda passes only the wallet, so listener updates take the animated path.
        CommerceMethods.RegisterInkWalletListener(wallet => OnInkWalletUpdated(wallet));
    }

    private void OnEnable()
    {
        if (SpitfireGameObject.Instance.IsInitialized() && UserMethods.IsLoggedIn)
        {
            OnInkWalletUpdated(CommerceMethods.GetCachedCommerceWalletInk(), false);
        }
    }

    private void OnInkWalletUpdated(CommerceWallet wallet, bool animate = true)
    {
        // Unity's overloaded comparison makes this null once the component is destroyed, so a late
        // wallet callback does nothing.
        if (wallet != null && this != null)
        {
            if (animate)
            {
                // Int32.Parse needs the label to hold a whole number; the shown value is the
                // animation's starting point.
                m_inkText.GetComponent<AnimateLabel>().Animate(wallet.amount, Int32.Parse(m_inkText.text), 0.4f);
            }
            else
            {
                m_inkText.text = wallet.amount.ToString();
            }
            m_inkProgressSlider.maxValue = CommerceMethods.GetMaximumInkLevel();
            m_inkProgressSlider.value = wallet.amount;
        }
    }
}
