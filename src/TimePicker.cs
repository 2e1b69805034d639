/*
 * Runs a dialog of numeric pickers. Create instantiates the prefab under the first Canvas found,
 * and Enable clones one unit row per TimePickerUnit. Disable reads each row's digit text back in
 * the same order, passes the numbers to the callback, and destroys the rows and the dialog. For
 * example, units (9, 0, 23) and (30, 0, 59) left untouched yield [9, 30].
 */
using PELVIREX;
using PELVIREX.UI.Dialogs;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TimePicker : MonoBehaviour
{
    public List<GameObject> units = new List<GameObject>();

    [HideInInspector] public IntListMethod callback;

    public GameObject unit;
    public Transform container;

    public Text titleText;

    private static TimePicker instance;
    public static TimePicker Instance
    {
        get
        {
            if (instance == null)
                instance = Resources.FindObjectsOfTypeAll(typeof(TimePicker))[0] as TimePicker;
            return instance;
        }
    }

    public delegate void IntListMethod(List<int> values);

    public static bool Hello()
    {
        return true;
    }

    public static GameObject Create(List<TimePickerUnit> units, IntListMethod callback, string title = "Podaj liczbę")
    {
        // The title is passed through translation before display, so the default text is looked up
        // as well.
        title = TextTranslationModule.GetWord(title);

        GameObject go = Instantiate(Resources.Load<GameObject>("Dialogs/TimePicker"), FindObjectOfType<Canvas>().GetComponent<RectTransform>());
        go.GetComponent<TimePicker>().Enable(units,  callback, title);
        return go;
    }

    public void Enable(List<TimePickerUnit> units, IntListMethod callback, string title = "Podaj liczbę")
    {
        titleText.text = title;
        foreach (TimePickerUnit item in units)
        {
            GameObject go = Instantiate(unit,container);
            this.units.Add(go);
            go.GetComponent<TimePickerUnitPrefab>().Initialize(item);
            // Each clone is activated explicitly so that it shows even if the template is
            // inactive.
            go.SetActive(true);
        }
        this.callback = callback;
    }

    public void Disable()
    {
        if (callback != null)
        {
            List<int> values = new List<int>();
            foreach (GameObject go in units)
            {
                // int.Parse reads the displayed text, so a padded value such as "05" gives 5.
                values.Add(int.Parse(go.GetComponent<TimePickerUnitPrefab>().digit.text));
            }
            callback(values);
        }

        foreach (GameObject go in units)
        {
            Destroy(go);
        }

        units.Clear();

        Destroy(gameObject);
    }
}

public class TimePickerUnit
{
    public int current;

    public int max;

    public int min;

    /// <summary>
    /// The arguments come in the order current, min, max, which differs from the field order.
    /// </summary>
    public TimePickerUnit(int current, int min, int max)
    {
        this.current = current;
        this.min = min;
        this.max = max;
    }
}
