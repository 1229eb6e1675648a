/*
 * A clickable betting option that reports its assigned index through a delegate when clicked, and
 * shows or hides a chip image to mark itself as selected.
 */
using UnityEngine;
using UnityEngine.UI;
using Fenlera;

[RequireComponent(typeof(Button))]
public class BettingButton : MonoBehaviour 
{
    [SerializeField]
    private Image m_chip;

    /// <summary>
    /// Set by the owning group. OnClick passes this index on, not a chip amount, even though the
    /// delegate parameter is named bettingAmount.
    /// </summary>
    private int m_buttonIndex;
    [HideInInspector]
    public int ButtonIndex
    {
        get { return m_buttonIndex; }
        set { m_buttonIndex = value; }
    }

    public delegate void BettingButtonSelected(int bettingAmount);
    public BettingButtonSelected bettingButtonSelected;

    private void Awake()
    {

    }

    public void OnClick()
    {
        if (bettingButtonSelected != null)
        {
            bettingButtonSelected(m_buttonIndex);
        }
    }

    public void Select()
    {
        m_chip.gameObject.CustomActivate(true);
    }

    public void Deselect()
    {
        m_chip.gameObject.CustomActivate(false);
    }
}
