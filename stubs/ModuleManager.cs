// Stand-in for the ad plug-in's module manager: it shows no ad and remembers the module entered.
public class ModuleManager
{
    public static readonly ModuleManager Instance = new ModuleManager();

    public string CurrentModule { get; private set; }

    public void EnterModule(string module, bool showAd)
    {
        CurrentModule = module;
    }
}
