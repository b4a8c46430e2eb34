/*
 * Colours the button matching the stored difficulty level yellow and the rest white; a press
 * stores the new level, recolours the buttons and logs analytics.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DifficultyPanelSettings_Behaviour : MonoBehaviour {
	/// <summary>
	/// List order must follow the difficulty enum values, because list index and stored level are
	/// used interchangeably.
	/// </summary>
	public List<Button> DifficultyButton;
	// Use this for initialization
	void Start () {
		int diffLevel=Global.Get().gameDataManager.getDifficultyLevel();
		for(int i=0;i<DifficultyButton.Count;i++)
		{
			if(i==diffLevel)
			{
				DifficultyButton[i].GetComponent<Graphic>().color=Color.yellow;
				DifficultyButton[i].GetComponentInChildren<Text>().color=Color.yellow;

			}else{
				DifficultyButton[i].GetComponent<Graphic>().color=Color.white;
				DifficultyButton[i].GetComponentInChildren<Text>().color=Color.white;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// index is cast directly to Difficulty_Level and also used as the list index; e.g. pressing
	/// index 2 stores level 2 and makes only DifficultyButton[2] yellow.
	/// </summary>
	public void difficultyButtonPressed(int index)
	{
		Global.Get().gameDataManager.setDifficultyLevel((GameDataManager.Difficulty_Level)index);

		for(int i=0;i<DifficultyButton.Count;i++)
		{
			if(i==index)
			{
				DifficultyButton[i].GetComponent<Graphic>().color=Color.yellow;
				DifficultyButton[i].GetComponentInChildren<Text>().color=Color.yellow;
			}else{
				DifficultyButton[i].GetComponent<Graphic>().color=Color.white;
				DifficultyButton[i].GetComponentInChildren<Text>().color=Color.white;
			}
		}
		AnalyticsManager.getInstance().trackAnalytics(

			AnalyticsConstants.K_SETT_SET_DIFFICULTY,
			new Dictionary<string,object> () { 
				{ AnalyticsConstants.K_DIFFICULTY_PARAMETER,index}
			}
		);
	}

	/// <summary>
	/// Indexes the list by the stored level, so a level outside the list's range throws.
	/// </summary>
	public Button getSelectedDifficultyButton()
	{
		int diffLevel=Global.Get().gameDataManager.getDifficultyLevel();

		return DifficultyButton[diffLevel];
	}
}
