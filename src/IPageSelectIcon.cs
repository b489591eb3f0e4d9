/// <summary>
/// Implemented by pages that pick an entry by index, such as PageVillageShop.
/// </summary>
public interface IPageSelectIcon
{
    void Select(int index);
}
