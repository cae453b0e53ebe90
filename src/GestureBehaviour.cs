using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records the stroke drawn with the pointer (mouse button 0 or the first touch) and, when it is
/// released, compares it with the named templates. The best template that matches well enough is
/// announced through OnRecognition.
/// A stroke and each template are compared in the same plain form: resampled to the same number of
/// evenly spaced points, centred on their mean, and scaled so the larger side of their bounds is
/// 1. The score is 1 minus the mean distance between matching points (clamped at 0); direction of
/// drawing counts.
/// </summary>
public class GestureBehaviour : MonoBehaviour
{
    [Serializable]
    public class GestureTemplate
    {
        public string Name;
        public Vector2[] Points;
    }

    private const int RESAMPLE_COUNT = 32;

    public static event Action<GestureRecognizer.Result> OnRecognition;

    [SerializeField]
    private GestureTemplate[] _templates = new GestureTemplate[0];

    [SerializeField]
    [Range(0f, 1f)]
    private float _minScore = 0.8f;

    /// <summary>
    /// Points closer than this (in screen pixels) to the last recorded one are skipped.
    /// </summary>
    [SerializeField]
    private float _minPointDistance = 5f;

    private readonly List<Vector2> _stroke = new List<Vector2>();
    private bool _isDrawing;

    private void Update()
    {
        Vector2 position;
        bool down = GetPointer(out position);

        if (down)
        {
            if (!_isDrawing)
            {
                _isDrawing = true;
                _stroke.Clear();
                _stroke.Add(position);
            }
            else if (Vector2.Distance(_stroke[_stroke.Count - 1], position) >= _minPointDistance)
            {
                _stroke.Add(position);
            }
        }
        else if (_isDrawing)
        {
            _isDrawing = false;
            GestureRecognizer.Result result = Recognize(_stroke);
            _stroke.Clear();
            if (result != null && OnRecognition != null)
            {
                OnRecognition(result);
            }
        }
    }

    private static bool GetPointer(out Vector2 position)
    {
        if (Input.touchCount > 0)
        {
            position = Input.GetTouch(0).position;
            return true;
        }
        position = Input.mousePosition;
        return Input.GetMouseButton(0);
    }

    /// <summary>
    /// Null when the stroke is too short or no template scores at least _minScore.
    /// </summary>
    private GestureRecognizer.Result Recognize(IList<Vector2> stroke)
    {
        if (stroke.Count < 2 || _templates == null)
        {
            return null;
        }

        Vector2[] candidate = Normalize(stroke);
        string bestName = null;
        float bestScore = _minScore;
        foreach (GestureTemplate template in _templates)
        {
            if (template == null || template.Points == null || template.Points.Length < 2)
            {
                continue;
            }
            Vector2[] reference = Normalize(template.Points);
            float distance = 0f;
            for (int i = 0; i < RESAMPLE_COUNT; i++)
            {
                distance += Vector2.Distance(candidate[i], reference[i]);
            }
            float score = Mathf.Max(0f, 1f - distance / RESAMPLE_COUNT);
            if (score >= bestScore)
            {
                bestScore = score;
                bestName = template.Name;
            }
        }

        return bestName == null ? null : new GestureRecognizer.Result(bestName);
    }

    private static Vector2[] Normalize(IList<Vector2> points)
    {
        Vector2[] resampled = Resample(points, RESAMPLE_COUNT);

        Vector2 centre = Vector2.zero;
        Vector2 min = resampled[0];
        Vector2 max = resampled[0];
        foreach (Vector2 p in resampled)
        {
            centre += p;
            min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
            max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
        }
        centre /= resampled.Length;

        float size = Mathf.Max(max.x - min.x, max.y - min.y);
        if (size <= 0f)
        {
            size = 1f;
        }
        for (int i = 0; i < resampled.Length; i++)
        {
            resampled[i] = (resampled[i] - centre) / size;
        }
        return resampled;
    }

    /// <summary>
    /// count points spaced evenly along the path, the first and last on its ends.
    /// </summary>
    private static Vector2[] Resample(IList<Vector2> points, int count)
    {
        float length = 0f;
        for (int i = 1; i < points.Count; i++)
        {
            length += Vector2.Distance(points[i - 1], points[i]);
        }

        Vector2[] result = new Vector2[count];
        if (length <= 0f)
        {
            for (int i = 0; i < count; i++)
            {
                result[i] = points[0];
            }
            return result;
        }

        float step = length / (count - 1);
        int segment = 1;
        float segmentStart = 0f;
        for (int i = 0; i < count; i++)
        {
            float along = step * i;
            while (segment < points.Count - 1 && segmentStart + Vector2.Distance(points[segment - 1], points[segment]) < along)
            {
                segmentStart += Vector2.Distance(points[segment - 1], points[segment]);
                segment++;
            }
            float segmentLength = Vector2.Distance(points[segment - 1], points[segment]);
            float t = segmentLength > 0f ? Mathf.Clamp01((along - segmentStart) / segmentLength) : 0f;
            result[i] = Vector2.Lerp(points[segment - 1], points[segment], t);
        }
        return result;
    }
}
