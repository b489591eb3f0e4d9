/*
 * A condition that compares an int with ReqValue using one of six operators. It round-trips
 * through a comma-separated string of four ints: item, parameter, operator and required value.
 */
using System;

[Serializable]
public class OCondition
{
    public CheckItem WhichItem;
    public int ItemParam;
    public CheckMark Check;
    public int ReqValue;

    public OCondition()
    {        
    }

    public OCondition(string str)
    {
        FromStr(str);
    }

    public string GetStr()
    {
        return (int)WhichItem + "," + ItemParam + "," + (int)Check + "," + ReqValue;
    }

    public void FromStr(string v)
    {
        string[] tStr = v.Split(',');
        // Needs at least four comma-separated integers, such as "2,0,1,5"; fewer parts or
        // non-numbers throw.
        WhichItem = (CheckItem)int.Parse(tStr[0]);
        ItemParam = int.Parse(tStr[1]);
        Check = (CheckMark)int.Parse(tStr[2]);
        ReqValue = int.Parse(tStr[3]);
    }

    public bool CheckMe(int value)
    {
        switch (Check)
        {
            case CheckMark.Big:
                return value > ReqValue;

            case CheckMark.BigEqual:
                return value >= ReqValue;

            case CheckMark.Equal:
                return value == ReqValue;

            case CheckMark.NotEqual:
                return value != ReqValue;

            case CheckMark.Small:
                return value < ReqValue;

            case CheckMark.SmallEqual:
                return value <= ReqValue;
        }

        // A Check value outside the six cases fails the condition.
        return false;
    }
}
