// CommandPictogram: one command of a communication
// table: the pictogram shown, the command text and an optional recorded audio (a full path).
// Callers: Data.cs, PCommand.cs, TablePrefab.cs, Resources_Mine.cs.
using System;

[Serializable]
public class CommandPictogram
{
    public int pictogramID;
    public string command;
    public string audioPath;
}
