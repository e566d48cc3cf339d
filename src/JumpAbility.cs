/*
 * Performs a timed jump that launches the animal and damages an opposing animal caught by its
 * trigger; the jump ends on impact, on timeout or when endurance runs out. While idle, the ability
 * holds itself as a deactivator. When inactive, Act launches the rigidbody and removes that entry,
 * which activates the ability, blocks every MoveAbility and starts the PassiveAbility refresh
 * loop. While active, Act runs JumpAct each tick to steer, drain endurance and deal damage. A
 * collision, the time limit or empty endurance re-adds the self entry, which ends the jump.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LANRIDOR;

public class JumpAbility : PassiveAbility
{
    public Button jumpButton;
    public float maxJumpTime = 3;
    public float damage = 5;
    public float damageMultiplier = 10;
    public float animationDuration = 2;

    private Vector3 jumpVector;

    public List<MoveAbility> moveAbilities;
    private Endurance endurance;
    private FlightSpeedAbility speed;
    private FlightDistanceAbility distance;
    private FatigueAbility fatigue;
    private FlightVectorAbility vector;
    public float[] perLevelMultiplier;
    public StatBar enemyHealthBar;
    [HideInInspector]
    public Coroutine showEnemiesHealthCoroutine;
    public bool singeAnimalPerAttack = true;

    public PlayerTriggerCollider trigger;
    public float enduranceCost = 5;

    float jumpedTime;

    public override void AbilityAwake()
    {
        // Set before base.AbilityAwake so ChangeState never toggles this GameObject and state
        // changes reach the hooks directly.
        disableAbilityItself = false;
        base.AbilityAwake();
    }

    public override void AbilityStart()
    {
        base.AbilityStart();
        // Starts idle: the self entry keeps the ability inactive until Act removes it.
        AddDeactivator(this);
        moveAbilities = GetAbilities<MoveAbility>();
        endurance = GetAbility<Endurance>();
        speed = GetAbility<FlightSpeedAbility>();
        distance = GetAbility<FlightDistanceAbility>();
        fatigue = GetAbility<FatigueAbility>();
        vector = GetAbility<FlightVectorAbility>();
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        foreach (var item in moveAbilities)
        {
            // Movement is blocked for the whole jump, keyed on this so OnDeactivate lifts exactly
            // these entries.
            item.AddDeactivator(this);
        }
        animal.collisionCheckers.Add(this);
        // Start time that JumpAct compares against maxJumpTime.
        jumpedTime = Time.time;
    }
    protected override void OnDisable()
    {
        // Unlike the base OnDisable, this only clears active and does not run OnDeactivate.
        active = false;
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        foreach (var item in moveAbilities)
        {
            item.RemoveDeactivator(this);
        }
        animal.collisionCheckers.Remove(this);
        // Resets the tilt that JumpAct applies to the animator model.
        animal.animator.transform.localRotation = Quaternion.identity;
    }

    protected override void UpdateState()
    {
        base.UpdateState();
        if (jumpButton != null)
        {
            // The button is visible only while this ability is blocked solely by itself, meaning
            // idle and ready. It is hidden mid-jump, when the list is empty, and while any other
            // source blocks the ability.
            jumpButton.gameObject.SetActive(deactivators.Count == 1 && deactivators[0] == this);
        }
    }

    public override void Act()
    {
        if (active)
        {
            JumpAct();
        }
        else if (endurance.Value >= fatigue.currentFatigue * refreshTime)
        {
            // Launch direction in local space from currentVector in degrees: 30 gives (0, 0.5,
            // 0.866), which is then scaled by currentSpeed. The check above requires endurance for
            // at least one tick, fatigue times refreshTime.
            Vector3 vector = new Vector3(0, Mathf.Sin(this.vector.currentVector * Mathf.Deg2Rad), Mathf.Cos(this.vector.currentVector * Mathf.Deg2Rad));
            jumpVector = vector * speed.currentSpeed;
            animal.rb.velocity = animal.transform.TransformDirection(jumpVector);
            Debug.DrawRay(animal.transform.position, animal.transform.TransformDirection(jumpVector), Color.red, 1f);
            // Removing the self entry activates the ability and runs OnActivate.
            RemoveDeactivator(this);
        }
    }


    public override void AnimalOnCollisionEnter(Collision col)
    {
        if (active)
        {
            // On impact, the animal turns to face along forward plus up, using the contact normal
            // as its up so it aligns to the surface, and the jump ends.
            animal.transform.LookAt(animal.transform.forward + animal.transform.up + animal.transform.position, col.contacts[0].normal);
            AddDeactivator(this);
        }
    }

    void JumpAct()
    {
        // The vertical part loses refreshTime before the velocity is applied. It is then
        // overwritten with perLevelMultiplier[level] * 0.05, which also serves as the model's
        // pitch in degrees. With a multiplier of 2 that is 0.1, so the next tick applies 0.1 minus
        // refreshTime.
        jumpVector.y -= refreshTime;
        Vector3 velocity = animal.transform.TransformDirection(jumpVector);
        animal.rb.velocity = velocity;
        jumpVector.y = perLevelMultiplier[level] * 0.05f;
        animal.animator.transform.localRotation = Quaternion.Euler(jumpVector.y, 0, 0);
        animal.animator.SetTrigger("jump");
        animal.animator.SetFloat("moveForward", 0f);

        // Ends the jump after maxJumpTime seconds, but the rest of this tick still runs.
        if (jumpedTime + maxJumpTime < Time.time)
        {
            AddDeactivator(this);
        }

        // Drains fatigue times refreshTime each tick; empty endurance also ends the jump and makes
        // a wall-moving animal fall off.
        endurance.Value -= fatigue.currentFatigue * refreshTime;
        if (endurance.Value <= 0)
        {
            AddDeactivator(this);
            var wallMove = GetAbility<WallMoveAbility>();
            if (wallMove != null)
            {
                wallMove.FallOff();
            }
        }
        // Damage is applied on every tick while an opposing animal stays in the trigger. The loop
        // variable animal shadows the field, hence this.animal for the owner.
        foreach (GameObject item in trigger.collidedObjects)
        {
            if (item != null)
            {
                Animal animal = item.GetComponent<Animal>();
                if (animal != null && this.animal.side != animal.side)
                {
                    Health health = animal.GetAbility<Health>();
                    if (health != null)
                    {
                        // Rewards and mission progress go to the player only when ApplyDamage
                        // returns true. The reward is 25 for an animal without AgressiveAbility,
                        // 100 plus predator and boss progress for a boss, and 50 otherwise.
                        if (health.ApplyDamage(damage * damageMultiplier, true, true) && playerAbility)
                        {
                            if (animal.GetAbility<AgressiveAbility>() == null)
                            {
                                GameManager.Instance.AddMoney(25);
                                Mission.Progress(TaskType.KillPeacefulAnimal, 1);
                            }
                            else if(animal.GetAbility<BossAbility>() != null)
                            {
                                GameManager.Instance.AddMoney(100);
                                Mission.Progress(TaskType.KillPredator, 1);
                                Mission.Progress(TaskType.KillBoss, 1);
                            }
                            else
                            {
                                GameManager.Instance.AddMoney(50);
                                Mission.Progress(TaskType.KillPredator, 1);
                            }
                        }
                        if (playerAbility)
                        {
                            ShowEnemyHealth(health.Value / health.maxValue);
                        }
                    }
                    else
                    {
                        Debug.Log("There is no Health on " + animal.name + ". Make sure everything is fine.");
                    }
                    // Stops after the first opposing animal, even one that has no Health.
                    if (singeAnimalPerAttack)
                    {
                        break;
                    }
                }
            }
        }
    }

    public void ShowEnemyHealth(float value)
    {
        enemyHealthBar.fillAmount = value;
        if (showEnemiesHealthCoroutine != null)
        {
            // Restarting the coroutine keeps the bar visible for 3 seconds after the latest hit.
            StopCoroutine(showEnemiesHealthCoroutine);
        }
        showEnemiesHealthCoroutine = StartCoroutine(ShowEnemiesHealthCoroutine());
    }

    IEnumerator ShowEnemiesHealthCoroutine()
    {
        enemyHealthBar.gameObject.SetActive(true);
        float t = Time.time + 3f;
        while (t > Time.time)
        {
            yield return 0;
        }
        enemyHealthBar.gameObject.SetActive(false);
    }

    public override void UpdateLevel()
    {
        base.UpdateLevel();
        if (playerAbility)
        {
            // For the player, damage scales with level: a multiplier of 1.2 gives 300, and JumpAct
            // deals that times damageMultiplier, 3000 with the default 10. level must be a valid
            // index into perLevelMultiplier.
            damage = perLevelMultiplier[level] * 250;
        }
    }

}
