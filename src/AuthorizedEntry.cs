/*
 * The carer's gate: Knock runs the action at once when no "password" setting is set, otherwise after the
 * password is typed correctly.
 */
using PELVIREX;
using PELVIREX.UI.Dialogs;
using UnityEngine.Events;
using UnityEngine.UI;

public static class AuthorizedEntry
{
    public static void Knock(UnityAction action)
    {
        InputFieldObj setting = Settings.GetInputFieldObj("password");
        string password = setting != null ? setting.GetValue() : "";
        if (string.IsNullOrEmpty(password))
        {
            action();
            return;
        }
        PopUpText.Create(TextTranslationModule.GetWord("Podaj hasło"), "", null, delegate (string typed)
        {
            if (typed == password)
                action();
            else
                Information.Create(TextTranslationModule.GetWord("Błąd"), TextTranslationModule.GetWord("Błędne hasło."), null, Information.InfoType.Error);
        }, "", 0, 0, InputField.ContentType.Password);
    }
}
