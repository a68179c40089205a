/// <summary>
/// Seven station states, with Missed and None alongside the arrival-to-departure sequence.
/// </summary>
public enum StationStatus
{
    Arriving,
    Arrived,
    Missed,
    PeopleOn,
    PeopleOff,
    Departed,
    None,
}
