// Stand-in for Unity's UI package, which is not rebuilt here: a RawImage holds what it would draw.
namespace UnityEngine.UI
{
    public class RawImage : Behaviour
    {
        private static readonly Material s_defaultMaterial = new Material(new Shader("UI/Default"));
        private Material _material;

        public Color color = new Color(1, 1, 1, 1);
        public Texture texture;

        /// <summary>
        /// Falls back to the shared default UI material when none is set, as Unity's Graphic does.
        /// </summary>
        public Material material
        {
            get => _material != null ? _material : s_defaultMaterial;
            set => _material = value;
        }
    }
}
