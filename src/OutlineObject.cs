/*
 * Draws a sliced, hollow frame over its own GameObject when it starts, coloured and thickened from
 * two settings, and removes it again on Clear. Start builds a child image that ignores layout and
 * is moved last among its siblings, so it draws on top without being arranged as one of the
 * parent's items.
 */
using UnityEngine;
using PELVIREX;
using UnityEngine.UI;

public class OutlineObject : MonoBehaviour, IClear
{
    GameObject img;
    Outline outline;

    void Start()
    {
        img = new GameObject();
        img.transform.SetParent(transform);

        img.name = "outline_image";
        img.transform.SetAsLastSibling();
        img.transform.localScale = Vector3.one * 1;

        Image back_img = img.AddComponent<Image>();
        back_img.sprite = TimeButtonsSelector.Instance.outlineSprite;
        back_img.fillCenter = false;

		back_img.color = GetColorFromSettings();
        back_img.type = Image.Type.Sliced;

        LayoutElement layoutElement = img.AddComponent<LayoutElement>();
        layoutElement.ignoreLayout = true;
        Outline outline = img.AddComponent<Outline>();
        outline.effectColor = GetColorFromSettings();

		// Width variant 0, 1 or 2 gives an effect offset of 1, 2 or 3 units on both axes; any
		// other value keeps the Outline's default distance.
		switch (Settings.GetVariantsObj("switch_width").current)
		{
			case 0:
				img.GetComponent<Outline>().effectDistance = Vector2.one * 1;
				break;
			case 1:
				img.GetComponent<Outline>().effectDistance = Vector2.one * 2;
				break;
			case 2:
				img.GetComponent<Outline>().effectDistance = Vector2.one * 3;
				break;
		}

        img.GetComponent<RectTransform>().ResetPositionsFit();
    }

    public void Clear()
    {
        if (img != null)
            Destroy(img);
        if (outline != null)
            Destroy(outline);

        // Destroys only this component; the host GameObject remains.
        Destroy(this);
    }

    /// <summary>
    /// Maps colour variant 0, 1 and 2 to red, green and white; any other value falls back to red,
    /// the same as 0.
    /// </summary>
    public Color GetColorFromSettings()
    {
        switch(Settings.GetVariantsObj("switch_color").current)
        {
            case 0: return Color.red;
            case 1: return Color.green;
            case 2: return Color.white;
            default: return Color.red;
        }
    }
}
