using UnityEngine;

public class MainPageCharaMover : MonoBehaviour 
{

    private Transform tm;

    public float MoveSpd;

	// Use this for initialization
	void Awake () 
    {
        tm = transform;
	}
	
	// Update is called once per frame
	void Update () 
    {
        tm.localPosition += new Vector3(MoveSpd, 0.0f, 0.0f);

        if (tm.localPosition.x > 10.0f)
        {
            tm.localPosition -= new Vector3(25.0f, 0.0f, 0.0f);
        }
	}
}
