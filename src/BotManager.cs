/*
 * Gathers each active Bot in the scene once, at Start, into a public list that RemoveBot then
 * trims.
 */
using UnityEngine;
using System.Collections.Generic;

public class BotManager : MonoBehaviour
{
    static BotManager instance;
    public static BotManager Instance
    {
        get
        {
            if (instance == null)
            {
                // The scene is searched only while nothing is cached, and the result stays null if
                // the scene holds no BotManager.
                instance = FindObjectOfType<BotManager>();
            }
            return instance;
        }
    }

    public List<Bot> bots;

    // By Start every Awake has run, children made in Awake included.
    void Start()
    {
        bots = new List<Bot>(FindObjectsOfType<Bot>());
    }

    public void RemoveBot(Bot bot)
    {
        bots.Remove(bot);
    }
}
