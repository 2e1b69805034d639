/*
 * The dialog PELVIREX.UI.Dialogs.Toast: a short notice, such as a push notification, that closes by
 * itself after 2 seconds, or 4 when longer is set.
 */
using System.Collections;
using UnityEngine;

namespace PELVIREX.UI.Dialogs
{
    public class Toast : MonoBehaviour
    {
        public static void Create(string text, bool longer)
        {
            Toast t = Information.Open<Toast>("Toast");
            Information.Label(t.transform, "text", text);
            t.StartCoroutine(t.CloseAfter(longer ? 4 : 2));
        }

        IEnumerator CloseAfter(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            Information.Close(gameObject);
        }
    }
}
