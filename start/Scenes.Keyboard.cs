// The scene part of the on-screen keyboard, the settings screen, the click sound and switch access:
// the "KeyboardT" prefab (registered for Resources.Load), the settings screen's category and row prefabs and
// parents, and the scene's AudioController, TimeButtonsSelector, VirtualMouse and GCScrollHelper where no other
// part adds them (VirtualMouse before GCScrollHelper: its Update must run first).
using Cyrorix;
using PELVIREX;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void BuildKeyboard()
    {
        // The keyboard prefab is built before the settings screen.
        KbKeyboardPrefab();
        // Settings and View_Settings are reused if any object already in `built` contains them, so
        // the categories and panels attach to that existing view.
        var settings = KbHave<Settings>("Settings", true);
        var view = KbHave<View_Settings>("View_Settings", false);
        settings.catBtnsParent = Child("categories", view.transform);
        settings.catPanelsParent = Child("panels", view.transform);
        KbButton("okBtn", view.transform, view.OK);
        KbButton("cancelBtn", view.transform, view.Cancel);

        var cat = Prefab<CatBtn>("CatBtn");
        cat.gameObject.AddComponent<Image>();
        cat.gameObject.AddComponent<Button>().onClick.AddListener(cat.Click);
        cat.text = Child("text", cat.transform).gameObject.AddComponent<Text>();
        settings.catBtnPrefab = cat.gameObject;

        var panel = Prefab<CatPanel>("CatPanel");
        // The category panel scrolls vertically only. Its content is listPanel, which is cast to
        // RectTransform, so Child must return a RectTransform there or the cast throws.
        var scroll = panel.gameObject.AddComponent<ScrollRect>();
        scroll.horizontal = false;
        panel.listPanel = Child("listPanel", panel.transform);
        panel.listPanel.gameObject.AddComponent<VerticalLayoutGroup>();
        scroll.content = (RectTransform)panel.listPanel;
        Wire(panel, 0);
        settings.catPanelPrefab = panel.gameObject;

        var input = KbRow<InputFieldSet>("InputFieldSet");
        // KbRow's Wire call must already have filled inputField and placeholderText, because both
        // are dereferenced here without a check.
        input.inputField.onValueChanged.AddListener(input.OnValueChange);
        input.inputField.placeholder = input.placeholderText;
        settings.inputFieldPrefab = input.gameObject;
        var slider = KbRow<SliderSet>("SliderSet");
        slider.slider.onValueChanged.AddListener(slider.OnValueChange);
        settings.sliderPrefab = slider.gameObject;
        var drop = KbRow<DropdownSet>("DropdownSet");
        // A dropdown row opens its list when the whole row is tapped, through a Button on the row
        // itself.
        drop.gameObject.AddComponent<Button>().onClick.AddListener(drop.OpenList);
        settings.dropdownPrefab = drop.gameObject;
        var sw = KbRow<SwitchSet>("SwitchSet");
        // The switch row uses an offset of 0.5, green when on and gray when off. Its child
        // "switch" button calls OnClick.
        sw.offset = 0.5f;
        sw.onColor = Color.green;
        sw.offColor = Color.gray;
        KbButton("switch", sw.transform, sw.OnClick);
        settings.switchPrefab = sw.gameObject;

        KbHave<AudioController>("AudioController", true);
        KbHave<TimeButtonsSelector>("TimeButtonsSelector", true);
        KbHave<VirtualMouse>("VirtualMouse", true);
        KbHave<GCScrollHelper>("GCScrollHelper", false);
    }

    static void KbKeyboardPrefab()
    {
        var kc = Prefab<KeyboardCyrorix>("KeyboardT", "KeyboardT");
        var t = kc.transform;
        kc.input = Child("input", t).gameObject.AddComponent<InputField>();
        // The text field's KeyboardCall keeps word at -1, so a tap on the field calls ClickField
        // rather than SetWord.
        kc.input.gameObject.AddComponent<KeyboardCall>().keyboard = kc;
        kc.bt = new Button[3];
        kc.su = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            // KbButton gets a null action here, so it adds no listener. The click is wired to the
            // KeyboardCall's SetWord below instead.
            kc.bt[i] = KbButton("suggestion" + i, t, null);
            var call = kc.bt[i].gameObject.AddComponent<KeyboardCall>();
            call.keyboard = kc;
            // Suggestion buttons 0, 1 and 2 carry word 0, 1 and 2; a tap on button 1, for example,
            // calls SetWord(1). Slot i of both arrays is filled from that same button.
            call.word = i;
            kc.bt[i].onClick.AddListener(call.SetWord);
            kc.su[i] = Child("text", kc.bt[i].transform).gameObject.AddComponent<Text>();
        }
        kc.CloseGo = KbButton("CloseGo", t, kc.Cancel).gameObject;
        kc.ReadGo = KbButton("ReadGo", t, kc.Read).gameObject;
        kc.keyboard = Child("keys", t).gameObject.AddComponent<Keyboard>();
        var more = Child("additional", t).gameObject.AddComponent<AdditionalKeyboard>();
        more.container = Child("container", more.transform);
        // The additional keyboard and its container start inactive.
        more.gameObject.SetActive(false);
        kc.keyboard.additional = more;
        // ClickAnyEvent is given a fresh, empty UnityEvent here.
        kc.ClickAnyEvent = new UnityEvent();
        kc.color = new Color(0.2f, 0.6f, 1f);
        Wire(kc, 0);
    }

    /// <summary>The object of type T that an earlier part of this scene built, else a new one.</summary>
    static T KbHave<T>(string name, bool active) where T : Component
    {
        // The roots in `built` are searched in order, including inactive children, and the first T
        // found is returned. If a T appears under two roots, the earlier root wins.
        foreach (var p in built)
        {
            var c = p.Key.GetComponentInChildren<T>(true);
            if (c != null) return c;
        }
        return Add<T>(name, null, active);
    }

    static Button KbButton(string name, Transform parent, UnityAction onClick)
    {
        var b = Child(name, parent).gameObject.AddComponent<Button>();
        b.gameObject.AddComponent<Image>();
        // A null action leaves the button without a listener.
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    static T KbRow<T>(string name) where T : Component
    {
        var row = Prefab<T>(name);
        Wire(row, 0);
        return row;
    }
}

/// <summary>The keyboard prefab's persistent calls that carry an argument: a suggestion button's SetWord(word),
/// and a tap in the text field, which places the caret (ClickField).</summary>
public class KeyboardCall : MonoBehaviour, IPointerClickHandler
{
    public KeyboardCyrorix keyboard;
    /// <summary>
    /// A value of -1 marks the text field's instance. Values of 0 and up mark suggestion buttons.
    /// </summary>
    public int word = -1;

    public void SetWord()
    {
        keyboard.SetWord(word);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Suggestion buttons also receive this pointer click, but with word at 0 or more they skip
        // ClickField; their Button's onClick calls SetWord instead.
        if (word < 0) keyboard.ClickField();
    }
}
