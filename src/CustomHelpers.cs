/*
 * Contains shared helpers. ShuffleList shuffles a list in place. MergeScores combines the score
 * items of several instrument levels into one list ordered by start time. getColorForKeyId picks
 * the display color for a lane letter.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Entity;
using Color = UnityEngine.Color;

public class RandomHelper {
  public static readonly System.Random rnd = new System.Random ();
	/// <summary>
	/// Fisher-Yates shuffle. From the end of the list, each slot swaps with a random slot at or
	/// before it. For three items, index 2 swaps with 0, 1 or 2, then index 1 swaps with 0 or 1.
	/// </summary>
	public static void ShuffleList<T>(IList<T> list)  
	{  
	    System.Random rng = rnd;  
	    int n = list.Count;  
	    while (n > 1) {
	        int k = (rng.Next(0, n)) % n;
	        n--;
	        T value = list[k];
	        list[k] = list[n];
	        list[n] = value;
	    }
	}
}

public class TimelineHelper {
  /// <summary>
  /// Inserts each item after every item already placed whose StartTime is less than or equal to its
  /// own, so the output is sorted and items with equal times keep their input order. For example,
  /// with start times [0,1,1,3], an item starting at 1 goes before the 3.
  /// </summary>
  public static List<ScoreItem> MergeScores(List<InstrumentLevel> levels) {
    List<ScoreItem> outputScore = new List<ScoreItem>();

    foreach(InstrumentLevel level in levels) {
      foreach(ScoreItem scoreItem in level.Score) {
        if(outputScore.Count == 0) {
          outputScore.Add(scoreItem);
        }
        else{
          int i = 0;
          while(i < outputScore.Count && scoreItem.StartTime >= outputScore[i].StartTime) {
            ++i;
          }
          outputScore.Insert(i, scoreItem);
        }
      }
    }

    return outputScore;
  }
  

  /// <summary>
  /// Lane letters other than F, S, D and A fall back to white.
  /// </summary>
  public static Color getColorForKeyId (string keyId) {
    Color value = Color.white;
    switch (keyId) {
      //yellow
      case "F":
        value = Utility.colorFromHex ("FFD600");
        break;
      //green
      case "S":
        value = Utility.colorFromHex ("8BC34A");
        break;
      //orange
      case "D":
        value = Utility.colorFromHex ("FF5722");
        break;
      //blue
      case "A":
        value = Utility.colorFromHex ("536DFE");
        break;
      default:
        break;
    }
    return value;
  }
}
