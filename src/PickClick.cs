/*
 * Stores this object's level index in GameMgr when it is picked.
 */
using UnityEngine;

public class PickClick : MonoBehaviour
{
	//选取的是哪个关卡
	public int Index;
	//被点击调用的方法
	public void Pick()
	{
		//保存选取的关卡
		GameMgr.Me.SpawnID = Index;
	}
}
