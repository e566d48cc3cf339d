/*
 * Base component for an animal's abilities, which counts as active when no deactivators are
 * registered. AbilityAwake prepares the fields, and AbilityStart marks the ability initialized and
 * applies its first state. After that, AddDeactivator and RemoveDeactivator recompute the state
 * through UpdateState. ChangeState then either toggles the GameObject, so OnEnable/OnDisable run
 * the hooks, or calls OnActivate/OnDeactivate itself. Subclasses override the hooks, Act, item
 * checks and the Animal callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ability : MonoBehaviour
{
    [HideInInspector]
    public Animal animal;
    [HideInInspector]
    public bool playerAbility;
    [HideInInspector]
    public bool inMenu;

    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    public bool active;

    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    public List<Object> deactivators;

    [Header("Ability")]
    public bool disableAbilityItself = true;

    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    public int level;

    [System.NonSerialized]
    bool initialized;

    #region Методы жизненного цикла скрипта
    /// <summary>
    /// Вызывается, когда ЛЮБАЯ абилити на персонаже отработала свои методы OnEnable (То есть слишком рано)
    /// </summary>
    public virtual void AbilityAwake()
    {
        // Build index 0 is treated as the menu scene; once inMenu is set, the base OnActivate and
        // OnDeactivate return early.
        if (Application.loadedLevel == 0)
        {
            inMenu = true;
        }

        // Marks the ability as the player's when its owner is the player instance; subclasses use
        // this flag to gate button sprites, the jump button and rewards.
        if (animal == Player.Instance)
        {
            playerAbility = true;
        }

        // The list is created only here, so AbilityAwake must run before AbilityStart or any
        // AddDeactivator or RemoveDeactivator call.
        deactivators = new List<Object>();        
    }	
	
    /// <summary>
    /// Вызывается тогда, когда абилка и животное уже готовы к работе (Every Awake is already ran)
    /// </summary>
    public virtual void AbilityStart()
    {
        // Set first, so that any OnEnable/OnDisable raised by ChangeState's SetActive runs the
        // hooks itself.
        initialized = true;
        CheckState();
        ChangeState();
    }
    /// <summary>
    /// Эти методы отвечают за предотвращение двойного их использования.
    /// </summary>
    virtual protected void OnEnable()
    {
        // Before AbilityStart the state is not set up yet, so enabling applies state only once
        // initialized.
        if (initialized)
        {
            CheckState();
            ChangeState();
        }
    }	
	
    virtual protected void OnDisable()
    {
        if (initialized)
        {
            // Disabling clears active and runs the hook without touching the deactivators list, so
            // re-enabling recomputes active from that list.
            active = false;
            OnDeactivate();
        }
    }
    #endregion

    virtual protected void OnActivate()
    {
        if (Application.loadedLevel == 0)
        {
            inMenu = true;
        }
        if (inMenu)
        {
            return;
        }
    }
    virtual protected void OnDeactivate()
    {
        if (inMenu)
        {
            return;
        }
    }
    virtual protected void CheckState()
    {
        active = deactivators.Count == 0;
    }
    virtual protected void UpdateState()
    {
        // ChangeState runs only on a real transition. With deactivators [A, B], removing A leaves
        // active false and nothing happens; removing B flips it to true and calls OnActivate.
        bool actBefore = active;
        CheckState();
        if (active != actBefore)
        {
            ChangeState();
        }
    }

    virtual protected void ChangeState()
    {
        // Captured before SetActive to tell whether that call actually raised OnEnable/OnDisable.
        bool wasEnabled = gameObject.activeInHierarchy;
        if (disableAbilityItself)
        {
            // SetActive here raises OnEnable/OnDisable on this component, which run the hooks on
            // their own once initialized, so they are not run a second time below.
            gameObject.SetActive(active);
            // Falls through when not yet initialized, because OnEnable/OnDisable skip the hooks
            // then. It also falls through when activeInHierarchy did not change, for example under
            // an inactive parent, so the hook is still run below.
            if (initialized && gameObject.activeInHierarchy != wasEnabled)
            {
                return;
            }
        }

        if (active)
        {
            OnActivate();
        }
        else
        {
            OnDeactivate();
        }
    }

    public void AddDeactivator(Object deactivator)
    {
        // Duplicates are ignored, so one source blocks the ability at most once and a single
        // RemoveDeactivator call lifts it.
        if (!deactivators.Contains(deactivator))
        {
            deactivators.Add(deactivator);
            UpdateState();
        }
    }

    public bool RemoveDeactivator(Object deactivator)
    {
        bool removed = deactivators.Remove(deactivator);
        // Called even when nothing was removed; UpdateState acts only if active actually changes.
        UpdateState();
        return removed;
    }

    /// <summary>
    /// Выполняет действие, которое задумано в этой способности.
    /// </summary>
    virtual public void Act()
    {
    }

    /// <summary>
    /// Both lookups go through the owning animal, so animal must be assigned before either is used.
    /// </summary>
    public T GetAbility<T>() where T : Ability
    {
        return animal.GetAbility<T>();
    }

    public List<T> GetAbilities<T>() where T : Ability
    {
        return animal.GetAbilities<T>();
    }

    virtual public bool CheckItem(GameObject item)
    {
        return true;
    }

    virtual public void UncheckItem(GameObject item)
    {
        
    }
    
    virtual public void UpdateLevel() { }


	#region Every other Animal method calls every Ability
    /// <summary>
    /// The base version only logs an error; abilities that load cloud data override it.
    /// </summary>
    virtual public void ApplyCloudData(Animal.CloudAbilitiesData data)
    {
        Debug.LogError("Подгрузка данных для этой абилки еще не готова! Может напишешь? ;)");
    }

    virtual protected void OnDestroy()
    {
        
    }

    /// <summary>
    /// Empty defaults, so a subclass overrides only the collision or trigger callbacks it needs.
    /// </summary>
    virtual public void AnimalOnCollisionEnter(Collision col)
    {
    }

    virtual public void AnimalOnCollisionStay(Collision col)
    {

    }

    virtual public void AnimalOnCollisionExit(Collision col)
    {
    }

    virtual public void AnimalOnTriggerEnter(Collider col)
    {

    }

    virtual public void AnimalOnTriggerStay(Collider col)
    {

    }
    
    virtual public void AnimalOnTriggerExit(Collider col)
    {

    }
	#endregion
}
