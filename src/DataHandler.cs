/*
 * Persists game settings and progress in PlayerPrefs through static getter and setter pairs, so
 * any screen can read them without holding an instance. Booleans are saved as the strings "True"
 * or "False" and parsed back with Convert.ToBoolean, with a per-key default when the stored text
 * cannot be parsed. Integers use PlayerPrefs' own int storage.
 */
using UnityEngine;
using System;

public static class DataHandler  {

	public static void SetGamePlayedOnceStatus(bool pbStatus)
	{
		PlayerPrefs.SetString ("GamePlayedOnce", "" + pbStatus);
	}
	
	/// <summary>
	/// An unset key reads back as an empty string, which Convert.ToBoolean rejects, so a fresh
	/// install reports false here.
	/// </summary>
	public static bool GetGamePlayedOnceStatus()
	{
		bool lbStatus;

		try{
			lbStatus = System.Convert.ToBoolean (PlayerPrefs.GetString ("GamePlayedOnce"));
		}
		catch(Exception e)
		{
			lbStatus = false;
		}
		
		return lbStatus;
	}
	
	public static void SetSoundStatus(bool pbStatus)
	{
		PlayerPrefs.SetString ("SoundStatus", "" + pbStatus);
	}
	
	public static bool GetSoundStatus()   
	{
		bool lbStatus;
		
		try{
			lbStatus = System.Convert.ToBoolean(PlayerPrefs.GetString("SoundStatus"));
		}
		catch(Exception e){
			// Unlike the other flags, sound defaults to on when nothing valid is stored.
			lbStatus = true;
		}
		
		return lbStatus;
	}

	public static void SetLevelCompleted(int piLevel)
	{
		PlayerPrefs.SetInt ("LevelCompleted", piLevel);
		// Levels above 25 make the next level 2. For example, SetLevelCompleted(26) stores
		// LevelCompleted 26 and NextLevel 2, while 5 gives NextLevel 6.
		if (piLevel > 25) {
			piLevel = 1;
		}
		PlayerPrefs.SetInt ("NextLevel", piLevel+1);
		PlayerPrefs.SetInt ("LevelStatus", 1);
	}

	public static int GetLevelCompleted()
	{
		return PlayerPrefs.GetInt ("LevelCompleted");	
	}

	public static void SetIsAdsRemoved(bool pbIsRemoved)
	{
		PlayerPrefs.SetString ("IsAdsRemoved", "" + pbIsRemoved);
	}
	
	public static bool GetIsAdsRemoved()   
	{
		bool lbStatus;
		
		try{
			lbStatus = System.Convert.ToBoolean(PlayerPrefs.GetString("IsAdsRemoved"));
		}
		catch(Exception e){
			lbStatus = false;
		}
		
		return lbStatus;
	}
	
	public static void SetLevelBestScore(int piBestScore)
	{
		PlayerPrefs.SetInt ("LevelBestScore", piBestScore);
	}
	
	public static int GetLevelBestScore()
	{
		return PlayerPrefs.GetInt ("LevelBestScore");	
	}

	
	public static void SetLevelAchievedScore(byte piLevelNumber, int piScore)
	{
		// Each level gets its own key, so level 3 is stored under "Level3Score".
		PlayerPrefs.SetInt ("Level"+piLevelNumber+"Score", piScore);

	}
	
	public static uint GetLevelAchievedScore(byte piLevelNumber)
	{
		// A level that was never written reads as 0.
		return (uint)PlayerPrefs.GetInt ("Level"+piLevelNumber+"Score");	
	}
	
	public static void SetIsGameOver(bool pbIsGameOver)
	{
		PlayerPrefs.SetString ("IsGameOver", "" + pbIsGameOver);
	}
	
	public static bool GetIsGameOver()   
	{
		bool lbStatus;
		
		try{
			lbStatus = System.Convert.ToBoolean(PlayerPrefs.GetString("IsGameOver"));
		}
		catch(Exception e){
			lbStatus = false;
		}
		
		return lbStatus;
	}

	public static void SetStateSavedStatus(bool pbIsStateSaved)
	{
		PlayerPrefs.SetString ("IsStateSaved", "" + pbIsStateSaved);
	}
	
	public static bool GetStateSavedStatus()   
	{
		bool lbStatus;
		
		try{
			lbStatus = System.Convert.ToBoolean(PlayerPrefs.GetString("IsStateSaved"));
		}
		catch(Exception e){
			lbStatus = false;
			Debug.Log("Exception");
		}
		
		return lbStatus;
	}
}
