/*
 * Asks the user with a yes/no dialog whether to open Android's accessibility settings, and opens
 * that system page only when they confirm.
 */
using UnityEngine;

namespace PELVIREX
{
    public class AndroidSettings : MonoBehaviour
    {
        public void OpenAccessibilitySettings()
        {
            PELVIREX.UI.Dialogs.PopUpYesNo.Create(
                "Więcej opcji i instalacja kolejnych lektorów dostępne w ustawieniach Androida. Otworzyć ustawienia dostępności Androida?",
                null,
                () =>
                {
                    AndroidNativeUtility.OpenSettingsPage("android.settings.ACCESSIBILITY_SETTINGS");
                },
                0
                );
        }
    }
}
