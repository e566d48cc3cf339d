/*
 * Tracks one goal of a type and count, and reports kills across the list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Mission
{
    public TaskType type;
    public int count;
    public int progress;

    // Progress is saved under "mission<index>progress", as MissionManager reads it.
    public static void Progress(TaskType type, int amount)
    {
        List<Mission> missions = MissionManager.Instance.missions;
        for (int i = 0; i < missions.Count; i++)
        {
            Mission mission = missions[i];
            // Every unfinished mission of that type advances.
            if (mission.type == type && mission.progress < mission.count)
            {
                // Progress is capped: count 3, progress 2 and amount 5 give 3.
                mission.progress = Mathf.Min(mission.progress + amount, mission.count);
                PlayerPrefs.SetInt("mission" + i + "progress", mission.progress);
            }
        }
    }
}
