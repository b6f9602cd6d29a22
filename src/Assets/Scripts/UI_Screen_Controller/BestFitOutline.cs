/*
 * A UI Shadow effect that builds an outline from four shadow passes offset to each diagonal (+x+y,
 * +x−y, −x+y, −x−y), shrinking the offset in step with a best-fit Text's reduced font.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Effects/BestFit Outline", 15)]
    public class BestFitOutline : Shadow
    {
        protected BestFitOutline()
        { }

        public override void ModifyVertices(List<UIVertex> verts)
        {
            if (!IsActive())
                return;

            Text text = GetComponent<Text>();

            float scaleFactor = 1;
            // Example: a maximum size of 30 with 29 used gives 29/29 = 1, and 14 used gives about
            // 0.48, roughly halving the outline distance. Without a Text or best fit, the factor
            // stays 1.
            if (text && text.resizeTextForBestFit)
                scaleFactor = (float)text.cachedTextGenerator.fontSizeUsedForBestFit / (text.resizeTextMaxSize - 1);

            // start and end follow the range each ApplyShadow call appends, so every later pass
            // copies the vertices the previous pass added.
            int start = 0;
            int end = verts.Count;
            ApplyShadow(verts, effectColor, start, verts.Count, effectDistance.x * scaleFactor, effectDistance.y * scaleFactor);

            start = end;
            end = verts.Count;
            ApplyShadow(verts, effectColor, start, verts.Count, effectDistance.x * scaleFactor, -effectDistance.y * scaleFactor);

            start = end;
            end = verts.Count;
            ApplyShadow(verts, effectColor, start, verts.Count, -effectDistance.x * scaleFactor, effectDistance.y * scaleFactor);

            start = end;
            end = verts.Count;
            ApplyShadow(verts, effectColor, start, verts.Count, -effectDistance.x * scaleFactor, -effectDistance.y * scaleFactor);
        }

    }
}
