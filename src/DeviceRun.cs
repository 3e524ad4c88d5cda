using VallezaFramework;

/// <summary>The view that Return goes back to.</summary>
public class DeviceRun : BaseWindow
{
}
