/*
 * Selects one of several variant objects and shows only that one.
 */
using UnityEngine;

public class CustomizeAbillity : Ability
{
    public int selected;
    public GameObject[] variants;

    public void SetCustom(int index)
    {
        selected = index;
        SetCustom();
    }

    // Shows only the selected variant.
    public void SetCustom()
    {
        // An index outside the range, such as 5 with three variants, hides every variant.
        for (int i = 0; i < variants.Length; i++)
        {
            variants[i].SetActive(i == selected);
        }
    }
}
