/// <summary>
/// Four rarity levels whose names run one to four but whose values run 0 to 3.
/// </summary>
public enum Rarity
{
    one = 0,
    two = 1,
    three = 2,
    four = 3,
}
