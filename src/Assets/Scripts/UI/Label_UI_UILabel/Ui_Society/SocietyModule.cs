/*
 * Module with no state of its own; it flags itself for automatic ModuleManager registration and
 * leaves OnLoad to BaseObject.
 */
using UnityEngine;

public class SocietyModule : BaseObject
{
    public SocietyModule()
    {
        this.AutoRegisterToModuleManager = true;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
    }
}
