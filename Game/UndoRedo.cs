/*
 * Holds one state change as a before and after string with a callback; Un replays the before state
 * and Re replays the after state.
 */
using System.Collections.Generic;
using UnityEngine;

public class UndoRedo
{
    public delegate void Function(string state);
    public Function func;
    public List<string> arg = new List<string>();

    public UndoRedo(Function f, string before, string after)
    {
        func = f;
        arg.Insert(0, before); //before
        arg.Insert(1, after); //after
    }

    public void Un()
    {
        func(arg[0]);
    }

    public void Re()
    {
        func(arg[1]);
    }
}
