/*
 * Bot drives an Animal's movement each frame from its PathFindAbility. While a WallMoveAbility is
 * active, the bot steers toward the path target in local space. Otherwise it copies the path's
 * move direction into MoveAbility. Start caches these abilities and creates a coloured map mark
 * for allies and bosses. If mustLookOnTarget is set, a living bot faces its target once it reaches
 * it. OnDestroy unregisters the bot from BotManager.
 */
using UnityEngine;

public class Bot : Animal
{
    private MoveAbility moveAbility;
    private WallMoveAbility wallMove;
    private PathFindAbility pathFindAbility;
    public bool mustLookOnTarget;
    public Transform spawnPoint;//place where the bot spawn

    private Health health;

    protected void Start()
    {
        moveAbility = GetAbility<MoveAbility>();
        
        pathFindAbility = GetAbility<PathFindAbility>();
        CreateMark();
        health = GetAbility<Health>();
        wallMove = GetAbility<WallMoveAbility>();
    }

    /// <summary>
    /// Ally is tested first, so a bot with both abilities gets an ally colour. An ally mark floats
    /// 10 units above the bot, while a boss mark sits at its position. Reading renderer.material
    /// gives this renderer its own material copy, so recolouring it leaves the prefab's shared
    /// material alone.
    /// </summary>
    private void CreateMark()
    {
        if (GetAbility<AllyAbility>())
        {
            GameObject mark = GamePrefabs.Instance.mapMark;
            mapMark = Instantiate(mark, transform.position + 10 * Vector3.up, mark.transform.rotation);
            mapMark.transform.SetParent(LANRIDOR.GameManager.Instance.mapMarksContainer);
            Renderer renderer = mapMark.GetComponentInChildren<Renderer>();
            Material mat = renderer.material;
            if (GetAbility<ChildAbility>())
            {
                mat.color = Color.green;
            }
            else
            {
                mat.color = Color.yellow;
            }
        }
        else if (GetAbility<BossAbility>())
        {
            GameObject mark = GamePrefabs.Instance.mapMark;
            mapMark = Instantiate(mark, transform.position, mark.transform.rotation);
            mapMark.transform.parent = LANRIDOR.GameManager.Instance.mapMarksContainer;
            Renderer renderer = mapMark.GetComponentInChildren<Renderer>();
            Material mat = renderer.material;
            mat.color = Color.red;
        }
    }

    protected override void Update()
    {
        base.Update();
        // Wall movement takes priority over path movement. The offset to the target is not
        // normalised, so its size scales speed: a target 5 units straight ahead gives z = 5, and
        // WallMoveAbility.Move multiplies that by moveSpeed.
        if (wallMove != null && wallMove.active)
        {
            if (pathFindAbility.target != null)
            {
                var direction = transform.InverseTransformDirection(pathFindAbility.target.position - transform.position);

                wallMove.moveDirection = direction;
            }
            else
            {
                // With no target, forward input stops, but Move still pushes the body into its
                // surface.
                wallMove.moveDirection = Vector3.zero;
            }
        }
        else if (pathFindAbility.active)
        {
            // The path direction is in world space, so it is converted into the local frame that
            // MoveAbility expects.
            var direction = transform.InverseTransformDirection(pathFindAbility.moveDirection);

            moveAbility.moveDirection = direction;
        }

        // The null check on health lets bots without a Health ability still face their target.
        if (mustLookOnTarget && pathFindAbility.TargetReached && health != null && health.Value > 0)
        {
            transform.LookAt(pathFindAbility.target.position.XZ(transform.position));
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // This guards the case where BotManager, or its list, is already gone during teardown.
        if (BotManager.Instance != null && BotManager.Instance.bots != null)
        {
            BotManager.Instance.RemoveBot(this);
        }
    }


}
