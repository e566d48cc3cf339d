/*
 * Shows the enemy health bar with a given fill and hides it three seconds after the latest call.
 */
using UnityEngine;
using System.Collections;

public class AttackAbility : ActiveAbility
{
    public StatBar enemyHealthBar;

    Coroutine showEnemyHealthCoroutine;

    public void ShowEnemyHealth(float value)
    {
        enemyHealthBar.fillAmount = value;
        // Stopping the running timer lets a new hit restart the three seconds instead of an older
        // timer hiding the bar early.
        if (showEnemyHealthCoroutine != null)
        {
            StopCoroutine(showEnemyHealthCoroutine);
        }
        showEnemyHealthCoroutine = StartCoroutine(ShowEnemyHealthCoroutine());
    }

    IEnumerator ShowEnemyHealthCoroutine()
    {
        enemyHealthBar.gameObject.SetActive(true);
        yield return new WaitForSeconds(3f);
        enemyHealthBar.gameObject.SetActive(false);
    }
}
