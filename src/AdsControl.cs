/*
 * Singleton component that, outside scene index 0, calls
 * GBNHZshow.Instance.Show("missiontrigger1") at most once every 150 seconds of real time, and only
 * after the player has gone 10 seconds without damage. Instance finds or creates the component,
 * and Awake keeps the first one registered. Start caches the player's Health, which Update reads
 * every frame.
 */
using UnityEngine;

public class AdsControl : MonoBehaviour
{
    static AdsControl _instance;
    public static AdsControl Instance
    {
        get
        {
            // Lazy lookup: use a component already in the scene, or else build a new GameObject
            // carrying one.
            if (!_instance)
            {
                _instance = FindObjectOfType<AdsControl>();
                if (!_instance)
                {
                    _instance = new GameObject("AdsControl", typeof(AdsControl)).GetComponent<AdsControl>();
                }
            }
            return _instance;
        }
    }

    void Awake()
    {
        if (!_instance)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            // A duplicate deactivates its own GameObject, so it never runs Update.
            gameObject.SetActive(false);
        }
        // This runs on every Awake, duplicates included, and each one restarts the 150-second
        // countdown.
        lastFreeModeAds = Time.realtimeSinceStartup;
    }

    private int countPauses;
    private int countUpgrades;
    private static float lastAds;
    public static float lastFreeModeAds;

    private int countWinLose;

    void Start()
    {
        countWinLose = PlayerPrefs.GetInt("countWinLose", 0);
        playerHealth = Player.Instance.GetAbility<Health>();
    }

    Health playerHealth;

    public void Update()
    {
        if (Application.loadedLevel == 0)
            return;

        // Both sides are realtimeSinceStartup seconds. For example, with lastFreeModeAds 100 and
        // now 260, the first test passes (250 < 260), but a lastDamage of 255 fails the second
        // (265 > 260), so Show waits until the player has been damage-free for 10 seconds.
        if (lastFreeModeAds + 150 < Time.realtimeSinceStartup && playerHealth.lastDamage + 10 < Time.realtimeSinceStartup)
        {
            lastFreeModeAds = Time.realtimeSinceStartup;
            GBNHZshow.Instance.Show("missiontrigger1");
        }
    }
}
