/*
 * Scrolls background tiles left every frame by MoveSpd times GD.GlobleSpd. When the second tile
 * passes x = 0, the first tile jumps ahead by the total width of all tiles. Both lists then rotate
 * together, so each width stays paired with its tile.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameLayer : MonoBehaviour
{
    private static GameLayer me;
    private Transform rootTm;
    public List<Transform> bgList;
    public List<float> bgSizeList;
    private int lastOne;

    public float MoveSpd = 1f;

    public static GameLayer Me
    {
        get { return me; }
    }

    public Transform RootTm
    {
        get { return rootTm; }
    }

    void Awake()
    {
        me = this;
        lastOne = bgList.Count - 1;
        rootTm = transform;
    }
	
	void SwapList()
	{
        // Needs at least two tiles and a bgSizeList of the same length as bgList.
        if (bgList[1].localPosition.x < 0f)
        {
            Transform firstTile = bgList[0];
            float xOffset = 0f;
            for (int i = 0; i <= lastOne; i++)
            {
                // Sizes 10, 10 and 10 move the tile forward by 30, placing it after the last tile.
                xOffset += bgSizeList[i];
            }
            firstTile.localPosition = new Vector3(firstTile.localPosition.x + xOffset, firstTile.localPosition.y, 0f);

            bgList.RemoveAt(0);
            bgList.Add(firstTile);

            float size = bgSizeList[0];
            bgSizeList.RemoveAt(0);
            bgSizeList.Add(size);
        }
	}
	

    void Update()
    {        
		for (int i = 0; i < bgList.Count; i++)
		{
			bgList[i].localPosition -= new Vector3(Time.deltaTime * MoveSpd * GD.GlobleSpd, 0f, 0f);
		}
		SwapList();
    }
}
