/*
 * Base for abilities driven through a cooldown button: objects register as activators with
 * duplicates ignored, and the player's button shows while any remain.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActiveAbility : Ability
{
    public ButtonCoolDown buttonCoolDown;

    private List<Object> activators = new List<Object>();

    public void AddActivator(Object key)
    {
        if (!activators.Contains(key))
        {
            activators.Add(key);
        }
    }

    /// <summary>
    /// True only if the key was registered.
    /// </summary>
    public bool RemoveActivator(Object key)
    {
        return activators.Remove(key);
    }

    protected virtual void Update()
    {
        // The player's button shows while at least one activator is present.
        if (playerAbility && buttonCoolDown != null)
        {
            buttonCoolDown.gameObject.SetActive(activators.Count > 0);
        }
    }
}
