/// <summary>
/// Static analytics wrappers that pass account, item, mission and virtual-currency events as Java
/// calls on QH_SDK.ajo, the cached Android activity. Each one does nothing while ajo is null, as it
/// is before QH_SDK.Start has run.
/// </summary>
public class TDGAAccount
{
	public static void setGender(Gender gender)
	{
        if (QH_SDK.ajo == null)
            return;

        // The enum is passed as its integer value.
        QH_SDK.ajo.Call("setGender", (int)gender);
	}

	public static void setAge(int age)
	{
        if (QH_SDK.ajo == null)
            return;

        QH_SDK.ajo.Call("setAge", age);
	}

	public static void setLevel(int level)
	{
        if (QH_SDK.ajo == null)
            return;

        QH_SDK.ajo.Call("setLevel", level);
	}
}

public class TDGAItem
{
	public static void onPurchase(string item, int itemNumber, double priceInVirtualCurrency)
	{
        if (QH_SDK.ajo == null)
            return;

        // Arguments go over in declared order, with the price as a double.
        QH_SDK.ajo.Call("onPurchase", item, itemNumber, priceInVirtualCurrency);
	}
}

public class TDGAMission
{
	public static void onCompleted(string missionId)
	{
        if (QH_SDK.ajo == null)
            return;

        QH_SDK.ajo.Call("onCompleted", missionId);
	}

	public static void onFailed(string missionId, string cause)
	{
        if (QH_SDK.ajo == null)
            return;

        QH_SDK.ajo.Call("onFailed", missionId, cause);
	}
}

public class TDGAVirtualCurrency
{
	public static void onChargeRequest(string str_orderID, string str_iapID, double db_currencyAmount, double virtualCurrencyAmount, string paymentType)
	{
        if (QH_SDK.ajo == null)
            return;

        // The Java method names differ from the C# ones: onChargeRequest calls ChargeRequest here,
        // and onChargeSuccess and onReward call ChargeSuccess and Reward, so the activity must
        // define those names.
        QH_SDK.ajo.Call("ChargeRequest", str_orderID, str_iapID, db_currencyAmount, virtualCurrencyAmount,paymentType);
	}

	public static void onChargeSuccess(string str_orderID)
	{
        if (QH_SDK.ajo == null)
            return;

        QH_SDK.ajo.Call("ChargeSuccess", str_orderID);
	}

	public static void onReward(double virtualCurrencyAmount, string reason)
	{
        if (QH_SDK.ajo == null)
            return;

        QH_SDK.ajo.Call("Reward", virtualCurrencyAmount, reason);
	}
		
}
