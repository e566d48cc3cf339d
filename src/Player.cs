/*
 * Gives global access to the player, found on first use and cached.
 */
using UnityEngine;

public class Player : Animal
{
    static Player instance;
    public static Player Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<Player>();
            }
            return instance;
        }
    }
}
