/*
 * The dialog PELVIREX.UI.Dialogs.FastInfo: a coloured notice that closes by itself after some
 * seconds (0: it stays until clicked); a click closes it and runs onClick.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace PELVIREX.UI.Dialogs
{
    public class FastInfo : MonoBehaviour
    {
        public static void Create(string text, Color color, float seconds, VoidMethod onClick = null)
        {
            FastInfo f = Information.Open<FastInfo>("FastInfo");
            Information.Label(f.transform, "text", text).color = color;
            f.gameObject.AddComponent<Button>().onClick.AddListener(() =>
            {
                Information.Close(f.gameObject);
                if (onClick != null)
                    onClick();
            });
            if (seconds > 0)
                f.StartCoroutine(f.CloseAfter(seconds));
        }

        IEnumerator CloseAfter(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            Information.Close(gameObject);
        }
    }
}
