/*
 * Help pop-up that lists a view's tutorial steps as chapter buttons and shows one at a time in
 * either a centred or a left-image layout. Enable builds the chapter buttons, inserting each
 * step's sub-menu steps right after it at a 10-unit smaller height, then opens the first chapter.
 * Opening a chapter clears both layouts, highlights its button and fills the chosen layout,
 * showing either a rendered capture of a highlighted rect or a fixed sprite. imageCreated records
 * whether the shown sprite was created here, so the next clear knows whether to destroy it or only
 * detach it.
 */
using System.Collections.Generic;
using UnityEngine;
using PELVIREX;
using UnityEngine.UI;

public class Tutorial_PopUp : SubView
{
    public Text title;
    public LayoutSet leftImage;
    public LayoutSet centerImage;
    private LayoutSet currentLayout;
    public Transform chaptersContainer;
    public GameObject chapterPrefab;
    public float elementsHeight = 50;
    private List<GameObject> chapters = new List<GameObject>();

    public List<TutorialStep> currentTutorial;
    private bool imageCreated;

    private static Tutorial_PopUp instance;
    public static Tutorial_PopUp Instance
    {
        get
        {
            if (instance == null)
                instance = Resources.FindObjectsOfTypeAll(typeof(Tutorial_PopUp))[0] as Tutorial_PopUp;

            return instance;
        }
    }

    public void EnableChapter(TutorialChapter tc)
    {
        // Must run before imageCreated is reset, because ClearFields uses the previous chapter's
        // flag to decide whether to destroy its rendered sprite.
        ClearFields();
        imageCreated = false;
        // Every chapter, sub-menu or not, gets the unselected colour before the chosen one is
        // marked.
        foreach (GameObject go in chapters)
        {
            TutorialChapter toMark = go.GetComponent<TutorialChapter>();
            if(toMark.submenu)
            {
                toMark.Mark(ColorsController.Instance.unselectedButton);
            }
            else
                toMark.Mark(ColorsController.Instance.unselectedButton);
        }
        tc.Mark(ColorsController.Instance.selectedButton);
        // NORMAL uses the centred layout; LEFT and any other value use the left-image one.
        switch(tc.ts.layout)
        {
            case TutorialStep.LayoutType.NORMAL: currentLayout = centerImage;break;
            case TutorialStep.LayoutType.LEFT: currentLayout = leftImage;break;
            default: currentLayout = leftImage; break;
        }

        currentLayout.Enable();
        currentLayout.title.text = tc.ts.title;
        currentLayout.text.text = tc.ts.text;
        // A highlight rect takes precedence over an extra sprite.
        if (tc.ts.toHighlight != null)
        {
            currentLayout.img.enabled = true;
            currentLayout.img.transform.localScale = tc.ts.imageScale;
            TakseScreenshot(tc.ts.toHighlight);
            // The sprite arrives later through TakeScreenshotCallback; the flag marks it as
            // created here, so the next clear destroys it.
            imageCreated = true;
        }
        else if (tc.ts.additionallSprite != null)
        {
            currentLayout.img.enabled = true;
            currentLayout.img.transform.localScale = tc.ts.imageScale;
            currentLayout.img.sprite = tc.ts.additionallSprite;
            // The extra sprite comes from the step data, so clearing only detaches it instead of
            // destroying it.
            imageCreated = false;
        }
    }

    public void Enable(List<TutorialStep> currentTutorial)
    {
        ClearFields();
        chapters.CompleteClear(true);
        Enable();
        this.currentTutorial = currentTutorial;
        // The heading names the view currently shown in the left menu.
        title.text = string.Format("Pomoc dla: <i>{0}</i>", View_LeftMenu.Instance.GetCurrentView().viewTitle);
        foreach (TutorialStep ts in currentTutorial)
        {
            GameObject chapter = Instantiate(chapterPrefab, chaptersContainer);
            chapter.SetActive(true);
            chapter.GetComponent<TutorialChapter>().Initialize(ts, false);
            chapter.GetComponent<RectTransform>().sizeDelta = new Vector2(0, elementsHeight);
            chapters.Add(chapter);
            if(ts.subMenu != null)
            {
                foreach(TutorialStep subStep in ts.subMenu.viewTutorial)
                {
                    GameObject subChapter = Instantiate(chapterPrefab, chaptersContainer);
                    subChapter.SetActive(true);
                    subChapter.GetComponent<TutorialChapter>().Initialize(subStep,true);
                    subChapter.GetComponent<RectTransform>().sizeDelta = new Vector2(0, elementsHeight - 10);
                    chapters.Add(subChapter);
                }
            }
        }
        // The step list must be non-empty, since chapters[0] is required here.
        EnableChapter(chapters[0].GetComponent<TutorialChapter>());
    }

    public void Read()
    {
        // Reads aloud the text of the chapter on display; currentLayout is only set once a chapter
        // has been opened.
        SpeakerController.Read(currentLayout.text.text, true);

    }
    private void ClearFields()
    {
        // Both layouts are cleared because the previous chapter may have used either one.
        leftImage.Clear(imageCreated);
        centerImage.Clear(imageCreated);
    }
    public void TakseScreenshot(RectTransform target)
    {
        RenderCanvas render = Instantiate(UniversalElements.Instance.rectRenderPrefab).GetComponent<RenderCanvas>();
        render.cam.backgroundColor = new Color32(17, 21, 32, 255);
        // Asks a new render prefab to capture the target, with 400 tied to the height dimension,
        // and to hand a Texture2D to TakeScreenshotCallback.
        render.Render(RenderCanvas.Dimension.Height, 400, TakeScreenshotCallback, target, true,RenderCanvas.Content.Duplicate, new RenderCanvasOption("Suggestions", RenderCanvasOption.Option.destroyGameObject));
    }
    private void TakeScreenshotCallback(Texture2D tex)
    {
       // Destroys the sprite currently shown, and its texture, before replacing it.
       if(currentLayout.img.sprite != null)
        {
            if (currentLayout.img.sprite.texture != null)
                Destroy(currentLayout.img.sprite.texture);
            Destroy(currentLayout.img.sprite);
        }
        // The sprite covers the whole texture and has its pivot at the centre.
        currentLayout.img.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
       
    }

    public override void Disable()
    {
        base.Disable();
        // Clears the layouts with the current flag and empties the chapter list, so the next
        // Enable starts fresh.
        ClearFields();
        chapters.CompleteClear(true);
    }
}

/// <summary>
/// Groups one layout's root object, body text, title and image.
/// </summary>
[System.Serializable]
public class LayoutSet
{
    public GameObject top;
    public Text text;
    public Text title;
    public Image img;

    public void Enable()
    {
        top.SetActive(true);
    }

    /// <summary>
    /// With destroyImage the sprite and its texture are destroyed; otherwise the sprite is only
    /// detached. Either way the text empties, the image scale resets and the layout hides; the
    /// title text is left as it was.
    /// </summary>
    public void Clear(bool destroyImage)
    {
        text.text = "";
        if (destroyImage)
        {
            if (img.sprite != null)
            {
                if (img.sprite.texture != null)
                    Object.Destroy(img.sprite.texture);
                Object.Destroy(img.sprite);
            }
        }
        else
        {
            img.sprite = null;
        }
        img.transform.localScale = Vector3.one;
        top.SetActive(false);
    }
}
