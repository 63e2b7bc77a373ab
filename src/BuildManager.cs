/// <summary>
/// Holds one static flag, isBuildModeActive, false at start.
/// </summary>
public class BuildManager
{
    public static bool isBuildModeActive = false;
}
