/*
 * Drives one character per call: it refreshes the input state first, then updates every module,
 * then runs the state manager, so modules and states all act on this call's input.
 */
using System.Collections.Generic;

public class CharacterProcessor : ICharacterProcessor
{
    ICharacterStateManager stateManager;

    ICharacterInputInterface inputInterface;

    List<ICharacterModule> moduleList;

    public bool isFinishProcess
    {
        get;
        set;
    }

    public CharacterProcessor(ICharacterStateManager stateManager, ICharacterInputInterface inputInterface,IStatusFlag statusFlag , List<ICharacterModule> moduleList)
    {
        this.stateManager = stateManager;
        this.inputInterface = inputInterface;
        this.moduleList = moduleList;
    }

    public bool InitializeProcessor()
    {
        bool isFinishModule = true;
        foreach (var module in moduleList)
        {
            // Modules already flagged as initialized are skipped, so a retry repeats only the
            // pending ones; the result is true only when none reported false in this call, and
            // true for an empty list.
            if (module.IsEndInitialize == false)
            {
                if (module.InitializeModule() == false)
                {
                    isFinishModule = false;
                }
                else
                {
                    module.SetInitializeEndFlag();
                }
            }
        }
        return isFinishModule;
    }

    public void Process()
    {
        inputInterface.UpdateInputState();

        foreach (var module in moduleList)
        {
            module.UpdateModule();
        }

        stateManager.UpdateState();
    }
}
