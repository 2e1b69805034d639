/*
 * A cell that a grid (GridContainer, GridToPDF) fills with one object.
 */
using PELVIREX;

public interface IGridElement
{
    void Init(object ob, GridContainer container = null, ObjectMethod onClick = null);
    void Clear();
    int GetID();
}
