/*
 * A special attack that is available only while the normal attack is active. It spends endurance,
 * starts a 10-second button cooldown and damages every opposing animal with Health inside the
 * trigger collider.
 */
using UnityEngine;

public class SuperAttackAbility : ActiveAbility
{
    public PlayerTriggerCollider triggerCollider;
    private AttackAbility attackAbility;
    private Endurance endurance;
    public float enduranceCost = 25;

    public override void AbilityStart()
    {
        base.AbilityStart();
        attackAbility = GetAbility<AttackAbility>();
        endurance = GetAbility<Endurance>();
    }

    protected override void Update()
    {
        base.Update();
        // Each frame, availability follows AttackAbility by adding or removing this ability as its
        // own activator.
        if (attackAbility.active)
            AddActivator(this);
        else
            RemoveActivator(this);
    }

    public override void Act()
    {
        base.Act();
        // Without enough endurance, the action does nothing beyond base.Act.
        if (endurance.Value >= enduranceCost)
        {
            endurance.Value -= enduranceCost;
            buttonCoolDown.SetTimer(10);
            animal.animator.SetTrigger("specialAttack");
            foreach (GameObject collidedObject in triggerCollider.collidedObjects)
            {
                if (collidedObject == null)
                    continue;
                Animal otherAnimal = collidedObject.GetComponent<Animal>();
                if (otherAnimal != null)
                {
                    if (otherAnimal.side != animal.side)
                    {
                        Health health = otherAnimal.GetAbility<Health>();
                        if (health != null)
                        {
                            // Damage grows with level: at level 2 it is 25 + 20 = 45.
                            health.ApplyDamage(25f + level * 10f, true);
                            if (playerAbility)
                            {
                                // Shows the enemy's remaining health as a fraction; for example,
                                // 30 of 100 gives 0.3.
                                attackAbility.ShowEnemyHealth(health.Value / health.maxValue);
                            }
                        }
                    }
                }
            }
        }
    }
}
