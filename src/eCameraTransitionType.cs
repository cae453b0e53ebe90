/// <summary>
/// Camera transition kinds; DRUNK_ENTER is the only member, with value 0.
/// </summary>
public enum eCameraTransitionType
{
    DRUNK_ENTER = 0,
}
