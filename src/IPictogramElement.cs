/*
 * What a main-screen tile shows: a pictogram, or a reference to one in a book.
 */

public interface IPictogramElement
{
    bool IsPictogram();
    int GetPictogramID();
    int GetReferenceID();
}
