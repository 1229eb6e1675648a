/*
 * Keeps a chip label in step with the chip wallet. Listener updates registered in Start animate
 * from the label's number to the new amount, while OnEnable writes the cached amount directly once
 * the service is initialized and a user is logged in.
 */
using Fenlera;
using Spitfire;
using UnityEngine;
using UnityEngine.UI;

public class ChipCounter : MonoBehaviour
{
    [SerializeField] Text m_chipText;	

    void Awake()
    {
    }

    void Start()
    {
        CommerceMethods.RegisterChipWalletListener(wallet => OnChipWalletUpdated(wallet));
    }

    void OnEnable()
    {
        if (Singleton<SpitfireGameObject>.Instance.IsInitialized() && UserMethods.IsLoggedIn)
        {
            OnChipWalletUpdated(CommerceMethods.GetCachedCommerceWalletChips(), false);
        }
    }

    void OnChipWalletUpdated(DavinciConnector.CommerceWallet wallet, bool animate = true)
    {
        // Unity's overloaded equality makes this null after destruction, so late wallet callbacks
        // are dropped.
        if (this == null || m_chipText == null)
            return;

        if(wallet != null)
        {
            if (animate)
                m_chipText.GetComponent<AnimateLabel>().Animate(wallet.amount, int.Parse(m_chipText.text), 0.4f, 0f);
            else
                m_chipText.text = wallet.amount.ToString();
        }
    }
}
