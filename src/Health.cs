/*
 * Tracks an animal's health as a StatAbility value. ApplyDamage lowers it, and once it reaches
 * zero or below, Die plays the death animation, registers this ability as a deactivator on every
 * ability of the animal, and then either ends the game for the player or schedules the body's
 * removal and updates the saved ally and child counts. Resurrect reverses those steps and refills
 * the value to maxValue. For the player, each hit also restarts a short coroutine that fades the
 * UI damage overlay from opaque to transparent.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Health : StatAbility
{
    /// <summary>
    /// Held so that a new hit can stop the running fade before it starts another one.
    /// </summary>
    private Coroutine damageFadeCoroutine;
    private GetAllysAbility getAllysAbility;
    public AudioClip attackedSound;
    public AudioClip deathSound;

    /// <summary>
    /// Real time of the player's most recent hit, taken from Time.realtimeSinceStartup.
    /// </summary>
    public float lastDamage = 0f;
    public AgeAbility age;

    public override void AbilityStart()
    {
        base.AbilityStart();
        // Looked up once here; ApplyDamage skips the ally step while this is null.
        getAllysAbility = GetAbility<GetAllysAbility>();
    }

    public void Resurrect()
    {
        animal.animator.SetBool("dead", false);
        animal.animator.SetTrigger("die");
        // Removing this as a deactivator reverses the AddDeactivator calls made in Die.
        foreach (Ability ability in animal.abilities)
             ability.RemoveDeactivator(this);
        Rigidbody rigidbody = animal.GetComponent<Rigidbody>();
        // Restores rotation-only freezing, which releases the X and Z position lock that Die sets.
        rigidbody.constraints =
            RigidbodyConstraints.FreezeRotationX 
            | RigidbodyConstraints.FreezeRotationY 
            | RigidbodyConstraints.FreezeRotationZ;
            
            UIController.Instance.damageFader.color = new Color(1f, 1f, 1f, 0f);
            Value = maxValue;
    }

    public bool ApplyDamage(float damage, bool isAttack, bool playSound = true)
    {
        // A dead animal takes no further damage and reports no kill.
        if (Value == 0)
            return false;
        Value -= damage;
        if (playerAbility)
        {
            if (getAllysAbility != null)
            {
                // When the player is hit by an attack, there is a one-in-ten chance that a random
                // ally takes 9999 damage.
                if (isAttack && Random.value < 0.1f)
                {
                    AllyAbility ally = getAllysAbility.allies.RandomItem();
                    if (ally != null)
                    {
                        Health health = ally.GetAbility<Health>();
                        health.ApplyDamage(9999f, true);
                    }
                }
            }

            lastDamage = Time.realtimeSinceStartup;
            if (damageFadeCoroutine != null) StopCoroutine(damageFadeCoroutine);
            // No fade starts when age is unset or its selected value is 4, but any running fade
            // has already been stopped above.
            if(age != null && age.selected != 4)
            {
                damageFadeCoroutine = StartCoroutine(DamageFadeCoroutine());
            }
        }

        // Returns true only on the hit that brings health to zero or below, so the caller can
        // detect a kill.
        if (Value <= 0f)
        {
            if (animal.audioSource != null)
                animal.audioSource.PlayOneShot(deathSound);
            Die();
            return true;
        }
        else
        {
            if (playSound)
                if (isAttack && animal.audioSource != null && attackedSound != null)
                    animal.audioSource.PlayOneShot(attackedSound);
        }
        return false;
    }

    public void Regen(float regen)
    {
        Value += regen;
    }

    private void Die()
    {
        animal.animator.SetBool("dead", true);
        animal.animator.SetTrigger("die");
        foreach (Ability ability in animal.abilities)
             ability.AddDeactivator(this);
        Rigidbody rigidbody = animal.GetComponent<Rigidbody>();
        rigidbody.constraints =
            RigidbodyConstraints.FreezePositionX |
            RigidbodyConstraints.FreezePositionZ;
        if (playerAbility)
            LANRIDOR.GameManager.Instance.Lose();
        else
        {
            // A non-player body stays in the scene for 50 seconds before its GameObject is
            // destroyed.
            Destroy(animal.gameObject, 50f);
            AllyAbility allyAbility = GetAbility<AllyAbility>();
            if(allyAbility != null)
            {
                ChildAbility childAbility = GetAbility<ChildAbility>();
                if (childAbility != null)
                {
                    // The decremented counts are written to PlayerPrefs at once so they persist.
                    childAbility.parent.childsCount--;
                    PlayerPrefs.SetInt("childsCount", childAbility.parent.childsCount);
                }
                if (allyAbility.isAlly)
                {
                    GetAllysAbility getAllys = Player.Instance.GetAbility<GetAllysAbility>();
                    getAllys.allies.Remove(allyAbility);
                    getAllys.alliesCount--;
                    PlayerPrefs.SetInt("alliesCount", getAllys.alliesCount);
                }
            }
        }
    }

    IEnumerator DamageFadeCoroutine()
    {
        // The fade lasts 0.3 seconds of scaled time; for example, 0.15 s in, progress is 0.5 and
        // alpha is 0.5.
        float time = Time.time + 0.3f;
        Color fadeColor = Color.white;
        fadeColor.a = 1;
        while (time > Time.time && fadeColor.a > 0f)
        {
            float progress = (Time.time - (time - 0.3f)) / 0.3f;
            fadeColor.a = 1f - progress;
            UIController.Instance.damageFader.color = fadeColor;
            yield return 0;
        }
        // Forces full transparency after the loop, because the last frame inside it can leave
        // alpha above zero.
        fadeColor.a = 0;
        UIController.Instance.damageFader.color = fadeColor;
    }
}
