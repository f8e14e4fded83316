using System.Collections.Generic;
using CalviNor;
using UnityEngine;

/// <summary>
/// Recognises a drawn stroke: its corners are found, scaled into a 0..1 box and compared, in
/// drawing order, with every pattern of as many points; the closest pattern within
/// MatchTolerance is the shape drawn, else None.
/// </summary>
public class GestureDetector : Singleton<GestureDetector>
{
    private const string SpritesPath = "ImageDic/GestureImages";
    // A corner stands out from the straight line between its neighbours by this share of the
    // stroke's size.
    private const float CornerTolerance = 0.2f;
    // The mean distance of the points in the 0..1 box that still matches.
    private const float MatchTolerance = 0.2f;
    // Strokes smaller than this share of the screen height are taps, not drawings.
    private const float MinStrokeSize = 0.05f;

    public static event MethodGestureShape OnGestureRecognizeEnd;

    private Dictionary<int, List<Shape>> patterns;

    public static SpriteReference Sprites
    {
        get { return Resources.Load<SpriteReference>(SpritesPath); }
    }

    /// <summary>
    /// Takes the current journey's patterns.
    /// </summary>
    public void Init()
    {
        patterns = DataCenter.PatternMapDic;
    }

    public void StartAnalyze(List<Vector3> stroke)
    {
        GestureShape result = GestureShape.None;
        List<Vector2> corners = GetCorners(stroke);
        List<Shape> candidates;
        if (corners != null && patterns.TryGetValue(corners.Count, out candidates))
        {
            float best = MatchTolerance;
            foreach (Shape shape in candidates)
            {
                float distance = 0;
                for (int i = 0; i < corners.Count; i++)
                {
                    distance += Vector2.Distance(corners[i], new Vector2(shape.Points[i][0], shape.Points[i][1]));
                }
                distance /= corners.Count;
                if (distance <= best)
                {
                    best = distance;
                    result = shape.ShapePattern;
                }
            }
        }

        if (OnGestureRecognizeEnd != null)
        {
            OnGestureRecognizeEnd(result);
        }
    }

    /// <summary>
    /// The stroke's corners scaled into a 0..1 box, or null for a stroke too small to be drawn.
    /// </summary>
    private List<Vector2> GetCorners(List<Vector3> stroke)
    {
        Vector2 min = stroke[0];
        Vector2 max = stroke[0];
        foreach (Vector3 point in stroke)
        {
            min = new Vector2(Mathf.Min(min.x, point.x), Mathf.Min(min.y, point.y));
            max = new Vector2(Mathf.Max(max.x, point.x), Mathf.Max(max.y, point.y));
        }
        Vector2 size = max - min;
        float extent = Mathf.Max(size.x, size.y);
        if (extent < Screen.height * MinStrokeSize)
        {
            return null;
        }

        List<int> cornerIndices = new List<int> { 0, stroke.Count - 1 };
        FindCorners(stroke, 0, stroke.Count - 1, extent * CornerTolerance, cornerIndices);
        cornerIndices.Sort();

        // A flat side keeps its 0..1 box from stretching: it stays at 0.5.
        List<Vector2> corners = new List<Vector2>();
        foreach (int index in cornerIndices)
        {
            Vector2 point = stroke[index];
            corners.Add(new Vector2(Scale(point.x, min.x, size.x, extent), Scale(point.y, min.y, size.y, extent)));
        }
        return corners;
    }

    private static float Scale(float value, float min, float size, float extent)
    {
        return size < extent * CornerTolerance ? 0.5f : (value - min) / size;
    }

    /// <summary>
    /// Adds the point farthest from the line between first and last, when it is farther than
    /// tolerance, and looks on both sides of it.
    /// </summary>
    private static void FindCorners(List<Vector3> stroke, int first, int last, float tolerance, List<int> corners)
    {
        int farthest = -1;
        float farthestDistance = tolerance;
        for (int i = first + 1; i < last; i++)
        {
            float distance = DistanceToSegment(stroke[i], stroke[first], stroke[last]);
            if (distance > farthestDistance)
            {
                farthest = i;
                farthestDistance = distance;
            }
        }
        if (farthest != -1)
        {
            corners.Add(farthest);
            FindCorners(stroke, first, farthest, tolerance, corners);
            FindCorners(stroke, farthest, last, tolerance, corners);
        }
    }

    private static float DistanceToSegment(Vector2 point, Vector2 start, Vector2 end)
    {
        Vector2 segment = end - start;
        Vector2 offset = point - start;
        float length = segment.sqrMagnitude;
        float t = length == 0 ? 0 : Mathf.Clamp01((offset.x * segment.x + offset.y * segment.y) / length);
        return Vector2.Distance(point, start + segment * t);
    }
}
