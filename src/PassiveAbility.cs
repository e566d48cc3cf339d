using UnityEngine;
using System.Collections;

/// <summary>
/// While active, calls Act on the schedule chosen by type. None starts no loop.
/// </summary>
public class PassiveAbility : Ability
{
    /// <summary>
    /// Should be utilized by Input object and BotController, which are parts of body/head Abilities, to refuse from UPDATE checkings
    /// </summary>
    [Header("Passive")]
    public RefreshType type;
    public float refreshTime;
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    public float delay;

    private Coroutine mainCoroutine;

    #region Мы содержим хитрый цикл, который управляет работой абилки
    protected override void OnActivate()
    {
        base.OnActivate();
        // Only one loop may run; a reactivation replaces it.
        if (mainCoroutine != null)
        {
            StopCoroutine(mainCoroutine);
        }
        // Coroutines cannot start on an inactive GameObject.
        if (!gameObject.activeInHierarchy) {
            gameObject.SetActive(true);
        }
        switch (type)
        {
            case RefreshType.Update:
                mainCoroutine = StartCoroutine(UpdateCoroutine());
                break;
            case RefreshType.FixedUpdate:
                mainCoroutine = StartCoroutine(FixedUpdateCoroutine());
                break;
            case RefreshType.TimedDelay:
                mainCoroutine = StartCoroutine(TimedCoroutine());
                break;
        }
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        if (mainCoroutine != null)
        {
            StopCoroutine(mainCoroutine);
            mainCoroutine = null;
        }
    }
    #endregion

    #region Цикл
    // Всегда вызывается раньше физики
    IEnumerator UpdateCoroutine()
    {
        while (active)
        {
            // Waits first, so Act never runs on the activation frame itself.
            yield return 0;
            if (delay != 0)
            {
                yield return Delay();
            }
            // In Update and FixedUpdate modes refreshTime is overwritten with the frame step. In
            // TimedDelay it is the inspector period.
            refreshTime = Time.deltaTime;
            Act();
        }
    }

    // Всегда вызывается в начале физики, или несколько, или через одну.
    IEnumerator FixedUpdateCoroutine()
    {
        while (active)
        {
            yield return new WaitForFixedUpdate();
            if (delay != 0)
            {
                yield return Delay();
            }
            refreshTime = Time.fixedDeltaTime;
            Act();
        }
    }

    // Это - просто повтор действия с определённой периодичностью.
    IEnumerator TimedCoroutine()
    {
        while (active)
        {
            yield return new WaitForSeconds(refreshTime);
            if (delay != 0)
            {
                yield return Delay();
            }
            Act();
        }
    }

    // Короутина, которая выполняет задержку
    IEnumerator Delay()
    {
        // A one-off pause consumed before the next Act. Negative values are reset to zero.
        if (delay > 0)
        {
            float tempDelay = delay; //Нужно, ведь delay - изменяющийся, а нам нужно его запомнить на время. 
            yield return new WaitForSeconds(tempDelay);
            // Subtracting rather than zeroing keeps any delay added during the wait, e.g. 0.5 set
            // plus 0.3 added mid-wait leaves 0.3.
            delay -= tempDelay;
        }
        else if (delay < 0)
        {
            delay = 0;
        }
    }
    #endregion

    /// <summary>
    /// Это значение указывает, как часто будет обновляться таймер. (При типе Update и FixedUpdate времени отведённые на одну итерацию будут браться динамически)
    /// </summary>
    public enum RefreshType { Update, FixedUpdate, TimedDelay, None };
}
