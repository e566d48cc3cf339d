using UnityEngine;
using UnityEngine.UI;

public class ButtonCoolDown : MonoBehaviour
{
    float readyTime;

    public void SetTimer(float seconds)
    {
        readyTime = Time.time + seconds;
        GetComponent<Button>().interactable = false;
    }

    // Checked in Update rather than a coroutine: the button may be hidden during the cooldown,
    // which would end a coroutine and leave it locked.
    void Update()
    {
        GetComponent<Button>().interactable = Time.time >= readyTime;
    }
}
