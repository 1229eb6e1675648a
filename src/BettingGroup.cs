/*
 * Manages a row of betting buttons as a single-choice selector backed by a parallel array of chip
 * values. Awake gives each button its index and routes its clicks here. OnWillShow preselects the
 * first bet when the cached wallet holds at least 10 chips. Each press checks the wallet before
 * changing the selection and reports the chosen value through bettingAmountSelected.
 */
using UnityEngine;
using DavinciConnector;
using Spitfire;

public class BettingGroup : MonoBehaviour 
{
    [SerializeField]
    int[] m_arrayOfBettingValues;
    [SerializeField]
    BettingButton[] m_arrayOfButtons;

    /// <summary>
    /// Index of the selected button, or -1 for none. It also indexes m_arrayOfBettingValues, so
    /// both arrays must line up position by position.
    /// </summary>
    int m_lastIndex = 0;

    public delegate void BettingAmountSelected(int bettingAmount);
    public BettingAmountSelected bettingAmountSelected;

    void Awake()
    {
        for (int i = 0; i < m_arrayOfButtons.Length; ++i)
        {
            m_arrayOfButtons[i].ButtonIndex = i;
            m_arrayOfButtons[i].bettingButtonSelected = OnBettingPressed;
            m_arrayOfButtons[i].Deselect();
        }
    }

    public void OnWillShow()
    {
        m_lastIndex = -1;

        CommerceWallet wallet = CommerceMethods.GetCachedCommerceWalletChips();

        // Below 10 chips nothing is preselected and no amount is reported, so m_lastIndex stays
        // -1.
        if (wallet != null && wallet.amount >= 10)
        {
            m_lastIndex = 0;
            m_arrayOfButtons[0].Select();

            bettingAmountSelected(m_arrayOfBettingValues[0]);
        }
    }

    public void OnWillHide()
    {
        for (int i = 0; i < m_arrayOfButtons.Length; ++i)
        {
            m_arrayOfButtons[i].Deselect();
        }
    }

    public void OnBettingPressed(int buttonIndex)
    {
        CommerceWallet wallet = CommerceMethods.GetCachedCommerceWalletChips();
        
        if (wallet != null && bettingAmountSelected != null)
        {
            // If we have not enough chips, we show the store
            if (wallet.amount < m_arrayOfBettingValues[buttonIndex])
            {
                BuyChipsController.Open();
                return;
            }

            // Pressing the selected button again does nothing, so the amount is reported only when
            // the choice actually changes.
            if (m_lastIndex != buttonIndex)
            {
                if (m_lastIndex != -1)
                {
                    m_arrayOfButtons[m_lastIndex].Deselect();
                }

                m_arrayOfButtons[buttonIndex].Select();

                m_lastIndex = buttonIndex;

                bettingAmountSelected(m_arrayOfBettingValues[buttonIndex]);
            }
        }
    }

   
}
