/*
 * One command of a communication table: the pictogram shown, the command text and an optional
 * recorded audio given by its full path.
 */
using System;

[Serializable]
public class CommandPictogram
{
    public int pictogramID;
    public string command;
    public string audioPath;
}
