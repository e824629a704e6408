/// <summary>
/// Anything on an airship that can report the group it belongs to.
/// </summary>
public interface IAirshipPart
{
    AirshipGroup AirshipGroup { get; }
}
