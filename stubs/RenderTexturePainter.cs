// Stand-in for RenderTexturePainter (an outside painting component, a renderer): it keeps its
// strokes as lists of screen points and draws no pixels.
using System.Collections.Generic;
using UnityEngine;

public class RenderTexturePainter : MonoBehaviour
{
    public enum PaintType
    {
        DrawLine, DrawColorfulLine
    }

    public Material canvasMat;
    public PaintType paintType;
    public Color penColor = Color.white;

    List<Vector3> m_Stroke;

    // Finished and current strokes, oldest first.
    public List<List<Vector3>> strokes { get; } = new List<List<Vector3>>();

    public void Drawing(Vector3 screenPos)
    {
        if (m_Stroke == null)
        {
            m_Stroke = new List<Vector3>();
            strokes.Add(m_Stroke);
        }
        m_Stroke.Add(screenPos);
    }

    public void EndDraw()
    {
        m_Stroke = null;
    }

    public void ClearCanvas()
    {
        strokes.Clear();
        m_Stroke = null;
    }
}
