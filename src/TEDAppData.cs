/// <summary>
/// The app's data for the TED exercise service: the key that goes in the x-app-ted header of
/// its calls, the same one that GestoreInterfaccia keeps for the other exercises.
/// </summary>
public static class TEDAppData
{
    public static string CallKey => GestoreInterfaccia.keyServer;
}
