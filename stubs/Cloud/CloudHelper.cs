// Plain stand-in for the cloud kit's data loader: the one in the scene, if any; loading does
// nothing here (LANRIDORCloud reads the sheets when they are asked for).
using UnityEngine;

public class CloudHelper : MonoBehaviour
{
    public static CloudHelper Instance => FindObjectOfType<CloudHelper>();

    public void LoadData()
    {
    }
}
