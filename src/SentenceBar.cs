/*
 * The sentence bar of the main screen (reached as View_Main.sentenceBar): the tiles of the sentence being
 * built, kept in content in order and laid out in container. Its tiles swap places when one is dropped on
 * another (TopBarReplace).
 */
using System.Collections.Generic;
using UnityEngine;

public class SentenceBar : MonoBehaviour
{
    public Transform container;
    public GameObject elementPrefab;
    public List<GameObject> content = new List<GameObject>();

    public void AddToBar(Pictogram pictogram)
    {
        GameObject go = Instantiate(elementPrefab, container, false);
        go.SetActive(true);
        go.GetComponent<IGridElement>().Init(pictogram);
        content.Add(go);
    }

    public void Replace(GameObject dragged, GameObject target)
    {
        int draggedIndex = content.IndexOf(dragged), targetIndex = content.IndexOf(target);
        if (draggedIndex < 0 || targetIndex < 0)
            return;
        content[draggedIndex] = target;
        content[targetIndex] = dragged;
        for (int i = 0; i < content.Count; i++)
            content[i].transform.SetSiblingIndex(i);
    }
}
