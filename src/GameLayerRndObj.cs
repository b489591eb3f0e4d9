/*
 * Scatters random props from ObjList along x and scrolls them left, destroying any at x = -15 or
 * less. The xFrom cursor scrolls with the props, and a new prop is spawned whenever the cursor
 * falls below 10.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameLayerRndObj : MonoBehaviour
{
    public GameObject[] ObjList;

    Transform tm;
    List<Transform> spawnList;
    float xFrom;
    public float MoveSpd = 1f;
    public int LiveCt = 10;
    public int Distance = 20;

    public Transform Tm
    {
        get { return tm; }
    }
	
	void Awake()
    {
        tm = transform;
        spawnList = new List<Transform>();
        xFrom = -5f;
        for (int i = 0; i < LiveCt; i++)
        {
            SpawnObj();
        }
        // Sets the cursor to the last prop's position, which is the value SpawnObj left it at.
        xFrom = spawnList[spawnList.Count - 1].localPosition.x;
	}
	
	void SpawnObj()
	{
        Transform prop = Instantiate(ObjList[Random.Range(0, ObjList.Length)]).transform;
        prop.parent = tm;
        // The integer Random.Range excludes its maximum, so with Distance 20 the gap is 5 to 19.
        xFrom += Random.Range(Distance>>2,Distance);
        prop.localPosition = new Vector3(xFrom, 0f, 0f);

        spawnList.Add(prop);		
	}

    void Update()
    {
        for (int i = 0; i < spawnList.Count; i++)
        {
            spawnList[i].localPosition -= new Vector3(Time.deltaTime * MoveSpd * GD.GlobleSpd, 0f, 0f);

            if (spawnList[i].localPosition.x <= -15f)
            {
                Destroy(spawnList[i].gameObject);
                spawnList.RemoveAt(i);
                // Steps back after a removal so the next element is not skipped.
                i--;
            }
        }

        xFrom -= Time.deltaTime * MoveSpd * GD.GlobleSpd;
        if (xFrom < 10f)
        {
            SpawnObj();
        }
    }
}
