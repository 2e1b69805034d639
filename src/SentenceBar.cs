/*
 * Stand-in for the app's sentence bar (missing from src; reached only as View_Main.sentenceBar, so
 * the type name is ours): the pictograms of the sentence being built, kept in content and laid out
 * in container.
 */
using System.Collections.Generic;
using UnityEngine;

public class SentenceBar : MonoBehaviour
{
    public Transform container;
    public List<GameObject> content = new List<GameObject>();

    public void AddToBar(Pictogram pictogram)
    {
        throw new System.NotImplementedException();
    }

    public void Replace(GameObject arg1, GameObject arg2)
    {
        throw new System.NotImplementedException();
    }
}
