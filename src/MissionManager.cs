/*
 * Holds the mission list and its saved progress, found on first use and cached.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionManager : MonoBehaviour
{
    static MissionManager instance;
    public static MissionManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MissionManager>();
            }
            return instance;
        }
    }

    public bool missionMode;
    public List<Mission> missions;

    void Awake()
    {
        // Progress loads by list position, so reordering missions shifts saved values between
        // them.
        for (int i = 0; i < missions.Count; i++)
        {
            missions[i].progress = PlayerPrefs.GetInt("mission" + i + "progress");
        }
    }

    public void Restart()
    {
        for (int i = 0; i < missions.Count; i++)
        {
            // Restart zeros both the in-memory and the saved progress of every mission.
            missions[i].progress = 0;
            PlayerPrefs.SetInt("mission" + i + "progress", 0);
        }
    }
}
