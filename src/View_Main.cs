/*
 * The sentence-maker screen: the tiles of the current book (its references) or, without a book, of the
 * pictogram catalogue; a catalog tile opens its content, another tile goes to the sentence bar. In edit mode
 * hidden references show and tiles can be selected.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PELVIREX;

public class View_Main : View
{
	private static View_Main instance;
	public static View_Main Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.FindObjectsOfTypeAll(typeof(View_Main))[0] as View_Main;
			}
			return instance;
		}
	}

	public bool inEditMode;
	public List<int> selectedReferences = new List<int>();
	public SentenceBar sentenceBar;
	public GridContainer container;
	/// <summary>The open catalog: a reference id in a book, a pictogram id otherwise; -1 for the top.</summary>
	public int currentID = -1;

	public override void Enable()
	{
		base.Enable();
		Open(-1);
	}

	void Open(int id)
	{
		container.SortingFunctions["none"] = null;
		container.SortingFunctions["alphabetical"] = delegate (object a, object b) { return string.Compare(Name(a), Name(b), System.StringComparison.CurrentCulture); };
		currentID = id;
		container.Init("main", Elements, id, 5, 3, GridContainer.SpacingSize.small, OnClick);
	}

	List<object> Elements(int id)
	{
		DataReferenceTree view = Data.GetCurrentView();
		if (view != null)
		{
			IEnumerable<int> ids = id < 0 ? view.references.Keys.Where(k => !view.references.Values.Any(r => r.Children.Contains(k))) : view.references[id].Children;
			return ids.Where(view.references.ContainsKey).Select(k => (object)view.references[k]).ToList();
		}
		Pictogram p;
		return Data.pictograms.TryGetValue(id < 0 ? Root() : id, out p) ? p.GetChildrenInits(false) : new List<object>();
	}

	static string Name(object o)
	{
		PictogramReference reference = o as PictogramReference;
		Pictogram pictogram = reference != null ? reference.GetPictogram() : o as Pictogram;
		return pictogram != null ? pictogram.GetName() : "";
	}

	static int Root()
	{
		Pictogram root = Data.pictograms.Values.FirstOrDefault(p => p.Parents.Count == 0);
		return root != null ? root.id : 0;
	}

	void OnClick(object o)
	{
		PictogramReference reference = o as PictogramReference;
		Pictogram pictogram = reference != null ? reference.GetPictogram() : o as Pictogram;
		if (reference != null ? reference.Children.Count > 0 : pictogram.Children.Count > 0)
			Open(reference != null ? reference.id : pictogram.id);
		else if (pictogram != null)
			sentenceBar.AddToBar(pictogram);
	}

	public void Home()
	{
		Open(-1);
	}

	public void EditMode()
	{
		inEditMode = !inEditMode;
		selectedReferences.Clear();
		container.Refresh();
	}

	public void OnCheckmarkClick(View_MainElement element)
	{
		int id = ((IPictogramElement)element.myObject).GetReferenceID();
		if (!selectedReferences.Remove(id))
			selectedReferences.Add(id);
		container.Refresh();
	}

	/// <summary>Opens the choice of a new pictogram for the open catalog (the top of the catalogue in a book).</summary>
	public void NewPictogram()
	{
		int id = Data.GetCurrentView() == null && currentID >= 0 ? currentID : Root();
		View_NewPictogramType.Instance.EnableFromContainer(delegate { container.Refresh(); }, id);
	}
}
