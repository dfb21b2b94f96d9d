/*
 * Places a UI asset under a parent and sizes it once the asset is ready. ScaleUIAsset starts a
 * coroutine on the asset that waits until the end of the frame, reparents and centres the asset,
 * sets its size from GUIHelper.CalculateScale and then unregisters ScaleUIAsset from the asset's
 * ready callbacks so it runs once.
 */
using System.Collections;
using UnityEngine;
using Fashionista.Assets;

namespace Fashionista.GUI
{
    public class UIAssetHelper
    {
        public UIAsset UIAsset;

        private RectTransform scaleTransform;
        private RectTransform assetTransform;
        private RectTransform parent;

        public UIAssetHelper(UIAsset uiAsset, RectTransform parent, RectTransform scaleTransform)
        {
            UIAsset = uiAsset;
            // Without a separate scale reference the parent's rect is used for sizing.
            this.scaleTransform = scaleTransform == null ? parent : scaleTransform;
            assetTransform = uiAsset.transform as RectTransform;
            this.parent = parent;
        }

        public void ScaleUIAsset(UIAsset asset)
        {
            // Unity cannot start a coroutine on an inactive object, so nothing happens while the
            // asset is disabled; the parameter is not used.
            if (!UIAsset.isActiveAndEnabled)
                return;
            
            UIAsset.StartCoroutine(SetScaleAfterDelay());
        }

        private IEnumerator SetScaleAfterDelay() //This routine scales the asset after it is fully initialized/ready
        {
            yield return new WaitForEndOfFrame();

            // Stops when any transform was destroyed during the wait.
            if (assetTransform == null || parent == null || scaleTransform == null)
                yield break;
            
            // worldPositionStays is false so the asset keeps its local layout under the new
            // parent.
            assetTransform.SetParent(parent, false);
            assetTransform.localPosition = Vector3.zero;
            var size = GUIHelper.CalculateScale(assetTransform, scaleTransform);
            assetTransform.sizeDelta = size;
            UIAsset.UnregisterReadyCallback(ScaleUIAsset);
        }
    }
}
