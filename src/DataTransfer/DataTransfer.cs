/*
 * Plain value types for passing data: an item with ID, type and count, a map node with position,
 * level and links, and a stage action with frame, points and combat stats. Only ItemInfo is marked
 * Serializable for Unity.
 */
using UnityEngine;
using System;

namespace DataTransfer
{
	[Serializable]
	public struct ItemInfo
	{
		public int itemID;
		public int itemType;
		public int itemCt;
	}

	public struct MapNodeInfo
	{
		public int ID;
		public string NodeName;
		/// <summary>
		/// PageVillage turns literal backslash-n pairs in this text into line breaks.
		/// </summary>
		public string NodeDesc;
		public Vector3 Pos;
		public int TypeCode;
		public int LevelID;
		public int[] Links;
	}

	public struct StageAction
	{
		public int ID;
		public int Action;
		public int Frame;
		public Vector3 StartPt;
		public Vector3 HighPt;
		public int TypeCode;
		public int HP;
		public int Atk;
		public int Def;
		public int GType;
	}
}
