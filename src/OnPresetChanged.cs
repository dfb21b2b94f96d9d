/*
 * Callback reporting a preset change for an item type, an integer subtype and a preset.
 */
namespace Backend.Collections
{
	public delegate void OnPresetChanged(bool colorPreset, Backend.Assets.ItemType type, int subtype, int preset);
}
