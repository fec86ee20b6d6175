/// <summary>
/// Base of the game's modules; ModuleManager holds them by their type's full name.
/// </summary>
public class BaseObject
{
    /// <summary>
    /// Set by a module that Load registers with ModuleManager.
    /// </summary>
    protected bool AutoRegisterToModuleManager { get; set; }

    /// <summary>
    /// Loads the module: registers it with ModuleManager when it asks to, then runs its OnLoad.
    /// </summary>
    public void Load()
    {
        // Registration comes before OnLoad, so a module can already be found through GetModule
        // while its own OnLoad runs.
        if (AutoRegisterToModuleManager)
        {
            ModuleManager.Instance.RegisterModule(this);
        }
        OnLoad();
    }

    protected virtual void OnLoad()
    {
    }

    /// <summary>
    /// Called by ModuleManager when it lets the module go.
    /// </summary>
    public virtual void Release()
    {
    }
}
