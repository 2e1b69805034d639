/*
 * The delete area of the communicator: it shows while a command is dragged, and a command dropped
 * on it is removed from the open table.
 */
using UnityEngine;

public class CommandDeleteArea : DropArea
{
    public override void OnDrop(GameObject target)
    {
        PCommand command = target.GetComponent<PCommand>();
        if (command != null)
            View_Communicate.Instance.RemoveCommand(command);
    }
}
