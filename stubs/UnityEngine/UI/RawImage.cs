// Stand-in for uGUI's RawImage (UnityEngine.UI): the texture as state.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }
}
