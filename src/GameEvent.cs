/*
 * Serializable event record holding a check time, conditions, an action, a string parameter and a
 * repeat flag.
 */
using System;

[Serializable]
public class GameEvent
{
    public int ID;
    public int NodeID;

    public string EventName;
    public EventCheckTime When;
    public OCondition[] CheckCondition;

	public EventEnum Do;
	
    public string p1;

    public bool FlagRepeat;
}
