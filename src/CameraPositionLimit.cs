/*
 * Centres the camera on the player's x and z when enabled, then clamps both every frame between
 * two corner transforms.
 */
using UnityEngine;

public class CameraPositionLimit : MonoBehaviour {

	public Transform limitA;
	public Transform limitB;
	Camera cam;

	float x,z;

	public Transform player;

	void OnEnable(){
		transform.position = new Vector3 (player.position.x, transform.position.y, player.position.z); 
	}

	// Use this for initialization
	void Start () {
		cam = GetComponent<Camera> ();
	}
	
	// Update is called once per frame
	void Update () {
		// With orthographic size 10 and corners at x 0 and 100, x stays between 5 and 95.
		x = Mathf.Clamp (cam.transform.position.x, limitA.position.x+cam.orthographicSize*.5f, limitB.position.x-cam.orthographicSize*.5f);
		z = Mathf.Clamp (cam.transform.position.z, limitA.position.z+cam.orthographicSize*.5f, limitB.position.z-cam.orthographicSize*.5f);

		cam.transform.position = new Vector3 (x, cam.transform.position.y, z);
	}
}
