namespace Fashionista.GUI.Helpers
{
    /// <summary>
    /// The color layouts of the mesh doll's color presets, as PresetTemplate.GetColor reads them:
    /// the number of colors a preset holds, and which color sits at each index.
    /// </summary>
    public static class MeshDollPreset
    {
        public enum ColorType
        {
            Skin = 3,
            Underwear = 3
        }

        public enum ColorTypeSkin
        {
            SkinTone = 0
        }

        public enum ColorTypeUnderwear
        {
            Dark = 1,
            Mid = 2
        }
    }
}
