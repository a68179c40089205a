/// <summary>
/// Stop grades ranked from Perfect down to Miss, with None declared last.
/// </summary>
public enum StopAccuracy
{
    Perfect,
    Good,
    Mediocre,
    Bad,
    Miss,
    None
}
