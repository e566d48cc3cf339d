/*
 * Keeps the number of children saved in PlayerPrefs and spawns each as an ally of this animal.
 */
using UnityEngine;

public class MakeChildAbility : Ability
{
    public Animal childPrefab;
    public int childsCount;

    public override void AbilityStart()
    {
        base.AbilityStart();
        childsCount = PlayerPrefs.GetInt("childsCount");
        // On start, every saved child is spawned again, e.g. a saved 2 gives two cubs.
        for (int i = 0; i < childsCount; i++)
        {
            MakeChild();
        }
    }

    public void Fed()
    {
        childsCount++;
        MakeChild();
        // Feeding raises the count, spawns one child and saves the new count at once.
        PlayerPrefs.SetInt("childsCount", childsCount);
    }

    public void Restart()
    {
        // Only the saved count resets; children already spawned stay.
        childsCount = 0;
        PlayerPrefs.SetInt("childsCount", childsCount);
    }

    void MakeChild()
    {
        // Spawns one unit to the animal's right with its rotation, links the child back here and
        // makes it an ally of this animal.
        Animal child = Instantiate(childPrefab, animal.transform.position + animal.transform.right, animal.transform.rotation);
        child.GetAbility<ChildAbility>().parent = this;
        child.GetAbility<AllyAbility>().SetAlly(animal);
    }
}
