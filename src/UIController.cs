/*
 * Gives global access to the UI, found on first use and cached.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    static UIController instance;
    public static UIController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<UIController>();
            }
            return instance;
        }
    }

    public Image damageFader;
    public Text moneyText;

    public void SetMoney(int money)
    {
        // Shows the amount as a plain number.
        moneyText.text = money.ToString();
    }
}
