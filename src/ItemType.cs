/// <summary>
/// Two item kinds; Default, being zero, is what an unset field holds.
/// </summary>
public enum ItemType
{
    Default,
    No
}
