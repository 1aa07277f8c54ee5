// Small working replacement for the spline component that Way.cs reads: nodes with a position and
// a direction point, joined by cubic Bezier curves, measured by sampling.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SplineNode {
    public Vector3 position;
    public Vector3 direction;

    public SplineNode(Vector3 position, Vector3 direction) {
        this.position = position;
        this.direction = direction;
    }

    public void SetPosition(Vector3 value) {
        // The direction point moves with the node, keeping the handle.
        direction += value - position;
        position = value;
    }

    public void SetDirection(Vector3 value) { direction = value; }
}

public class Spline : MonoBehaviour {
    private const int SAMPLES = 32;

    public List<SplineNode> nodes = new List<SplineNode>();

    /// <summary>Curve i runs from node i to node i+1, leaving along the first node's direction and arriving against the second's.</summary>
    private Vector3 Point(int curve, float t) {
        SplineNode a = nodes[curve], b = nodes[curve + 1];
        Vector3 p1 = a.direction, p2 = 2 * b.position - b.direction;
        float u = 1 - t;
        return u * u * u * a.position + 3 * u * u * t * p1 + 3 * u * t * t * p2 + t * t * t * b.position;
    }

    private Vector3 Derivative(int curve, float t) {
        SplineNode a = nodes[curve], b = nodes[curve + 1];
        Vector3 p1 = a.direction, p2 = 2 * b.position - b.direction;
        float u = 1 - t;
        return 3 * u * u * (p1 - a.position) + 6 * u * t * (p2 - p1) + 3 * t * t * (b.position - p2);
    }

    private float CurveLength(int curve) {
        float length = 0;
        for (int i = 0; i < SAMPLES; i++) length += (Point(curve, (i + 1f) / SAMPLES) - Point(curve, (float)i / SAMPLES)).magnitude;
        return length;
    }

    public float Length {
        get {
            float length = 0;
            for (int c = 0; c + 1 < nodes.Count; c++) length += CurveLength(c);
            return length;
        }
    }

    /// <summary>The curve and its parameter at a distance along the spline, clamped to its ends.</summary>
    private (int curve, float t) Locate(float distance) {
        for (int c = 0; c + 1 < nodes.Count; c++) {
            for (int i = 0; i < SAMPLES; i++) {
                float step = (Point(c, (i + 1f) / SAMPLES) - Point(c, (float)i / SAMPLES)).magnitude;
                if (distance <= step) return (c, (i + (step > 0 ? distance / step : 0)) / SAMPLES);
                distance -= step;
            }
        }
        return (nodes.Count - 2, 1);
    }

    public Vector3 GetLocationAlongSplineAtDistance(float distance) {
        var (curve, t) = Locate(Math.Max(distance, 0));
        return Point(curve, t);
    }

    public Vector3 GetTangentAlongSplineAtDistance(float distance) {
        var (curve, t) = Locate(Math.Max(distance, 0));
        return Derivative(curve, t).normalized;
    }
}
