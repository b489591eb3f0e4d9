/*
 * Village page that shows the current map node's description and hides its shop button when
 * MapEvent offers nothing to buy; the button opens the shop as an exclusive page.
 */
using UnityEngine;

public class PageVillage : Page
{
    public UnityEngine.UI.Text descTxt;
    public GameObject shopBtn;

    const float switchTime = 0.3f;

    public override PageTypes PageEnum
    {
        get { return PageTypes.Village; }
    }

    protected override void InitMe()
    {
        base.InitMe();
        descTxt.text = PlayerInfo.Me.PosNode.NodeDesc.Replace("\\n", "\n");

        // An empty shop list leaves no reason to open VillageShop.
        if (MapEvent.Me.ShopItemList.Count == 0)
        {
            shopBtn.SetActive(false);
        }
    }

    public void ShowVillageShop()
    {
        UiMgr.Me.ShowPage(PageTypes.VillageShop, PageShiftType.AddExclusive);
    }
}
