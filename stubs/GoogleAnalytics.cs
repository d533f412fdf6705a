// Stand-in for the analytics service: prints each event.
public class GoogleAnalytics
{
    public static GoogleAnalytics instance = new GoogleAnalytics();

    public void LogEvent(string category, string action) => System.Console.WriteLine("GoogleAnalytics " + category + ": " + action);
}
