/// <summary>
/// Center is 0, and each Left value is the negative of its Right value: 7 for double and 12 for
/// triple.
/// </summary>
public enum TrainAllignment
{
    Center = 0,
    DoubleLeft = -7,
    DoubleRight = 7,
    TripleLeft = -12,
    TripleRight = 12
}
