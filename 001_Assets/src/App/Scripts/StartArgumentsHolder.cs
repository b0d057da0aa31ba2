//Start arguments of a headless bot client, read from the command line by ProjectInitializer.
public static class StartArgumentsHolder
{
    public static bool isBot;
    public static string deviceId;
    public static string botName;
    public static int skinId;
}
