/*
 * What RenderCanvas does to a child, named, of the duplicated content before rendering.
 */
namespace PELVIREX
{
    public class RenderCanvasOption
    {
        public enum Option { destroyGameObject }

        public string name;
        public Option option;

        public RenderCanvasOption(string name, Option option)
        {
            this.name = name;
            this.option = option;
        }
    }
}
