/*
 * Mirrors the coin wallet in a label. Start registers a listener whose updates animate, and
 * OnEnable writes the cached coin amount without animation when the service is initialized and a
 * user is logged in.
 */
using Fenlera;
using Spitfire;
using UnityEngine;
using UnityEngine.UI;

public class CoinCounter : MonoBehaviour
{
    [SerializeField] Text m_coinText;

    void Awake()
    {
    }

    void Start()
    {
        CommerceMethods.RegisterCoinWalletListener(wallet => OnCoinWalletUpdated(wallet));
    }

    void OnEnable()
    {
        if (Singleton<SpitfireGameObject>.Instance.IsInitialized() && UserMethods.IsLoggedIn)
        {
            OnCoinWalletUpdated(CommerceMethods.GetCachedCommerceWalletCoins(), false);
        }
    }

    void OnCoinWalletUpdated(DavinciConnector.CommerceWallet wallet, bool animate = true)
    {
        if (wallet != null)
        {
            // The animation starts from the label's current text, so that text must parse as an
            // integer or int.Parse throws.
            if (animate)
                m_coinText.GetComponent<AnimateLabel>().Animate(wallet.amount, int.Parse(m_coinText.text), 0.4f, 0f);
            else
                m_coinText.text = wallet.amount.ToString();
        }
    }
}
