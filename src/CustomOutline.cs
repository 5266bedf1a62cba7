/*
 * Draws an outline behind a UI graphic by stacking eight offset, recolored copies of its mesh:
 * four diagonal copies at m_size and four axis copies at 1.5 times m_size, with the unshifted mesh
 * drawn last and so on top.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Internal;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    public class CustomOutline : Shadow
    {
        [Range(0f, 15)]
        public float m_size = 3;

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
                return;

            List<UIVertex> verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);

            int neededCpacity = verts.Count * 5;
            if (verts.Capacity < neededCpacity)
                verts.Capacity = neededCpacity;

            Vector2 effectDistance2 = new Vector2(m_size, m_size);
            int start = 0;
            int end = verts.Count;
            // The base Shadow helper appends a copy of the range it is given, then offsets and
            // recolors the earlier copy. After each call the unshifted vertices sit in the newest
            // block, so start and end step forward to that block before the next call.
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance2.x, effectDistance2.y);

            start = end;
            end = verts.Count;
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance2.x, -effectDistance2.y);

            start = end;
            end = verts.Count;
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance2.x, effectDistance2.y);

            start = end;
            end = verts.Count;
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance2.x, -effectDistance2.y);

            start = end;
            end = verts.Count;
            // With m_size 3 the offsets are (±3,±3), then (0,±4.5) and (±4.5,0); N input vertices
            // end as 9N.
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, 0, effectDistance2.y * 1.5f);
            start = end;
            end = verts.Count;
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance2.x * 1.5f, 0);
            start = end;
            end = verts.Count;
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance2.x * 1.5f, 0);
            start = end;
            end = verts.Count;
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, 0, -effectDistance2.y * 1.5f);

            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }

    }


}
