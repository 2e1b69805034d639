/*
 * One tab of the element picker (View_PickElements): its pictograms, title and colour.
 */
using System.Collections.Generic;
using UnityEngine;

public class PickerCategory
{
    public List<Pictogram> pictograms;
    public string name;
    public Color color;

    public PickerCategory(List<Pictogram> pictograms, string name, Color color)
    {
        this.pictograms = pictograms;
        this.name = name;
        this.color = color;
    }
}
