using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BoardScaleController : MonoBehaviour
{
    float boardScale;
    [SerializeField] GameObject boardContainer;
    Button boardScaleButton;
    const string BOARD_SCALE_KEY = "boardScale";
    [SerializeField] Sprite boardScaleSprite1x;
    [SerializeField] Sprite boardScaleSprite2x;

    void Awake()
    {
        //implement for iPad only
        if (SolneRel.IsIpad())
        {
            boardScaleButton = GetComponent<Button>();
            boardScaleButton.gameObject.SetActive(true);

            //Enlarging Board only works on the IPad

            //set boardScale here so board is properly initialized even if player doesn't click
            boardScale = PlayerPrefs.GetFloat(BOARD_SCALE_KEY);

            // A missing key reads as 0, which is treated as "never stored" and replaced by full
            // scale.
            if (boardScale == 0)
            {
                boardScale = 1f;
                PlayerPrefs.SetFloat(BOARD_SCALE_KEY, boardScale);
            }

            //update screen based on sprite if player has a stored boardScale
            if (boardScale == 1f)
            {
                boardScaleButton.image.sprite = boardScaleSprite2x;
            }
            else
            {
                boardScaleButton.image.sprite = boardScaleSprite1x;
            }
            boardContainer.transform.localScale = new Vector3(boardScale, boardScale, boardScale);
        } //end isIpad check
	}  

    //triggered by the board scale button
    public void OnBoardScaleButton()
    {
        if (boardScale == 1f)
        {
            boardScale = .75f;
            boardScaleButton.image.sprite = boardScaleSprite1x;
        }
        else
        {
            boardScale = 1f;
            boardScaleButton.image.sprite = boardScaleSprite2x;
        }

        boardContainer.transform.DOScale(boardScale, .25f);
        PlayerPrefs.SetFloat("boardScale", boardScale);
    }
}
