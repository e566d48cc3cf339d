/*
 * Ally bot that follows the object named "Player". It points its path target there, makes itself
 * an ally of Player.Instance and removes the map mark created by Bot.Start. Each frame it shows
 * kostil only while the player's AgeAbility.selected is 0, and it stops wall movement within 1
 * unit of the player.
 */
using UnityEngine;

public class GhostAlly : Bot
{
    GameObject player;
    public GameObject kostil;
    /// <summary>
    /// This field hides Bot's private wallMove, and both are filled by the same GetAbility call.
    /// </summary>
    WallMoveAbility wallMove;

    void Start()
    {
        if (player == null)
        {
            // GameObject.Find returns null when no active object has this name, and the next line
            // then throws.
            player = GameObject.Find("Player");
        }

        GetAbility<PathFindAbility>().target = player.transform;

        base.Start();
        GetAbility<AllyAbility>().SetAlly(Player.Instance);

        wallMove = GetAbility<WallMoveAbility>();

        // Bot.Start made an ally mark, since this bot has an AllyAbility, so the mark is removed
        // here.
        Destroy(mapMark);
    }

    void Update()
    {
        base.Update();

        if (Player.Instance.GetAbility<AgeAbility>().selected == 0)
        {
            kostil.gameObject.SetActive(true);
        }
        else
        {
            kostil.gameObject.SetActive(false);
        }

        Vector3 objective = player.transform.position;
        Vector3 from = transform.position;
        float distance = Vector3.Distance(from, objective);
        // At 0.8 units away the multiplier is 0, so Move produces no forward velocity. At 1 unit
        // or more, full speed returns.
        if (distance < 1)
        {
            wallMove.speedMultiplyer = 0f;
        }
        else
        {
            wallMove.speedMultiplyer = 1f;
        }
    }
}
