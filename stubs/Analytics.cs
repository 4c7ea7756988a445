// Stand-in for the analytics service: there is no server here to report to.
public class Analytics
{
    public static readonly Analytics Manager = new Analytics();

    public void Load()
    {
    }
}
