/// <summary>
/// Marks which kind of collection entry a list button holds: bullet, target or cutin.
/// </summary>
public enum Category
{
    bullet = 0,
    target = 1,
    cutin = 2,
}
