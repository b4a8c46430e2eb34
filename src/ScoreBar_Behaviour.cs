/*
 * Shows a score from 0 to 100 as a vertical bar whose height and colour tween to the new value on
 * each updateScore call; Start resets it to zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Scripts.Core.Tools.UIShapes;
  
public class ScoreBar_Behaviour : MonoBehaviour {

	// Use this for initialization
	void Start () {
        currentScore = 0;
        updateBar();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    List<Color> colorsArray;

    [HideInInspector]
    public float currentScore;

    public UIRoundRect barGraphics;
    public float Update_Duration = 0.3f;

    float Bar_Width = 104f;
    float Min_Height = 20f;
    float Max_Height = 565f;

    public void updateScore(float score){
        currentScore = score;
        updateBar();
    }

    void updateBar(){
        barGraphics.DOColor(getColorForScore(currentScore),Update_Duration);
        GetComponent<RectTransform>().DOSizeDelta(getSizeForScore(currentScore), Update_Duration);
    }

    Color getColorForScore(float score){
        if(colorsArray == null){
            colorsArray = new List<Color>();
            colorsArray.Add(Utility.colorFromHex("FF2033"));
            colorsArray.Add(Utility.colorFromHex("FFAB00"));
            colorsArray.Add(Utility.colorFromHex("F6FC00"));
            colorsArray.Add(Utility.colorFromHex("DAFF01"));
            colorsArray.Add(Utility.colorFromHex("00FF24"));
        }

        // 100 / Count is integer division, giving 20 with five colours. A score of 45 gives 2.25,
        // floored to index 2, the third colour; the next line clamps any index outside 0 to 4.
        int index = (int)System.Math.Floor(score / (100 / colorsArray.Count));
        index = System.Math.Max(System.Math.Min(index, colorsArray.Count - 1), 0);
        return colorsArray[index];
    }

    Vector2 getSizeForScore(float score){
        // A score of 50 gives 282.5. A score of 2 gives 11.3, raised to 20, and a score of 120
        // gives 678, capped at 565.
        float height = (score / 100f) * Max_Height;
        height = System.Math.Min(System.Math.Max(Min_Height, height), Max_Height);
        return new Vector2(Bar_Width,height);
    }
}
