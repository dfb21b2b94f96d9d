/*
 * ScriptableObject holding an integer DefaultPreset and four separate arrays of doll presets.
 */
using UnityEngine;

namespace Fashionista.Assets
{
    public class DollPresets : ScriptableObject
    {
        public int DefaultPreset;
        public DollPreset[] Presets;
        public DollPreset[] StoryPresets;
        public DollPreset[] MannequinPresets;
        public DollPreset[] PreviewPresets;
    }
}
