/// <summary>
/// Lists nine target kinds, numbered from zero to eight in declaration order.
/// </summary>
public enum TargetType
{
    ヒト = 0,
    神 = 1,
    人形 = 2,
    芸術品 = 3,
    武士 = 4,
    動物 = 5,
    幻獣 = 6,
    不審者 = 7,
    YouTuber = 8,
}
