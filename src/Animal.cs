/*
 * Base for every creature. Awake caches the Animator from its children plus the Rigidbody and
 * AudioSource, then collects every Ability on the object and its children, inactive ones included.
 * It runs three passes over them: each gets its animal reference and AbilityAwake, then all get
 * AbilityStart, then UpdateLevel. So a start step can count on every ability having been awakened.
 * GetAbility and GetAbilities search that list by type, and collisions are passed to the abilities
 * in collisionCheckers.
 */
using UnityEngine;
using System.Collections.Generic;

public class Animal : MonoBehaviour
{
    public List<Ability> abilities;
    public Animator animator;
    public Rigidbody rb;
    public AudioSource audioSource;
    public int side;
    public int size;
    public GameObject mapMark;
    public List<Ability> collisionCheckers;

    public class CloudAbilitiesData { }

    // Done in Awake, not Start: Bot and GhostAlly declare their own Start.
    void Awake()
    {
        animator = GetComponentInChildren<Animator>();
        rb = GetComponent<Rigidbody>();
        audioSource = GetComponent<AudioSource>();
        abilities = new List<Ability>(GetComponentsInChildren<Ability>(true));
        foreach (Ability ability in abilities)
        {
            ability.animal = this;
            ability.AbilityAwake();
        }
        foreach (Ability ability in abilities)
        {
            ability.AbilityStart();
        }
        foreach (Ability ability in abilities)
        {
            ability.UpdateLevel();
        }
    }

    /// <summary>
    /// Returns the first match in list order, subclasses included, or null; for
    /// GetAbility&lt;CustomizeAbillity&gt;, the player's AgeAbility also matches.
    /// </summary>
    public T GetAbility<T>() where T : Ability
    {
        foreach (Ability ability in abilities)
        {
            if (ability is T)
            {
                return (T)ability;
            }
        }
        return null;
    }

    /// <summary>
    /// Also matches subclasses: on the player, CustomizeAbillity gives both the skin and the age
    /// ability.
    /// </summary>
    public List<T> GetAbilities<T>() where T : Ability
    {
        List<T> result = new List<T>();
        foreach (Ability ability in abilities)
        {
            if (ability is T)
            {
                result.Add((T)ability);
            }
        }
        return result;
    }

    protected virtual void Update()
    {
    }

    protected virtual void OnDestroy()
    {
        // The animal's map mark is destroyed with it.
        Destroy(mapMark);
    }

    // Copies: a checker may remove itself while being called.
    void OnCollisionEnter(Collision col)
    {
        foreach (Ability checker in new List<Ability>(collisionCheckers))
        {
            checker.AnimalOnCollisionEnter(col);
        }
    }

    void OnCollisionStay(Collision col)
    {
        foreach (Ability checker in new List<Ability>(collisionCheckers))
        {
            checker.AnimalOnCollisionStay(col);
        }
    }
}
