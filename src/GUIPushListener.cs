/*
 * A deferred push listener that also stores one command value, replaced on each AddCommand call.
 */
using UnityEngine;
using System;

public class GUIPushListener<Command,Action> : GUIPushEventListener<Action> 
{
    public GUIPushListener()
    {

    }

    public Command command
    {
        get;
        set;
    }

    public void AddCommand(Command command)
    {
        this.command = command;
    }
}
