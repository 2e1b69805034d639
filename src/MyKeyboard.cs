/*
 * Opens an on-screen keyboard under modulesParent, tracks it in currentKeyboard, and sends the
 * text returned on Return to the caller's callback. Opening another keyboard cancels the previous
 * one, and the left menu's return action cancels the current one and calls
 * View_Menu.Instance.Enable.
 */
using PELVIREX;
using PELVIREX.UI.Dialogs;
using Cyrorix;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MyKeyboard
{
    public static KeyboardCyrorix currentKeyboard;

    public static void Create(string initvalue = "", UnityAction<string> callback = null)
    {
        // Puts modulesParent first among its siblings, so it draws behind them; the no-argument
        // callback after initvalue makes it the last sibling again.
        UniversalElements.Instance.modulesParent.SetAsFirstSibling();

        GameObject go = KeyboardCyrorix.Create(
            (s) => //On Return
            {
                if (callback != null)
                {
                    callback(s);
                }
            },
            UniversalElements.Instance.modulesParent,
            initvalue,
            () => {
                UniversalElements.Instance.modulesParent.SetAsLastSibling();
            },
            (list) =>
            {
                if (VirtualMouse.IfSwitch()) 
                {
                    TimeButtonsSelector.Instance.StartSelector(list);
                }
            },
            () =>
            {
                //Keyboard sound
                AudioController.Instance.ClickSound();
            }
            );

        // The old keyboard is cancelled before currentKeyboard is overwritten, since its reference
        // would be lost afterwards.
        if(currentKeyboard != null)
        {
            currentKeyboard.Cancel();
        }

        currentKeyboard = go.GetComponent<KeyboardCyrorix>();

        View_LeftMenu.Instance.SetReturnMethod(new VoidMethod(() =>
        {
            if(currentKeyboard != null)
            {
                currentKeyboard.Cancel();
            }
            View_Menu.Instance.Enable();
        }));
    }
}
