/// <summary>
/// Contract UiMgr uses to show, hide, refresh, float and lock pages on its stack.
/// </summary>
public interface IPage
{
    PageTypes PageEnum { get; }
    bool FlagLock { get; set; }
    bool FlagShown { get; }

    void LoadMe();
    void ShowMe();
    void HideMe();
    void RefreshMe();
    void FloatMe();
}
