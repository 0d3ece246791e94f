/// <summary>
/// Lists the two cutin kinds, Slash and Strike, numbered from zero.
/// </summary>
public enum CutinType
{
    Slash = 0,
    Strike = 1,
}
