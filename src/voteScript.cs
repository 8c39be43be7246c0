/*
 * A rating panel with two rows of five star images. Start sets the labels in Russian or English.
 * Vote takes a two-digit code of row times ten plus rating, lights the stars up to the chosen one
 * and stores the rating in the uiController's Vote1 or Vote2, which VoteConfurm reports.
 */
using UnityEngine;
using UnityEngine.UI;

public class voteScript : MonoBehaviour {

    /// <summary>
    /// s11 to s15 are row 1 and s21 to s25 are row 2, each in star order.
    /// </summary>
    public Image s11, s12, s13, s14, s15, s21, s22, s23, s24, s25;
    public Sprite sOn, sOff;
    public Text t1, t2, tRes;

	// Use this for initialization
	void Start () {
	    if (linksFromObjects.LanguageS == Language.Russian)
        {
            t1.text = "Удобство управления -";
            t2.text = "Сложность игры -";
            tRes.text = "Нажми сюда для подтверждения";
        }
        else
        {
            t1.text = "Control difficulty -";
            t2.text = "Game difficulty -";
            tRes.text = "Click here to confirm";
        }
	}

    public void Vote(int inf)
    {
        // Splits the code into its digits. For 23, vote is 3 and row is 2, so s21 to s23 turn on,
        // s24 and s25 turn off, and Vote2 becomes 3.
        int vote = inf % 10;
        int row = (inf - vote) / 10;

        // Rows other than 1 and 2 change nothing.
        if (row == 1)
        {
            switch(vote)
            {
                case 1:
                    s11.sprite = sOn;
                    s12.sprite = s13.sprite = s14.sprite = s15.sprite = sOff;
                    break;
                case 2:
                    s11.sprite = s12.sprite = sOn;
                    s13.sprite = s14.sprite = s15.sprite = sOff;
                    break;
                case 3:
                    s11.sprite = s12.sprite = s13.sprite = sOn;
                    s14.sprite = s15.sprite = sOff;
                    break;
                case 4:
                    s11.sprite = s12.sprite = s13.sprite = s14.sprite = sOn;
                    s15.sprite = sOff;
                    break;
                case 5:
                    s11.sprite = s12.sprite = s13.sprite = s14.sprite = s15.sprite = sOn;
                    break;
            }

            // This is set even when the vote digit is outside 1 to 5 and no sprite changed.
            linksFromObjects.UIControllerS.Vote1 = vote;
        }

        if (row == 2)
        {
            switch (vote)
            {
                case 1:
                    s21.sprite = sOn;
                    s22.sprite = s23.sprite = s24.sprite = s25.sprite = sOff;
                    break;
                case 2:
                    s21.sprite = s22.sprite = sOn;
                    s23.sprite = s24.sprite = s25.sprite = sOff;
                    break;
                case 3:
                    s21.sprite = s22.sprite = s23.sprite = sOn;
                    s24.sprite = s25.sprite = sOff;
                    break;
                case 4:
                    s21.sprite = s22.sprite = s23.sprite = s24.sprite = sOn;
                    s25.sprite = sOff;
                    break;
                case 5:
                    s21.sprite = s22.sprite = s23.sprite = s24.sprite = s25.sprite = sOn;
                    break;
            }
            linksFromObjects.UIControllerS.Vote2 = vote;
        }
        
    }
}
