/*
 * A row of the settings screen; the settings' OK and Cancel go over every row.
 */
namespace PELVIREX
{
    public interface ISetMenuElement
    {
        void Cancel();
        void Accept();
        void SetActive(bool active);
    }
}
