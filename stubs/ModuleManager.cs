// Stand-in for the ad plug-in's module manager: it shows no ad.
public class ModuleManager
{
    public static readonly ModuleManager Instance = new ModuleManager();

    public void EnterModule(string module, bool showAd)
    {
    }
}
