using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tracks the score for one level as a 0 to 100 value and keeps the scores of passed levels.
/// </summary>
public class ScoreKeepingManager : MonoBehaviour {

    public static float TargetScore = 60;

    float currentScore;

    public Image PositiveFeedbackImage;
    public Image NegativeFeedbackImage;
    IEnumerator positiveFeedbackImage_coroutine;
    IEnumerator negativeFeedbackImage_coroutine;

    public ScoreBar_Behaviour scoreBar;


    int notesInLevel, pointsPerNote;

    /* Increased when a level is exitted succesfully, stays untouched if the level fails */
    List<int> levelScore;

    // Use this for initialization
    void Start () {
        levelScore = new List<int>();

    }
	
	// Update is called once per frame
	void Update () {
	
	}


    public void InitScore(int numbNotes)
    {
        notesInLevel = numbNotes;
        currentScore = 0;

        scoreBar.updateScore(currentScore);
    }


    /*
     *  Precision is ranged between 0 and 1
     *  If precision is above 0, the player played the note correctly
     *  Otherwise, the player played a wrong note
     * */
    public void userPlayedNoteWithPrecision(float precision)
    {

        if(precision > 0)
        {            
            // A hit adds an equal share of 100, so with 20 notes each hit adds 5 and hitting all
            // notes gives exactly 100.
            currentScore += 100f / notesInLevel;

            // Stopping the running flash first keeps an older coroutine from hiding the image a
            // new flash just showed.
            if (positiveFeedbackImage_coroutine != null) StopCoroutine(positiveFeedbackImage_coroutine);

            positiveFeedbackImage_coroutine = showPositiveFeedbackImage();
            StartCoroutine(positiveFeedbackImage_coroutine);
        }
        else
        {

            // A wrong note costs half a hit's share: 2.5 with 20 notes. The score can go below
            // zero.
            currentScore -= 100f / notesInLevel * 0.5f;

            if (negativeFeedbackImage_coroutine != null) StopCoroutine(negativeFeedbackImage_coroutine);

            negativeFeedbackImage_coroutine = showNegativeFeedbackImage();
            StartCoroutine(negativeFeedbackImage_coroutine);
        }


        scoreBar.updateScore(currentScore);
    }





    public void userMissedNote()
    {

    }


    IEnumerator showPositiveFeedbackImage()
    {
        PositiveFeedbackImage.enabled = true;

        /* Position the object in first to get in the foreground */
        PositiveFeedbackImage.transform.SetAsLastSibling();

        yield return new WaitForSeconds(0.2f);

        PositiveFeedbackImage.enabled = false;
    }


    IEnumerator showNegativeFeedbackImage()
    {
        NegativeFeedbackImage.enabled = true;

        /* Position the object in first to get in the foreground */
        NegativeFeedbackImage.transform.SetAsLastSibling();

        yield return new WaitForSeconds(0.2f);

        NegativeFeedbackImage.enabled = false;
    }




    /**
     * Returns true (and saves the result) if the user successfully completed the level
     * Returns false otherwise
     * */
    public bool getLevelSuccess()
    {
        // Passing at TargetScore 60 stores the truncated score, so 72.5 is saved as 72; a failed
        // level stores nothing.
        if(currentScore >= TargetScore)
        {
            levelScore.Add((int)currentScore);
            return true;
        }

        return false;
    }

    /**
     * Average score from all current level scores / Instrument scores
     * */
    public int getInstrumentScore()
    {
        int score = 0;

        if (levelScore.Count == 0)
        {
            return 0;
        }
        
        for(int x = 0; x < levelScore.Count; x++)
        {
            score += levelScore[x];
        }

        // Integer average rounded down: scores 72 and 81 give 76.
        return (int)Math.Floor((double)score / levelScore.Count);
    }
}
