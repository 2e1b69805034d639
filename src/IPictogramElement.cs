// Stands in for the app's own interface IPictogramElement (missing from the first commit): what a main-screen
// tile shows, either a pictogram or a reference to one in a book (View_MainElement).

public interface IPictogramElement
{
    bool IsPictogram();
    int GetPictogramID();
    int GetReferenceID();
}
