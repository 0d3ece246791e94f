/// <summary>
/// Lists six item kinds, numbered from zero to five in declaration order.
/// </summary>
public enum ItemType
{
    文房具 = 0,
    生活用品 = 1,
    幻獣 = 2,
    魚 = 3,
    植物 = 4,
    楽器 = 5,
}
