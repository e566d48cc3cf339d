// Stand-in for the ad SDK's ad display: it logs the placement asked for and shows no ad.
using UnityEngine;

public class GBNHZshow
{
    public static readonly GBNHZshow Instance = new GBNHZshow();

    public void Show(string placement)
    {
        Debug.Log("Ad placement: " + placement);
    }
}
