/*
 * Lets an animal pick food up in its mouth, drop it, or feed it to a nearby child animal.
 * CheckItem and UncheckItem, which this ability registers with its trigger collider, keep the
 * current food candidate in food and nearby ChildAbility instances in childs. Act either parents
 * the candidate to the mouth or releases what is held. While something is held, the attack ability
 * is blocked with this component as its deactivator key, and Update switches the button between
 * the release and feed sprites. AbilityStart must run first, since it fetches the sibling
 * abilities and creates childs.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GrabAbility : ActiveAbility
{
    [Header("Grab")]
    public PlayerTriggerCollider triggerCollider;
    [ColorBackground(ColorBackground.ColorType.ModelDependent)]
    public Transform mouth;
    public Image buttonImage;
    public Sprite grabSprite;
    public Sprite releaseSprite;
    public Sprite feedSprite;

    EatAbility eatAbility;
    AttackAbility attackAbility;
    MakeChildAbility makeChildAbility;
    List<ChildAbility> childs;
    Food food;

    public Food foodInMouth;


    public override void AbilityStart()
    {
        base.AbilityStart();
        eatAbility = GetAbility<EatAbility>();
        attackAbility = GetAbility<AttackAbility>();
        triggerCollider.itemCheckers.Add(this);
        makeChildAbility = GetAbility<MakeChildAbility>();
        childs = new List<ChildAbility>();
    }

    public override void Act()
    {
        base.Act();
        // Grab branch: runs only when the mouth is empty and CheckItem has chosen a food
        // candidate.
        if (foodInMouth == null)
        {
            if (food != null)
            {
                foodInMouth = food;
                // Keyed on this; release and Update (on every frame that the mouth is empty)
                // remove the same key.
                attackAbility.AddDeactivator(this);
                if (attackAbility.enemyHealthBar != null)
                    attackAbility.enemyHealthBar.gameObject.SetActive(false);                
                // Parenting to the mouth makes the food follow it. The 0.1 scale and zeroed local
                // pose place it at the mouth origin, and SetTrigger(true) is paired with
                // SetTrigger(false) on release.
                foodInMouth.transform.parent = mouth;
                foodInMouth.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
                foodInMouth.transform.localPosition = Vector3.zero;
                foodInMouth.transform.localRotation = Quaternion.identity;
                foodInMouth.SetTrigger(true);
                if (playerAbility)
                {
                    buttonImage.sprite = releaseSprite;
                }
            }
        }
        else
        {
            if (playerAbility)
            {
                buttonImage.sprite = grabSprite;
                if (makeChildAbility != null)
                {
                    if(childs.Count > 0)
                    {
                        // When feeding, the food is moved far below the scene to (0, -9999, 0)
                        // before release, and MakeChildAbility.Fed is notified.
                        foodInMouth.transform.position = Vector3.down * 9999;
                        makeChildAbility.Fed();
                    }
                }
            }

            foodInMouth.SetTrigger(false);
            foodInMouth.transform.parent = null;
            attackAbility.RemoveDeactivator(this);
            // food is not cleared here, so the released item stays the candidate until UncheckItem
            // drops it. The rescan below stops at the first item CheckItem accepts.
            foodInMouth = null;
            foreach (var item in triggerCollider.collidedObjects)
            {
                if (CheckItem(item))
                    break;
            }
        }
    }

    protected override void Update()
    {
        base.Update();
        if (foodInMouth == null)
        {
            // Clears this ability's key from the attack ability on every frame the mouth is empty;
            // removing an absent key changes nothing.
            attackAbility.RemoveDeactivator(this);
        }
        else
        {
            bool child = false;
            for (int i = 0; i < childs.Count; i++)
            {
                if (childs[i] == null)
                {
                    // Destroyed children compare equal to null in Unity and are pruned; the i--
                    // keeps the loop from skipping the element that shifts into slot i.
                    childs.RemoveAt(i--);
                }
                else if (childs[i].active)
                {
                    child = true;
                }
            }
            // The feed sprite is shown only while a MakeChildAbility exists and some tracked child
            // is active.
            if (makeChildAbility != null && child == true)
            {
                buttonImage.sprite = feedSprite;
            }
            else
            {
                buttonImage.sprite = releaseSprite;
            }
        }
    }

    public override bool CheckItem(GameObject item)
    {
        // Only a food item can become the candidate; if food is already set, the new item just
        // gets an activator.
        if (item.CompareTag("food"))
        {
            if (food == null)
            {
                food = Food.Check(item);
                // Food bigger than the animal is rejected and false is returned, so the rescans in
                // Act and UncheckItem move on to the next object. For example, size-3 food is
                // skipped by a size-2 animal.
                if (food.size > animal.size)
                {
                    food = null;
                    return false;
                }
            }
            AddActivator(item);
        }
        else if (item.CompareTag("ally"))
        {
            Animal friend = item.GetComponent<Animal>();
            if (friend != null)
            {
                var friendChild = friend.GetAbility<ChildAbility>();
                // Only children whose object is currently active are tracked for feeding.
                if (friendChild != null && friendChild.gameObject.activeSelf)
                {
                    childs.Add(friendChild);
                }
            }
        }
        // The base returns true, so any item that is not rejected ends the rescan loops.
        return base.CheckItem(item);
    }

    public override void UncheckItem(GameObject item)
    {
        if (item.CompareTag("ally"))
        {
            Animal friend = item.GetComponent<Animal>();
            if (friend != null)
            {
                var friendChild = friend.GetAbility<ChildAbility>();
                if (friendChild != null)
                {
                    childs.Remove(friendChild);
                }
            }
        }
        // When RemoveActivator returns true and a candidate exists, the candidate is cleared and
        // the collided objects are rescanned for a new one. When food is null, the method returns
        // before the attack check and the base call.
        if (RemoveActivator(item))
        {
            if (food == null)
            {
                return;
            }
            if (playerAbility)
            {
                buttonImage.sprite = grabSprite;
            }
            food = null;
            foreach (var collided in triggerCollider.collidedObjects)
            {
                if (CheckItem(collided))
                    break;
            }
        }
        if (foodInMouth == null)
        {
            attackAbility.RemoveDeactivator(this);
        }
        base.UncheckItem(item);
    }
}
