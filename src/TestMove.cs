using UnityEngine;

public class TestMove : MonoBehaviour {
	public GameObject obj1;
	public GameObject obj2;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.A)){
			// Coinciding objects give a zero direction, so nothing moves.
			Vector3 direction = (obj1.transform.position - obj2.transform.position).normalized;
			
			Vector3 velocity = 0.05f*direction;
			// Swaps components, so direction (1,0,0) moves by (0,0.05,0).
			velocity = new Vector3(velocity.z, velocity.x , velocity.y);
			obj1.transform.Translate(velocity);
		}
	}
}
