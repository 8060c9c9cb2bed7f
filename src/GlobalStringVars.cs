/// <summary>
/// Input axis and button names that PlayerInput passes to Unity's Input API.
/// </summary>
public class GlobalStringVars
{
    public const string HORIZONTAL_AXIS = "Horizontal";
    public const string JUMP = "Jump";
}
