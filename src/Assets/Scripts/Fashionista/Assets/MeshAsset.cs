/*
 * Static tables and helpers that tie wardrobe item types to doll mesh templates, layer numbers,
 * color channels and replacement slots, and that turn a LookPresets selection into color and float
 * arrays. Each preset reader takes ids from LookPresets, looks them up in
 * AssetPresetsManager.Instance, copies chosen colors or variables into a fixed-size array, and
 * leaves a default in any slot whose lookup fails. GetColorChannel supplies many of those array
 * indices, GetLipColors reuses GetSkinFaceColors, and GetFaceColors reuses GetSkinBodyColors. The
 * other methods are switches or dictionary lookups over static data that is built by field
 * initializers before the class is first used.
 */
using System.Collections.Generic;
using UnityEngine;
using Backend.Collections;
using Backend.Assets;
using Object = UnityEngine.Object;

namespace Fashionista.Assets
{
    /// <summary>
    /// Every array and the dictionary here are assigned only by static field initializers. The
    /// public accessors hand out the stored array instances themselves rather than copies, so a
    /// caller that writes into a returned array changes what every later caller receives.
    /// </summary>
    public static class MeshAssetUtility
    {

        /// <summary>
        /// Nine template types that make up the doll itself, mannequin variants included.
        /// TryGetAvatarLayer returns true for exactly this set of types.
        /// </summary>
        private static readonly MeshTemplateType[] DollPartsArray = new MeshTemplateType[] {
            MeshTemplateType.Body,
            MeshTemplateType.Eyebrows,
            MeshTemplateType.Eyes,
            MeshTemplateType.Hair,
            MeshTemplateType.Head,
            MeshTemplateType.Lips,
            MeshTemplateType.Nose,
            MeshTemplateType.MannequinHead,
            MeshTemplateType.MannequinBody
        };
        /// <summary>
        /// Four facial-feature types, all also present in DollPartsArray.
        /// </summary>
        private static readonly MeshTemplateType[] FacePartsArray = new MeshTemplateType[] {
            MeshTemplateType.Eyebrows,
            MeshTemplateType.Eyes,
            MeshTemplateType.Lips,
            MeshTemplateType.Nose
        };
        /// <summary>
        /// Fourteen garment and accessory template types; none of them overlaps DollPartsArray.
        /// </summary>
        private static readonly MeshTemplateType[] ClothPartsArray = new MeshTemplateType[] {
           MeshTemplateType.Bag,
            MeshTemplateType.Dress,
            MeshTemplateType.Gloves,
            MeshTemplateType.Hat,
            MeshTemplateType.Jumpsuit,
            MeshTemplateType.Shoes,
            MeshTemplateType.Earrings,
            MeshTemplateType.FaceAccessory,
            MeshTemplateType.Necklace,
            MeshTemplateType.Pants,
            MeshTemplateType.Top,
            MeshTemplateType.Bracelet,
            MeshTemplateType.Scarf,
            MeshTemplateType.Skirt
        };

        /// <summary>
        /// Returns the static array itself, so its order is the order callers iterate in.
        /// </summary>
        public static MeshTemplateType[] DollBodyParts()
        {
            return DollPartsArray;
        }

        public static MeshTemplateType[] FaceParts()
        {
            return FacePartsArray;
        }

        public static MeshTemplateType[] ClothParts()
        {
            return ClothPartsArray;
        }

        /// <summary>
        /// Delegates to the (type, number) overload using the item's TemplateType and Template
        /// fields.
        /// </summary>
        public static string BuildTemplateName(ItemTemplate item)
        {
            return BuildTemplateName(item.TemplateType, item.Template);
        }

        public static string BuildTemplateName(MeshTemplateType type, int template)
        {
            // The enum name comes first, then the number padded to at least two digits: Hair with
            // 3 gives "Hair03", Hair with 12 gives "Hair12", and 123 stays "Hair123" because the
            // pad only sets a minimum width.
            return string.Format("{0}{1:00}", type, template);
        }

        /// <summary>
        /// Reads the type back from a name made by BuildTemplateName.
        /// </summary>
        public static bool TryParseTemplateName(string templateName, out MeshTemplateType type)
        {
            // Strips every trailing digit, not only two, so "Hair03" and "Hair123" both become
            // "Hair". A null name throws here because TrimEnd is called on it directly.
            string typeName = templateName.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
            // Enum.TryParse alone can still succeed on input such as a comma-separated list of
            // names and produce a combined value; IsDefined then rejects any result that is not a
            // single declared member. This overload of TryParse matches case exactly, so "hair03"
            // fails.
            return System.Enum.TryParse(typeName, out type) && System.Enum.IsDefined(typeof(MeshTemplateType), type);
        }

        /// <summary>
        /// Returns three colors in a fixed order: skin, skin shadow, underwear. Each defaults to
        /// white, white and black, so callers always get usable values even when no preset is
        /// found.
        /// </summary>
        public static Color[] GetSkinBodyColors(LookPresets lookPresets)
        {
            var type = ItemType.Body;
            Color skinColor = Color.white;
            Color skinShadow = Color.white;
            Color underwearColor = Color.black;

            PresetTemplate preset = null;
            PresetTemplate presetUnderwear = null;

            // The subcategory is passed as a bare number, and the same number goes to both
            // GetColorPreset and TryGetPresetItem, so the two calls must stay in step.
            int subCategory = 2; //Skin color
            if (AssetPresetsManager.Instance.TryGetPresetItem(lookPresets.GetColorPreset(type, subCategory), out preset, type, subCategory, true))
            {
                // Two colors from the same skin preset become entries 0 and 1 of the result. The
                // local names describe them differently from the slots they fill, so rely on the
                // slot order above rather than on the names.
                Color highlightColor = preset.GetColor((byte)3, (byte)1);
                Color highlightStrength = preset.GetColor((byte)3, (byte)2);
                skinColor = highlightColor;
                skinShadow = highlightStrength;
            }


            // The same local is reused for the second lookup; the skin values are already copied
            // out by this point, so reusing it does not disturb them.
            subCategory = 3; //underwear
            if (AssetPresetsManager.Instance.TryGetPresetItem(lookPresets.GetColorPreset(type, subCategory), out presetUnderwear, type, subCategory, true))
            {
                // Only this single color comes from the underwear preset; if the lookup fails,
                // entry 2 stays black.
                underwearColor = presetUnderwear.GetColor((byte)1, (byte)0);
            }

            return
                new Color[]
                {
                    skinColor, skinShadow, underwearColor
                };
        }

        /// <summary>
        /// Returns a one-element array holding the face skin color. It reads the same skin preset
        /// as GetSkinBodyColors but takes the color at (3, 0) instead of (3, 1), so face and body
        /// skin can differ. Without a preset the value is white.
        /// </summary>
        public static Color[] GetSkinFaceColors(LookPresets lookPresets)
        {
            var type = ItemType.Body;
            int subCategory = 2; //Skin color
            Color skinColor = Color.white;

            PresetTemplate preset = null;
            if (AssetPresetsManager.Instance.TryGetPresetItem(lookPresets.GetColorPreset(type, subCategory), out preset, type, subCategory, true))
            {
                skinColor = preset.GetColor((byte)3, (byte)0);
            }


            return
                new Color[]
                {
                    skinColor
                };
        }

        /// <summary>
        /// Fills six color slots, one per lookup, with each index taken from GetColorChannel:
        /// Face/Eyes goes to 4, Eyeshadow to 0, Eyepencil to 1, Eyeliner to 2, Mascara to 3 and
        /// Glitter to 5. A failed lookup leaves that slot at default(Color), which is all zeros
        /// (transparent black), not white.
        /// </summary>
        public static Color[] GetEyeColors(LookPresets lookPresets)
        {
            var presets = AssetPresetsManager.Instance;
            Color[] colors = new Color[6];

            PresetTemplate preset = null;
            ItemType type = ItemType.Face;
            // This first lookup uses the Face item type rather than Eyes; GetColorChannel maps
            // Face/Eyes to slot 4.
            int subCategory = (int)ItemSubTypeFace.Eyes;

            if (presets.TryGetPresetItem(lookPresets.GetColorPreset(type, subCategory), out preset, type, subCategory, true))
            {
                colors[GetColorChannel(type, subCategory)] = preset.GetColor((byte)1, (byte)0);
            }

            //Eye Color
            type = ItemType.Eyes;
            // From here on the item type is Eyes. Every remaining call reads the color at (1, 0)
            // of its own preset, and only the target slot changes.
            subCategory = (int)ItemSubTypeEyes.Eyeshadow;
            if (presets.TryGetPresetItem(lookPresets.GetColorPreset(type, subCategory), out preset, type, subCategory, true))
            {
                colors[GetColorChannel(type, subCategory)] = preset.GetColor((byte)1, (byte)0);
            }

            subCategory = (int)ItemSubTypeEyes.Glitter;
            if (presets.TryGetPresetItem(lookPresets.GetColorPreset(type, subCategory), out preset, type, subCategory, true))
            {
                colors[GetColorChannel(type, subCategory)] = preset.GetColor((byte)1, (byte)0);
            }

            subCategory = (int)ItemSubTypeEyes.Eyeliner;
            if (presets.TryGetPresetItem(lookPresets.GetColorPreset(type, subCategory), out preset, type, subCategory, true))
            {
                colors[GetColorChannel(type, subCategory)] = preset.GetColor((byte)1, (byte)0);
            }

            subCategory = (int)ItemSubTypeEyes.Eyepencil;
            if (presets.TryGetPresetItem(lookPresets.GetColorPreset(type, subCategory), out preset, type, subCategory, true))
            {
                colors[GetColorChannel(type, subCategory)] = preset.GetColor((byte)1, (byte)0);
            }

            subCategory = (int)ItemSubTypeEyes.Mascara;
            if (presets.TryGetPresetItem(lookPresets.GetColorPreset(type, subCategory), out preset, type, subCategory, true))
            {
                colors[GetColorChannel(type, subCategory)] = preset.GetColor((byte)1, (byte)0);
            }

            return colors;
        }

        /// <summary>
        /// Builds five color slots. The lipstick preset fills slot 0 (Lipstick channel) and slot 3
        /// (Glitter channel), the lipliner preset fills slots 1 and 2, and slot 4 always gets the
        /// face skin color from GetSkinFaceColors. Slots whose preset is missing stay all zero.
        /// </summary>
        public static Color[] GetLipColors(LookPresets lookPresets)
        {
            var presets = AssetPresetsManager.Instance;
            Color[] colors = new Color[5];

            //Lipstick
            PresetTemplate preset = null;
            ItemType type = ItemType.Lips;
            int subCategory = (int)ItemSubTypeLips.Lipstick;

            if (presets.TryGetPresetItem(lookPresets.GetColorPreset(type, subCategory), out preset, type, subCategory, true))
            {
                // The two indices come from two different subtypes, but both colors are read from
                // the lipstick preset; the Glitter subtype is used here only to get slot 3.
                var shineIndex = GetColorChannel(type, subCategory);
                var glitterIndex = GetColorChannel(type, (int)ItemSubTypeLips.Glitter);

                colors[shineIndex] = preset.GetColor((byte)2, (byte)0);
                colors[glitterIndex] = preset.GetColor((byte)2, (byte)1);
            }

            subCategory = (int)ItemSubTypeLips.Lipliner;
            if (presets.TryGetPresetItem(lookPresets.GetColorPreset(type, subCategory), out preset, type, subCategory, true))
            {
                var linerIndex = GetColorChannel(type, subCategory);
                // The second liner slot is derived rather than looked up: the liner channel is 1,
                // so this is 2. Changing the Lipliner entry in GetColorChannel moves both slots
                // together.
                var shadowIndex = linerIndex + 1;
                colors[linerIndex] = preset.GetColor((byte)2, (byte)0);
                colors[shadowIndex] = preset.GetColor((byte)2, (byte)1);
            }

            // Unlike the other slots, this index is fixed at 4 instead of coming from
            // GetColorChannel, and it holds white when no skin preset exists.
            var faceColors = GetSkinFaceColors(lookPresets);
            var index = 4;
            colors[index] = faceColors[0];

            return colors;
        }

        /// <summary>
        /// Collects the five eye item preset ids and forwards them. The overload takes five ints by
        /// position in the order glitter, shadow, pencil, eyeliner, mascara, so the arguments must
        /// keep this order; swapping two would silently read the wrong preset for each.
        /// </summary>
        public static EyeVariables GetEyeVariables(LookPresets lookPresets)
        {
            var glitter = lookPresets.GetItemPreset(ItemType.Eyes, (int)ItemSubTypeEyes.Glitter);
            var shadow = lookPresets.GetItemPreset(ItemType.Eyes, (int)ItemSubTypeEyes.Eyeshadow);
            var pencil = lookPresets.GetItemPreset(ItemType.Eyes, (int)ItemSubTypeEyes.Eyepencil);
            var eyeliner = lookPresets.GetItemPreset(ItemType.Eyes, (int)ItemSubTypeEyes.Eyeliner);
            var mascara = lookPresets.GetItemPreset(ItemType.Eyes, (int)ItemSubTypeEyes.Mascara);

            return GetEyeVariables(glitter, shadow, pencil, eyeliner, mascara);
        }

        /// <summary>
        /// Produces nine floats and one texture id. Slots 0-2 come from glitter at (3,1), (3,2),
        /// (3,0); slot 3 and slots 6-7 come from eyeshadow at (3,2), (3,0), (3,1); slot 4 is
        /// mascara, slot 5 eyeliner and slot 8 pencil, each at (1,0). Missing presets leave 0f.
        /// </summary>
        public static EyeVariables GetEyeVariables(int glitter, int shadow, int pencil, int eyeliner, int mascara)
        {
            var assetPresets = AssetPresetsManager.Instance;
            float[] variables = new float[9];
            // The array is handed to EyeVariables before any slot is written; every value is
            // stored into that same array afterwards, and only TextureId is set on the result
            // directly. The texture id starts at 0.
            EyeVariables result = new EyeVariables(variables, 0);

            PresetTemplate preset = null;
            // These lookups pass false as the last argument, while the color readers above pass
            // true.
            if (assetPresets.TryGetPresetItem(glitter, out preset, ItemType.Eyes, (int)ItemSubTypeEyes.Glitter, false))
            {
                variables[0] = preset.GetVariable((byte)3, (byte)1);
                variables[1] = preset.GetVariable((byte)3, (byte)2);
                variables[2] = preset.GetVariable((byte)3, (byte)0);
            }

            PresetTemplate preset2 = null;
            if (assetPresets.TryGetPresetItem(mascara, out preset2, ItemType.Eyes, (int)ItemSubTypeEyes.Mascara, false))
            {
                variables[4] = preset2.GetVariable((byte)1, (byte)0);
            }

            PresetTemplate preset3 = null;
            if (assetPresets.TryGetPresetItem(eyeliner, out preset3, ItemType.Eyes, (int)ItemSubTypeEyes.Eyeliner, false))
            {
                variables[5] = preset3.GetVariable((byte)1, (byte)0);
            }

            PresetTemplate preset4 = null;
            if (assetPresets.TryGetPresetItem(shadow, out preset4, ItemType.Eyes, (int)ItemSubTypeEyes.Eyeshadow, false))
            {
                // Slot 3 is filled from the eyeshadow preset even though it sits between the
                // glitter slots and the mascara slot, so the slot order does not follow the order
                // of the lookups.
                variables[3] = preset4.GetVariable((byte)3, (byte)2);
                variables[6] = preset4.GetVariable((byte)3, (byte)0);
                variables[7] = preset4.GetVariable((byte)3, (byte)1);
                // The texture id is taken only from the eyeshadow preset; if that lookup fails it
                // stays at 0.
                result.TextureId = preset4.GetTextureId((byte)1, (byte)0);
            }

            PresetTemplate preset5 = null;
            if (assetPresets.TryGetPresetItem(pencil, out preset5, ItemType.Eyes, (int)ItemSubTypeEyes.Eyepencil, false))
            {
                variables[8] = preset5.GetVariable((byte)1, (byte)0);
            }

            return result;
        }

        /// <summary>
        /// Forwards the lipstick and lipliner item preset ids, in that order, to the int overload.
        /// </summary>
        public static float[] GetLipsVariables(LookPresets lookPresets)
        {
            var lipstickPreset = lookPresets.GetItemPreset(ItemType.Lips, (int)ItemSubTypeLips.Lipstick);
            var liplinerPreset = lookPresets.GetItemPreset(ItemType.Lips, (int)ItemSubTypeLips.Lipliner);
            return GetLipsVariables(lipstickPreset, liplinerPreset);
        }

        /// <summary>
        /// Produces eight floats. The lipstick preset supplies six of them at (6,0)-(6,3) into
        /// slots 0-3 and (6,4)-(6,5) into slots 6-7, and the lipliner preset supplies (2,0)-(2,1)
        /// into slots 4-5. A missing preset leaves its slots at 0f.
        /// </summary>
        public static float[] GetLipsVariables(int lipstickPreset, int liplinerPreset)
        {
            var assetPresets = AssetPresetsManager.Instance;
            float[] variables = new float[8];

            PresetTemplate preset = null;
            if (assetPresets.TryGetPresetItem(lipstickPreset, out preset, ItemType.Lips, (int)ItemSubTypeLips.Lipstick, false))
            {
                variables[0] = preset.GetVariable((byte)6, (byte)0);
                variables[1] = preset.GetVariable((byte)6, (byte)1);
                variables[2] = preset.GetVariable((byte)6, (byte)2);
                variables[3] = preset.GetVariable((byte)6, (byte)3);

                // The lipstick values skip over slots 4 and 5, which belong to the liner, so the
                // array is not grouped by preset.
                variables[6] = preset.GetVariable((byte)6, (byte)4);
                variables[7] = preset.GetVariable((byte)6, (byte)5);
            }

            PresetTemplate preset2 = null;
            if (assetPresets.TryGetPresetItem(liplinerPreset, out preset2, ItemType.Lips, (int)ItemSubTypeLips.Lipliner, false))
            {
                variables[4] = preset2.GetVariable((byte)2, (byte)0);
                variables[5] = preset2.GetVariable((byte)2, (byte)1);
            }

            return variables;
        }

        /// <summary>
        /// Six color slots: 0-2 copy skin, shadow and underwear from GetSkinBodyColors, then
        /// Bronzer fills 3, Highlight 4 and Rouge 5 through GetColorChannel. Slots 0-2 therefore
        /// fall back to white, white and black, while a missing makeup preset leaves its slot all
        /// zero.
        /// </summary>
        public static Color[] GetFaceColors(LookPresets lookPresets)
        {
            Color[] colors = new Color[6];

            ItemType type = ItemType.Face;

            // One local is shared by all three makeup lookups; each color is copied into the array
            // before the next lookup overwrites it.
            PresetTemplate preset = null;
            var bodyColors = GetSkinBodyColors(lookPresets);
            colors[0] = bodyColors[0];
            colors[1] = bodyColors[1];
            colors[2] = bodyColors[2];

            int subCategory = (int)ItemSubTypeFace.Bronzer;
            if (AssetPresetsManager.Instance.TryGetPresetItem(lookPresets.GetColorPreset(type, subCategory), out preset, type, subCategory, true))
            {
                colors[GetColorChannel(type, subCategory)] = preset.GetColor((byte)1, (byte)0);
            }

            subCategory = (int)ItemSubTypeFace.Highlight;
            if (AssetPresetsManager.Instance.TryGetPresetItem(lookPresets.GetColorPreset(type, subCategory), out preset, type, subCategory, true))
            {
                colors[GetColorChannel(type, subCategory)] = preset.GetColor((byte)1, (byte)0);
            }

            subCategory = (int)ItemSubTypeFace.Rouge;
            if (AssetPresetsManager.Instance.TryGetPresetItem(lookPresets.GetColorPreset(type, subCategory), out preset, type, subCategory, true))
            {
                colors[GetColorChannel(type, subCategory)] = preset.GetColor((byte)1, (byte)0);
            }

            return colors;
        }

        /// <summary>
        /// Only Eyes/Eyeshadow maps to channel 3; every other eye subtype and every other item type
        /// gives 0, so 0 is both a real channel and the fallback.
        /// </summary>
        public static int GetTextureChannel(ItemType type, int subCategory)
        {
            if (type == ItemType.Eyes)
            {
                var cat = (ItemSubTypeEyes)subCategory;
                if (cat == ItemSubTypeEyes.Eyeshadow)
                {
                    return 3;
                }
                else
                {
                    return 0;
                }
            }

            return 0;
        }

        /// <summary>
        /// Maps an item type, and for some types its subtype, to a mesh template. Any combination
        /// not listed, such as Intimates, accessories other than Gloves, or unlisted jewelry, face
        /// or body subtypes, reaches the final return and yields Bag, the same value real bags get,
        /// so callers cannot tell a miss from a bag.
        /// </summary>
        public static MeshTemplateType ItemTypeToMeshTemplateType(ItemType type, int subType)
        {
            switch (type)
            {
                case ItemType.Tops: return MeshTemplateType.Top;
                case ItemType.Bottoms: return MeshTemplateType.Pants;
                case ItemType.Dresses: return MeshTemplateType.Dress;
                case ItemType.Shoes: return MeshTemplateType.Shoes;
                case ItemType.Bags: return MeshTemplateType.Bag;
                case ItemType.Accessories:
                    // Only Gloves has a mesh template here; any other accessory subtype breaks out
                    // of the outer switch and ends at the Bag fallback.
                    switch ((ItemSubTypeAccessories)subType)
                    {
                        case ItemSubTypeAccessories.Gloves:
                            return MeshTemplateType.Gloves;
                    }
                    break;
                // Outerwear maps to Pants, the same template Bottoms uses.
                case ItemType.Outwear: return MeshTemplateType.Pants;
                case ItemType.Jumpsuits: return MeshTemplateType.Jumpsuit;
                case ItemType.Intimates: break;
                case ItemType.Jewelry:
                    switch ((ItemSubTypeJewelry)subType)
                    {
                        case ItemSubTypeJewelry.Earrings: return MeshTemplateType.Earrings;
                        case ItemSubTypeJewelry.Necklace: return MeshTemplateType.Necklace;
                        case ItemSubTypeJewelry.FaceJewelry: return MeshTemplateType.FaceAccessory;
                    }
                    break;
                // FaceShape and the three makeup subtypes Highlight, Rouge and Bronzer all map to
                // Head, so makeup goes on the head mesh rather than on a mesh of its own.
                case ItemType.Face:
                    switch ((ItemSubTypeFace)subType)
                    {
                        case ItemSubTypeFace.FaceShape: return MeshTemplateType.Head;
                        case ItemSubTypeFace.Eyes: return MeshTemplateType.Eyes;
                        case ItemSubTypeFace.Eyebrows: return MeshTemplateType.Eyebrows;
                        case ItemSubTypeFace.Nose: return MeshTemplateType.Nose;
                        case ItemSubTypeFace.Mouth: return MeshTemplateType.Lips;
                        case ItemSubTypeFace.Highlight: return MeshTemplateType.Head;
                        case ItemSubTypeFace.Rouge: return MeshTemplateType.Head;
                        case ItemSubTypeFace.Bronzer: return MeshTemplateType.Head;
                    }
                    break;
                case ItemType.Hair: return MeshTemplateType.Hair;
                case ItemType.Lips: return MeshTemplateType.Lips;
                case ItemType.Eyes: return MeshTemplateType.Eyes;
                // Any of these three body subtypes gives Body; other body subtype values fall
                // through to Bag.
                case ItemType.Body:
                    switch ((ItemSubTypeBody)subType)
                    {
                        case ItemSubTypeBody.Poses:
                        case ItemSubTypeBody.SkinColor:
                        case ItemSubTypeBody.UnderwearColor: 
                            return MeshTemplateType.Body;
                    }
                    break;
            }
            
            return MeshTemplateType.Bag;
        }

        /// <summary>
        /// Returns true with a layer for each of the nine doll-part types in DollPartsArray; Hair
        /// gets 49 and every other part gets 0. Any other template type returns false with layer
        /// set to 0, which matches the value several valid parts also get, so check the return
        /// value.
        /// </summary>
        public static bool TryGetAvatarLayer(MeshTemplateType type, out int layer)
        {
            switch (type)
            {
                case MeshTemplateType.Body: layer = 0; break;
                case MeshTemplateType.Eyebrows: layer = 0; break;
                case MeshTemplateType.Eyes: layer = 0; break;
                case MeshTemplateType.Hair: layer = 49; break;
                case MeshTemplateType.Head: layer = 0; break;
                case MeshTemplateType.Lips: layer = 0; break;
                case MeshTemplateType.Nose: layer = 0; break;
                case MeshTemplateType.MannequinHead: layer = 0; break;
                case MeshTemplateType.MannequinBody: layer = 0; break;
                default: layer = 0; return false;
            }

            return true;
        }

        /// <summary>
        /// Dispatches to a per-category table. Item types without a table (Face, Hair, Lips, Eyes,
        /// Body) and unlisted subtypes return 0, and 0 is also the real layer for Handbags, so a
        /// result of 0 does not by itself mean the pair was unknown.
        /// </summary>
        public static int GetItemLayer(ItemType type, int subType)
        {
            switch (type)
            {
                case ItemType.Tops: return GetTopsItemLayer(subType);
                case ItemType.Bottoms: return GetBottomsItemLayer(subType);
                case ItemType.Dresses: return GetDressesItemLayer(subType);
                case ItemType.Shoes: return GetShoesItemLayer(subType);
                case ItemType.Bags: return GetBagsItemLayer(subType);
                case ItemType.Accessories: return GetAccessoriesItemLayer(subType);
                case ItemType.Outwear: return GetOuterwearItemLayer(subType);
                case ItemType.Jumpsuits: return GetJumpsuitsItemLayer(subType);
                case ItemType.Intimates: return GetIntimatesItemLayer(subType);
                case ItemType.Jewelry: return GetJewelryItemLayer(subType);
            }
            return 0;
        }

        /// <summary>
        /// Tops occupy layers 24-29. The case order differs from the numeric order: CollaredShirt
        /// is 27, between Blouse 26 and Sweater 28.
        /// </summary>
        private static int GetTopsItemLayer(int subType)
        {
            var type = (ItemSubTypeTops)subType;
            switch (type)
            {
                case ItemSubTypeTops.TankTops: return 24;
                case ItemSubTypeTops.TShirt: return 25;
                case ItemSubTypeTops.Blouse: return 26;
                case ItemSubTypeTops.Sweater: return 28;
                case ItemSubTypeTops.Sweatshirt: return 29;
                case ItemSubTypeTops.CollaredShirt: return 27;
            }
            return 0;
        }

        /// <summary>
        /// Bottoms are not contiguous: Leggings is 12 and Jeans 16, with shoe layers 13-15 below
        /// Jeans and 17-20 between Jeans and Pants 21; Shorts and Skirts follow at 22 and 23.
        /// </summary>
        private static int GetBottomsItemLayer(int subType)
        {
            var type = (ItemSubTypeBottoms)subType;
            switch (type)
            {
                case ItemSubTypeBottoms.Jeans: return 16;
                case ItemSubTypeBottoms.Leggings: return 12;
                case ItemSubTypeBottoms.Pants: return 21;
                case ItemSubTypeBottoms.Shorts: return 22;
                case ItemSubTypeBottoms.Skirts: return 23;
            }
            return 0;
        }

        /// <summary>
        /// Both dress subtypes share layer 32.
        /// </summary>
        private static int GetDressesItemLayer(int subType)
        {
            var type = (ItemSubTypeDresses)subType;
            switch (type)
            {
                case ItemSubTypeDresses.Long:
                case ItemSubTypeDresses.Short:
                    return 32;
            }
            return 0;
        }

        /// <summary>
        /// Shoes occupy 13-20 except 16, which belongs to Jeans: Flats 13, Loafers 14, Sandals 15,
        /// Sneakers 17, Boots 18, Heels 19, Platforms 20.
        /// </summary>
        private static int GetShoesItemLayer(int subType)
        {
            var type = (ItemSubTypeShoes)subType;
            switch (type)
            {
                case ItemSubTypeShoes.Boots: return 18;
                case ItemSubTypeShoes.Heels: return 19;
                case ItemSubTypeShoes.Platforms: return 20;
                case ItemSubTypeShoes.Sneakers: return 17;
                case ItemSubTypeShoes.Sandals: return 15;
                case ItemSubTypeShoes.Loafers: return 14;
                case ItemSubTypeShoes.Flats: return 13;
            }
            return 0;
        }

        /// <summary>
        /// Handbags returns 0, the same value as the fallback for unknown bag subtypes; the other
        /// bags get 42, 10 and 8.
        /// </summary>
        private static int GetBagsItemLayer(int subType)
        {
            var type = (ItemSubTypeBags)subType;
            switch (type)
            {
                case ItemSubTypeBags.ShoulderBags: return 42;
                case ItemSubTypeBags.Handbags: return 0;
                case ItemSubTypeBags.Clutch: return 10;
                case ItemSubTypeBags.Luggage: return 8;
            }
            return 0;
        }

        /// <summary>
        /// Accessory layers are spread widely: Gloves 4, Ties 33, Belts 35, Glasses 47, Scarves 48
        /// and Headwear 50, the highest layer in this file, above Hair's 49 from TryGetAvatarLayer.
        /// </summary>
        private static int GetAccessoriesItemLayer(int subType)
        {
            var type = (ItemSubTypeAccessories)subType;
            switch (type)
            {
                case ItemSubTypeAccessories.Belts: return 35;
                case ItemSubTypeAccessories.Gloves: return 4;
                case ItemSubTypeAccessories.Headwear: return 50;
                case ItemSubTypeAccessories.Scarves: return 48;
                case ItemSubTypeAccessories.Ties: return 33;
                case ItemSubTypeAccessories.Glasses: return 47;
            }
            return 0;
        }

        /// <summary>
        /// Outerwear takes 36-41, all above dresses at 32 and belts at 35.
        /// </summary>
        private static int GetOuterwearItemLayer(int subType)
        {
            var type = (ItemSubTypeOutwear)subType;
            switch (type)
            {
                case ItemSubTypeOutwear.Coats: return 39;
                case ItemSubTypeOutwear.Blazers: return 36;
                case ItemSubTypeOutwear.Jackets: return 37;
                case ItemSubTypeOutwear.FauxFur: return 40;
                case ItemSubTypeOutwear.Vests: return 38;
                case ItemSubTypeOutwear.Capes: return 41;
            }
            return 0;
        }

        /// <summary>
        /// Short jumpsuits get 30 and long ones 31, both below dresses at 32.
        /// </summary>
        private static int GetJumpsuitsItemLayer(int subType)
        {
            var type = (ItemSubTypeJumpsuits)subType;
            switch (type)
            {
                case ItemSubTypeJumpsuits.Short: return 30;
                case ItemSubTypeJumpsuits.Long: return 31;
            }
            return 0;
        }

        /// <summary>
        /// Intimates use the lowest layers, Bra 1, Tights 2 and Swimsuits 3, except Socks at 11.
        /// </summary>
        private static int GetIntimatesItemLayer(int subType)
        {
            var type = (ItemSubTypeIntimates)subType;
            switch (type)
            {
                case ItemSubTypeIntimates.Swimsuits: return 3;
                case ItemSubTypeIntimates.Tights: return 2;
                case ItemSubTypeIntimates.Bra: return 1;
                case ItemSubTypeIntimates.Socks: return 11;
            }
            return 0;
        }

        /// <summary>
        /// Jewelry spans low and high layers: Rings 5, Bracelets 6 and Watches 7 sit low, while
        /// Necklace 34, Charms 43, Brooches 44, Earrings 45 and FaceJewelry 46 sit high.
        /// </summary>
        private static int GetJewelryItemLayer(int subType)
        {
            var type = (ItemSubTypeJewelry)subType;
            switch (type)
            {
                case ItemSubTypeJewelry.Earrings: return 45;
                case ItemSubTypeJewelry.Necklace: return 34;
                case ItemSubTypeJewelry.FaceJewelry: return 46;
                case ItemSubTypeJewelry.Bracelets: return 6;
                case ItemSubTypeJewelry.Watches: return 7;
                case ItemSubTypeJewelry.Rings: return 5;
                case ItemSubTypeJewelry.Brooches: return 44;
                case ItemSubTypeJewelry.Charms: return 43;
            }
            return 0;
        }

        // -------------- Replace List -------------//

        private static ItemTypeData[] TopsReplaceList = new ItemTypeData[]
        {
            new ItemTypeData((int)ItemType.Tops, (int)ItemSubTypeTops.TankTops),
            new ItemTypeData((int)ItemType.Tops, (int)ItemSubTypeTops.TShirt),
            new ItemTypeData((int)ItemType.Tops, (int)ItemSubTypeTops.Blouse),
            new ItemTypeData((int)ItemType.Tops, (int)ItemSubTypeTops.Sweater),
            new ItemTypeData((int)ItemType.Tops, (int)ItemSubTypeTops.Sweatshirt),
            new ItemTypeData((int)ItemType.Tops, (int)ItemSubTypeTops.CollaredShirt),

            new ItemTypeData((int)ItemType.Dresses, (int)ItemSubTypeDresses.Long),
            new ItemTypeData((int)ItemType.Dresses, (int)ItemSubTypeDresses.Short),

            new ItemTypeData((int)ItemType.Jumpsuits, (int)ItemSubTypeJumpsuits.Long),
            new ItemTypeData((int)ItemType.Jumpsuits, (int)ItemSubTypeJumpsuits.Short)

        };

        /// <summary>
        /// Holds the same entries in the same order as BottomsReplaceList but is a separate array;
        /// SlotComparer sends Pants, Leggings and Jeans here and Skirts and Shorts there, so
        /// editing one list changes only those subtypes. It includes long jumpsuits but not short
        /// ones.
        /// </summary>
        private static readonly ItemTypeData[] JeansReplaceList = new ItemTypeData[]
        {
            new ItemTypeData((int)ItemType.Bottoms, (int)ItemSubTypeBottoms.Jeans),
            new ItemTypeData((int)ItemType.Bottoms, (int)ItemSubTypeBottoms.Skirts),
            new ItemTypeData((int)ItemType.Bottoms, (int)ItemSubTypeBottoms.Leggings),
            new ItemTypeData((int)ItemType.Bottoms, (int)ItemSubTypeBottoms.Pants),
            new ItemTypeData((int)ItemType.Bottoms, (int)ItemSubTypeBottoms.Shorts),

            new ItemTypeData((int)ItemType.Jumpsuits, (int)ItemSubTypeJumpsuits.Long),
        };

        /// <summary>
        /// Used by SlotComparer for Skirts and Shorts.
        /// </summary>
        private static readonly ItemTypeData[] BottomsReplaceList = new ItemTypeData[]
        {
            new ItemTypeData((int)ItemType.Bottoms, (int)ItemSubTypeBottoms.Jeans),
            new ItemTypeData((int)ItemType.Bottoms, (int)ItemSubTypeBottoms.Skirts),
            new ItemTypeData((int)ItemType.Bottoms, (int)ItemSubTypeBottoms.Leggings),
            new ItemTypeData((int)ItemType.Bottoms, (int)ItemSubTypeBottoms.Pants),
            new ItemTypeData((int)ItemType.Bottoms, (int)ItemSubTypeBottoms.Shorts),

            new ItemTypeData((int)ItemType.Jumpsuits, (int)ItemSubTypeJumpsuits.Long),
        };

        /// <summary>
        /// Same entries as TopsReplaceList, both jumpsuit lengths included. SlotComparer uses it
        /// for dresses and for jumpsuits.
        /// </summary>
        private static readonly ItemTypeData[] DressesReplaceList = new ItemTypeData[]
        {
            new ItemTypeData((int)ItemType.Tops, (int)ItemSubTypeTops.TankTops),
            new ItemTypeData((int)ItemType.Tops, (int)ItemSubTypeTops.TShirt),
            new ItemTypeData((int)ItemType.Tops, (int)ItemSubTypeTops.Blouse),
            new ItemTypeData((int)ItemType.Tops, (int)ItemSubTypeTops.Sweater),
            new ItemTypeData((int)ItemType.Tops, (int)ItemSubTypeTops.Sweatshirt),
            new ItemTypeData((int)ItemType.Tops, (int)ItemSubTypeTops.CollaredShirt),

            new ItemTypeData((int)ItemType.Dresses, (int)ItemSubTypeDresses.Long),
            new ItemTypeData((int)ItemType.Dresses, (int)ItemSubTypeDresses.Short),

            new ItemTypeData((int)ItemType.Jumpsuits, (int)ItemSubTypeJumpsuits.Long),
            new ItemTypeData((int)ItemType.Jumpsuits, (int)ItemSubTypeJumpsuits.Short)
        };

        /// <summary>
        /// All seven shoe subtypes; every shoe key in SlotComparer points to this one array.
        /// </summary>
        private static readonly ItemTypeData[] ShoesReplaceList = new ItemTypeData[]
        {
            new ItemTypeData((int)ItemType.Shoes, (int)ItemSubTypeShoes.Boots),
            new ItemTypeData((int)ItemType.Shoes, (int)ItemSubTypeShoes.Flats),
            new ItemTypeData((int)ItemType.Shoes, (int)ItemSubTypeShoes.Heels),
            new ItemTypeData((int)ItemType.Shoes, (int)ItemSubTypeShoes.Loafers),
            new ItemTypeData((int)ItemType.Shoes, (int)ItemSubTypeShoes.Platforms),
            new ItemTypeData((int)ItemType.Shoes, (int)ItemSubTypeShoes.Sandals),
            new ItemTypeData((int)ItemType.Shoes, (int)ItemSubTypeShoes.Sneakers)
        };

        /// <summary>
        /// All four bag subtypes, shared by every bag key.
        /// </summary>
        private static readonly ItemTypeData[] BagsReplaceList = new ItemTypeData[]
        {
            new ItemTypeData((int)ItemType.Bags, (int)ItemSubTypeBags.Clutch),
            new ItemTypeData((int)ItemType.Bags, (int)ItemSubTypeBags.Handbags),
            new ItemTypeData((int)ItemType.Bags, (int)ItemSubTypeBags.Luggage),
            new ItemTypeData((int)ItemType.Bags, (int)ItemSubTypeBags.ShoulderBags)
        };

        /// <summary>
        /// This and the single-entry lists below name only their own subtype, so each of those
        /// items conflicts only with itself.
        /// </summary>
        private static readonly ItemTypeData[] BeltsReplaceList = new ItemTypeData[]
        {
            new ItemTypeData((int)ItemType.Accessories, (int)ItemSubTypeAccessories.Belts),
        };

        private static readonly ItemTypeData[] GlovesReplaceList = new ItemTypeData[]
        {
            new ItemTypeData((int)ItemType.Accessories, (int)ItemSubTypeAccessories.Gloves),
        };

        private static readonly ItemTypeData[] HeadwearReplaceList = new ItemTypeData[]
        {
            new ItemTypeData((int)ItemType.Accessories, (int)ItemSubTypeAccessories.Headwear),
        };

        private static readonly ItemTypeData[] ScarvesReplaceList = new ItemTypeData[]
        {
            new ItemTypeData((int)ItemType.Accessories, (int)ItemSubTypeAccessories.Scarves),
        };

        private static readonly ItemTypeData[] TiesReplaceList = new ItemTypeData[]
        {
            new ItemTypeData((int)ItemType.Accessories, (int)ItemSubTypeAccessories.Ties),
        };

        private static readonly ItemTypeData[] GlassesReplaceList = new ItemTypeData[]
        {
            new ItemTypeData((int)ItemType.Accessories, (int)ItemSubTypeAccessories.Glasses),
        };

        /// <summary>
        /// All six outerwear subtypes, shared by every outerwear key.
        /// </summary>
        private static readonly ItemTypeData[] OuterwearReplaceList = new ItemTypeData[]
        {
            new ItemTypeData((int)ItemType.Outwear, (int)ItemSubTypeOutwear.Blazers),
            new ItemTypeData((int)ItemType.Outwear, (int)ItemSubTypeOutwear.Capes),
            new ItemTypeData((int)ItemType.Outwear, (int)ItemSubTypeOutwear.Coats),
            new ItemTypeData((int)ItemType.Outwear, (int)ItemSubTypeOutwear.FauxFur),
            new ItemTypeData((int)ItemType.Outwear, (int)ItemSubTypeOutwear.Jackets),
            new ItemTypeData((int)ItemType.Outwear, (int)ItemSubTypeOutwear.Vests),
        };

        /// <summary>
        /// Holds both Swimsuits and Bra, and both of those keys in SlotComparer point here, so the
        /// two conflict with each other.
        /// </summary>
        private static readonly ItemTypeData[] SwimsuitReplaceList = new ItemTypeData[]
        {
            new ItemTypeData((int)ItemType.Intimates, (int)ItemSubTypeIntimates.Swimsuits),
            new ItemTypeData((int)ItemType.Intimates, (int)ItemSubTypeIntimates.Bra),
        };

        private static readonly ItemTypeData[] TightsReplaceList = new ItemTypeData[]
        {
            new ItemTypeData((int)ItemType.Intimates, (int)ItemSubTypeIntimates.Tights),
        };

        private static readonly ItemTypeData[] SocksReplaceList = new ItemTypeData[]
        {
            new ItemTypeData((int)ItemType.Intimates, (int)ItemSubTypeIntimates.Socks),
        };

        private static readonly ItemTypeData[] EarringsReplaceList = new ItemTypeData[]
        {
            new ItemTypeData((int)ItemType.Jewelry, (int)ItemSubTypeJewelry.Earrings),
        };

        private static readonly ItemTypeData[] NecklaceReplaceList = new ItemTypeData[]
        {
            new ItemTypeData((int)ItemType.Jewelry, (int)ItemSubTypeJewelry.Necklace),
        };

        private static readonly ItemTypeData[] FaceJewelryReplaceList = new ItemTypeData[]
        {
            new ItemTypeData((int)ItemType.Jewelry, (int)ItemSubTypeJewelry.FaceJewelry),
        };

        private static readonly ItemTypeData[] BraceletsReplaceList = new ItemTypeData[]
        {
            new ItemTypeData((int)ItemType.Jewelry, (int)ItemSubTypeJewelry.Bracelets),
        };

        private static readonly ItemTypeData[] WatchesReplaceList = new ItemTypeData[]
        {
            new ItemTypeData((int)ItemType.Jewelry, (int)ItemSubTypeJewelry.Watches),
        };

        private static readonly ItemTypeData[] RingsReplaceList = new ItemTypeData[]
        {
            new ItemTypeData((int)ItemType.Jewelry, (int)ItemSubTypeJewelry.Rings),
        };

        private static readonly ItemTypeData[] BroochesReplaceList = new ItemTypeData[]
        {
            new ItemTypeData((int)ItemType.Jewelry, (int)ItemSubTypeJewelry.Brooches),
        };

        private static readonly ItemTypeData[] CharmsReplaceList = new ItemTypeData[]
        {
            new ItemTypeData((int)ItemType.Jewelry, (int)ItemSubTypeJewelry.Charms),
        };

        /// <summary>
        /// Maps each item type/subtype pair to the array of pairs it competes with for a slot; for
        /// example, a Jeans key returns six entries, the five bottoms plus long jumpsuits. Static
        /// initializers run in textual order, so every list must be declared above this field or
        /// its value would still be null when stored here. Adding a key that
        /// ItemTypeEqualityComparer treats as equal to an existing one makes Add throw during
        /// static initialization, which leaves the whole class unusable.
        /// </summary>
        private static readonly Dictionary<ItemTypeData, ItemTypeData[]> SlotComparer = new Dictionary<ItemTypeData, ItemTypeData[]>(new ItemTypeEqualityComparer())
        {
            {new ItemTypeData((int)ItemType.Tops, (int)ItemSubTypeTops.TankTops), TopsReplaceList},
            {new ItemTypeData((int)ItemType.Tops, (int)ItemSubTypeTops.TShirt), TopsReplaceList},
            {new ItemTypeData((int)ItemType.Tops, (int)ItemSubTypeTops.Blouse), TopsReplaceList},
            {new ItemTypeData((int)ItemType.Tops, (int)ItemSubTypeTops.Sweater), TopsReplaceList},
            {new ItemTypeData((int)ItemType.Tops, (int)ItemSubTypeTops.Sweatshirt), TopsReplaceList},
            {new ItemTypeData((int)ItemType.Tops, (int)ItemSubTypeTops.CollaredShirt), TopsReplaceList},

            {new ItemTypeData((int)ItemType.Bottoms, (int)ItemSubTypeBottoms.Pants), JeansReplaceList},
            {new ItemTypeData((int)ItemType.Bottoms, (int)ItemSubTypeBottoms.Leggings), JeansReplaceList},
            {new ItemTypeData((int)ItemType.Bottoms, (int)ItemSubTypeBottoms.Jeans), JeansReplaceList},
            {new ItemTypeData((int)ItemType.Bottoms, (int)ItemSubTypeBottoms.Skirts), BottomsReplaceList},
            {new ItemTypeData((int)ItemType.Bottoms, (int)ItemSubTypeBottoms.Shorts), BottomsReplaceList},

            {new ItemTypeData((int)ItemType.Dresses, (int)ItemSubTypeDresses.Long), DressesReplaceList},
            {new ItemTypeData((int)ItemType.Dresses, (int)ItemSubTypeDresses.Short), DressesReplaceList},

            {new ItemTypeData((int)ItemType.Shoes, (int)ItemSubTypeShoes.Sandals), ShoesReplaceList},
            {new ItemTypeData((int)ItemType.Shoes, (int)ItemSubTypeShoes.Loafers), ShoesReplaceList},
            {new ItemTypeData((int)ItemType.Shoes, (int)ItemSubTypeShoes.Flats), ShoesReplaceList},
            {new ItemTypeData((int)ItemType.Shoes, (int)ItemSubTypeShoes.Boots), ShoesReplaceList},
            {new ItemTypeData((int)ItemType.Shoes, (int)ItemSubTypeShoes.Sneakers), ShoesReplaceList},
            {new ItemTypeData((int)ItemType.Shoes, (int)ItemSubTypeShoes.Heels), ShoesReplaceList},
            {new ItemTypeData((int)ItemType.Shoes, (int)ItemSubTypeShoes.Platforms), ShoesReplaceList},

            {new ItemTypeData((int)ItemType.Bags, (int)ItemSubTypeBags.ShoulderBags), BagsReplaceList},
            {new ItemTypeData((int)ItemType.Bags, (int)ItemSubTypeBags.Handbags), BagsReplaceList},
            {new ItemTypeData((int)ItemType.Bags, (int)ItemSubTypeBags.Clutch), BagsReplaceList},
            {new ItemTypeData((int)ItemType.Bags, (int)ItemSubTypeBags.Luggage), BagsReplaceList},

            {new ItemTypeData((int)ItemType.Accessories, (int)ItemSubTypeAccessories.Belts), BeltsReplaceList},
            {new ItemTypeData((int)ItemType.Accessories, (int)ItemSubTypeAccessories.Gloves), GlovesReplaceList},
            {new ItemTypeData((int)ItemType.Accessories, (int)ItemSubTypeAccessories.Headwear), HeadwearReplaceList},
            {new ItemTypeData((int)ItemType.Accessories, (int)ItemSubTypeAccessories.Scarves), ScarvesReplaceList},
            {new ItemTypeData((int)ItemType.Accessories, (int)ItemSubTypeAccessories.Ties), TiesReplaceList},
            {new ItemTypeData((int)ItemType.Accessories, (int)ItemSubTypeAccessories.Glasses), GlassesReplaceList},

            {new ItemTypeData((int)ItemType.Outwear, (int)ItemSubTypeOutwear.Blazers), OuterwearReplaceList},
            {new ItemTypeData((int)ItemType.Outwear, (int)ItemSubTypeOutwear.Capes), OuterwearReplaceList},
            {new ItemTypeData((int)ItemType.Outwear, (int)ItemSubTypeOutwear.Coats), OuterwearReplaceList},
            {new ItemTypeData((int)ItemType.Outwear, (int)ItemSubTypeOutwear.FauxFur), OuterwearReplaceList},
            {new ItemTypeData((int)ItemType.Outwear, (int)ItemSubTypeOutwear.Jackets), OuterwearReplaceList},
            {new ItemTypeData((int)ItemType.Outwear, (int)ItemSubTypeOutwear.Vests), OuterwearReplaceList},

            {new ItemTypeData((int)ItemType.Jumpsuits, (int)ItemSubTypeJumpsuits.Long), DressesReplaceList},
            {new ItemTypeData((int)ItemType.Jumpsuits, (int)ItemSubTypeJumpsuits.Short), DressesReplaceList},

            {new ItemTypeData((int)ItemType.Intimates, (int)ItemSubTypeIntimates.Swimsuits), SwimsuitReplaceList},
            {new ItemTypeData((int)ItemType.Intimates, (int)ItemSubTypeIntimates.Tights), TightsReplaceList},
            {new ItemTypeData((int)ItemType.Intimates, (int)ItemSubTypeIntimates.Bra), SwimsuitReplaceList},
            {new ItemTypeData((int)ItemType.Intimates, (int)ItemSubTypeIntimates.Socks), SocksReplaceList},

            {new ItemTypeData((int)ItemType.Jewelry, (int)ItemSubTypeJewelry.Earrings), EarringsReplaceList},
            {new ItemTypeData((int)ItemType.Jewelry, (int)ItemSubTypeJewelry.Necklace), NecklaceReplaceList},
            {new ItemTypeData((int)ItemType.Jewelry, (int)ItemSubTypeJewelry.FaceJewelry), FaceJewelryReplaceList},
            {new ItemTypeData((int)ItemType.Jewelry, (int)ItemSubTypeJewelry.Bracelets), BraceletsReplaceList},
            {new ItemTypeData((int)ItemType.Jewelry, (int)ItemSubTypeJewelry.Watches), WatchesReplaceList},
            {new ItemTypeData((int)ItemType.Jewelry, (int)ItemSubTypeJewelry.Rings), RingsReplaceList},
            {new ItemTypeData((int)ItemType.Jewelry, (int)ItemSubTypeJewelry.Brooches), BroochesReplaceList},
            {new ItemTypeData((int)ItemType.Jewelry, (int)ItemSubTypeJewelry.Charms), CharmsReplaceList},
        };

        /// <summary>
        /// Returns the stored array for a known pair, or null for any pair without an entry, such
        /// as Face, Hair, Lips, Eyes or Body items, because TryGetValue sets the out value to null
        /// on a miss. Callers get the dictionary's own array, not a copy.
        /// </summary>
        public static ItemTypeData[] GetReplaceCompareArray(ItemTypeData typeData)
        {
            ItemTypeData[] array = null;

            if (SlotComparer.TryGetValue(typeData, out array))
            {
                return array;
            }

            return array;
        }

        /// <summary>
        /// Returns the array slot a color belongs in, or -1 for any unlisted pair. The color
        /// readers above index arrays with this result directly, and every pair they pass is listed
        /// here; a -1 would throw IndexOutOfRangeException. Face/Eyes and Face/Highlight both give
        /// 4, but they fill different arrays (GetEyeColors and GetFaceColors).
        /// </summary>
        public static int GetColorChannel(ItemType type, int subType)
        {
            switch (type)
            {
                case ItemType.Face:
                    switch ((ItemSubTypeFace)subType)
                    {
                        case ItemSubTypeFace.Eyes: return 4;
                        case ItemSubTypeFace.Eyebrows: return 0;
                        case ItemSubTypeFace.Bronzer: return 3;
                        case ItemSubTypeFace.Highlight: return 4;
                        case ItemSubTypeFace.Rouge: return 5;
                    }
                    break;
                case ItemType.Lips:
                    switch ((ItemSubTypeLips)subType)
                    {
                        case ItemSubTypeLips.Lipstick: return 0;
                        case ItemSubTypeLips.Lipliner: return 1;
                        // Lips/Glitter exists only so GetLipColors can place the second lipstick
                        // color in slot 3; no glitter preset is read for lips.
                        case ItemSubTypeLips.Glitter: return 3;
                    }
                    break;
                case ItemType.Eyes:
                    switch ((ItemSubTypeEyes)subType)
                    {
                        case ItemSubTypeEyes.Eyeshadow: return 0;
                        case ItemSubTypeEyes.Eyeliner: return 2;
                        case ItemSubTypeEyes.Eyepencil: return 1;
                        case ItemSubTypeEyes.Mascara: return 3;
                        case ItemSubTypeEyes.Glitter: return 5;
                    }
                    break;
                // Every body subtype gives 2, whatever its value.
                case ItemType.Body: return 2;
            }

            return -1;
        }
    }
}
