/*
 * Resource list entry that shows an icon, title and formatted size, switches between list and grid
 * layouts by reparenting its parts, and loads its icon lazily. Visible fetches the icon from a
 * server URL or a pictogram and evaluates the title and size delegates. Invisible cancels the
 * download, frees any icon created at runtime, shrinks the icon to half size and blanks
 * delegate-driven texts. externalImage marks an icon this object created, and only such icons are
 * destroyed. Set the URL or pictogram before Visible runs, since it reads them at that moment.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using PELVIREX;

public class UniversalResource : MonoBehaviour, IClear, IInit, IDynamicList
{
    public Image img;
    public Image cloud;
    public Text txt;
    public Text sizeText;
    public UniversalResourceLayoutSet listLayout;
    public UniversalResourceLayoutSet gridLayout;
    private VoidMethod onClick;
    public bool externalImage;
    private bool visible = false;

    private StringResultMethod titleMethod;
    private StringResultMethod sizeMethod;

    public string textureURL;
    public Pictogram pictogramTexture;

    private WWW textureWWW;

    public void Init(object o)
    {

    }
    /// <summary>
    /// With this delegate-based setup the texts are computed on each Visible call, so they show the
    /// values current at that time.
    /// </summary>
    public void Init(StringResultMethod titleMethod, StringResultMethod sizeMethod, VoidMethod clickMethod, Sprite s = null)
    {
        DisplayAsList();
        this.titleMethod = titleMethod;
        this.sizeMethod = sizeMethod;

        onClick = clickMethod;
        if (s != null)
        {
            img.sprite = s;
        }

		Visible();
	}

    public void Init(string title, string size, VoidMethod clickMethod, Sprite s = null)
    {
        DisplayAsList();
        txt.text = title;
        // The size is parsed with invariant culture, so a dot decimal is needed, as in "1024.5";
        // non-numeric text throws.
        sizeText.text = Extensions.GetMemoryFormat(float.Parse(size, CultureInfo.InvariantCulture));

        onClick = clickMethod;
        if (s != null)
        {
            img.sprite = s;
        }
        else
        {
            // Without a sprite the icon is hidden instead of showing an empty image.
            img.enabled = false;
        }
    }


    private void ResetScale()
    {
        transform.localScale = Vector3.one;
    }

    public void LoadTextureUrl(string url)
    {
        textureURL = url;

    }

    public void LoadTexturePictogram(Pictogram p)
    {
        pictogramTexture = p;

    }
    public void OnClick()
    {
        if (onClick != null)
        {
            onClick();
        }
    }

    public void Clear()
    {
        Invisible();
        if (externalImage && img.sprite != null)
        {
            if (img.sprite.texture != null)
                Destroy(img.sprite.texture);
            Destroy(img.sprite);
        }
        Destroy(this.gameObject);
    }

    public void DisplayAsList()
    {
        img.transform.SetParent(listLayout.imgParent);
        txt.transform.SetParent(listLayout.txtParent);
        sizeText.transform.SetParent(listLayout.txtSizeParent);
        RefreshLayout();
    }

    public void RefreshLayout()
    {
        img.GetComponent<RectTransform>().ResetPositions();
        txt.GetComponent<RectTransform>().ResetPositions();
        sizeText.GetComponent<RectTransform>().ResetPositions();
    }

    public void DisplayAsGrid()
    {
        img.transform.SetParent(gridLayout.imgParent);
        txt.transform.SetParent(gridLayout.txtParent);
        sizeText.transform.SetParent(gridLayout.txtSizeParent);

    }

    public void Visible()
    {
        visible = true;
		// A URL takes precedence; a pictogram is used only when no URL is set.
		if (!string.IsNullOrEmpty(textureURL))
		{
			textureWWW = ServerManager.GetTextureFromServer(UserConfig.serverURL + textureURL, (bool success, Texture2D texture) => {
				// On failure or a null texture the fallback sprite from StaticElements is shown
				// instead.
				if (success)
				{
					if (texture != null)
					{
						externalImage = true;
						img.sprite = texture.ToSprite();
					}
					else
					{
						img.sprite = StaticElements.Instance.cyrorixLogo;
					}
				}
				else
				{
					img.sprite = StaticElements.Instance.cyrorixLogo;
				}
			});
		}
        else if (pictogramTexture != null)
        {
            ImageUtility.GetTextureSeparated(pictogramTexture, (bytes, o) => {
                // The result can arrive after the entry was destroyed or hidden; this != null
                // catches a destroyed Unity object, and visible drops results that arrive after
                // Invisible.
                if (bytes != null && this != null && visible)
                {
                    // LoadImage resizes the 1x1 placeholder to the decoded image's size.
                    Texture2D texturePicto = new Texture2D(1, 1, TextureFormat.RGBA32, false);
                    texturePicto.LoadImage(bytes);
                    externalImage = true;
					img.sprite = texturePicto.ToSprite();
                    img.enabled = true;
				}
			}, ImageUtility.ImageSize._50);
        }
        // Restores the full scale that Invisible halved.
        img.transform.localScale = Vector3.one;
        if (titleMethod != null)
        {
            txt.text = titleMethod();
        }
        if (sizeMethod != null)
        {
            sizeText.text = sizeMethod();
        }
    }

    public void Invisible()
    {
        visible = false;
        if(textureWWW != null)
        {
            // Dispose aborts the request if it is still running.
            textureWWW.Dispose();
        }
        // Only icons created from a download or pictogram are destroyed; sprites passed to Init
        // are left alone.
        if (externalImage && img.sprite != null)
        {
            if (img.sprite.texture != null)
                Destroy(img.sprite.texture);
            Destroy(img.sprite);
            img.sprite = null;
        }
        img.transform.localScale = Vector2.one / 2;
        // Texts set directly by the string Init are kept, because nothing would regenerate them.
        if (sizeMethod != null)
        {
            sizeText.text = "";
        }
        if (titleMethod != null)
        {
            txt.text = "";
        }
    }  

    /// <summary>
    /// Returns the current text for the title or size label.
    /// </summary>
    public delegate string StringResultMethod();
}

/// <summary>
/// Parent transforms for one arrangement of the icon, title and size label.
/// </summary>
[System.Serializable]
public class UniversalResourceLayoutSet
{
    public Transform imgParent;
    public Transform txtParent;
    public Transform txtSizeParent;
}
