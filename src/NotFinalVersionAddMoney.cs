/*
 * Debug helpers that grant currency through the game manager, wipe saved preferences, reload the
 * scene and show the wall movement values as text each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class NotFinalVersionAddMoney : MonoBehaviour {

	public Text debugText;
	public WallMoveAbility wallmove;

	void Start ()
	{
		Destroy (this.gameObject);
	}

	public void AddMoney(int count)
	{
		LANRIDOR.GameManager.Instance.Reward(count);
	}

	public void ClearPlayerPrefs()
	{
		PlayerPrefs.DeleteAll ();
		// Reloads the current scene by its build index.
		SceneManager.LoadScene (Application.loadedLevel);
	}
	void Update ()
	{
		debugText.text = "Speedmult: " + wallmove.speedMultiplyer + "\n moveDirection.z: " + wallmove.moveDirection.z + "\n  tRANS FORW" + wallmove.animal.transform.forward +  "\n sPEED:   " + wallmove.moveSpeed + "\n totalVelocity: " + wallmove.totalVelocity;
	}
}
