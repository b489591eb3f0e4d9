using UnityEngine;

public class delmeTest : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Space spawns a slice of this object's sprite.
        if (Input.GetKeyUp(KeyCode.Space))
        {
            GameObject g = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/SliceTemplate"));
            Quad q = g.GetComponent<Quad>();
            q.InitMe(GetComponent<SpriteRenderer>().sprite, new Vector3(-1, 0, 0), new Vector3(1, 1, 1));
        }
	}
}
