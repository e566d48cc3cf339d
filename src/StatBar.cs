/*
 * Reads and writes the fill of the Image on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatBar : MonoBehaviour
{
    public float fillAmount
    {
        get { return GetComponent<Image>().fillAmount; }
        set { GetComponent<Image>().fillAmount = value; }
    }
}
