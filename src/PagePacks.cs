/// <summary>
/// Buy closes the page, marks the first pack as bought, swaps PageMain's pack buttons and grants
/// each itemInfo entry with its count.
/// </summary>
public class PagePacks : Page {
	public DataTransfer.ItemInfo[] itemInfo;
	public int price;


	protected override void InitMe() {
		base.InitMe();
	}

	public void Buy() {
		CloseMe();
		PlayerInfo.Me.isBuyFirstPacks = true;
		PageMain.Me.RefreshPackBtn();
		for (int i = 0; i < itemInfo.Length; i++) {
			PlayerInfo.Me.GainItem(itemInfo[i].itemID, itemInfo[i].itemCt);
		}
	}
}
