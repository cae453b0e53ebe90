/*
 * Draws a red inner and a blue outer circle outline with LineRenderers and, because it runs in
 * edit mode, redraws them every Update so inspector changes to radius or width show at once.
 * CircleRenderer wraps the LineRenderer on a given GameObject, sizes its position count from the
 * radius, and places points in a flat ring around that object's position.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BattleRingTest : MonoBehaviour {

    [SerializeField]
	private GameObject _innerCircleGO;
	[SerializeField]
	private GameObject _outerCircleGO;
    /// <summary>
    /// Created in Awake; Update skips any that are still null.
    /// </summary>
    private CircleRenderer _innerCircleRenderer;
    private CircleRenderer _outerCircleRenderer;

    [SerializeField]
    private float _innerRadius = 5f;
    [SerializeField]
    private float _outerRadius = 10f;
    [SerializeField]
    private float _lineWidth = 0.5f;

	private void Awake () {
        _innerCircleRenderer = new CircleRenderer(_innerCircleGO);
        _innerCircleRenderer.SetColor(Color.red);
        _innerCircleRenderer.SetRadius(_innerRadius);
        _innerCircleRenderer.SetLineWidth(_lineWidth);

        _outerCircleRenderer = new CircleRenderer(_outerCircleGO);
        _outerCircleRenderer.SetColor(Color.blue);
        _outerCircleRenderer.SetRadius(_outerRadius);
        _outerCircleRenderer.SetLineWidth(_lineWidth);

        // SetRadius has already sized the LineRenderer, which Render needs before it writes
        // positions.
        _innerCircleRenderer.Render();
        _outerCircleRenderer.Render();
    }

    private void Start() {
    }

    private void Destroy() {
    }

	private void Update () {
        if (_innerCircleRenderer != null) {
            _innerCircleRenderer.SetRadius(_innerRadius);
            _innerCircleRenderer.SetLineWidth(_lineWidth);
            _innerCircleRenderer.Render();
        }

        if (_outerCircleRenderer != null) {
            _outerCircleRenderer.SetRadius(_outerRadius);
            _outerCircleRenderer.SetLineWidth(_lineWidth);
            _outerCircleRenderer.Render();
        }
    }
}

/// <summary>
/// Wraps one LineRenderer; call SetRadius before Render so the vertex count matches the positions
/// written.
/// </summary>
public class CircleRenderer {
    /// <summary>
    /// Vertex count is radius squared times this factor, clamped to 50..200.
    /// </summary>
    private const int VERTEX_FACTOR = 4;
    private int _vertexCount = 0;

    private float _radius = 0;

    private GameObject _proxyGO;
    private LineRenderer _lineRenderer;

    public CircleRenderer(GameObject proxyGO) {
        _proxyGO = proxyGO;
        _lineRenderer = _proxyGO.GetComponent<LineRenderer>();
        // Each construction assigns a new material to the renderer.
        _lineRenderer.material = new Material(Shader.Find("Particles/Additive"));
    }

    public void Destroy() {
        _proxyGO = null;
        _lineRenderer = null;
    }

    public void Render() {
        // Writes vertexCount + 1 points; the last is at angle 2π, the same spot as the first, so
        // the ring closes (with 50 vertices, i = 50 gives 2π).
        for (int i = 0; i < _vertexCount + 1; i++) {
            float r = i;
            r = (((float) i) / ((float) (_vertexCount))) * Mathf.PI * 2;

            // The ring lies in the XZ plane, offset by the proxy's position.
            Vector3 vertexPoint = new Vector3(Mathf.Cos(r), 0, Mathf.Sin(r)) * _radius;
            vertexPoint += _proxyGO.transform.position;
            _lineRenderer.SetPosition(i, vertexPoint);
        }
    }

    public void SetColor(Color color) {
        _lineRenderer.SetColors(color, color);
    }

    public void SetLineWidth(float lineWidth) {
        _lineRenderer.SetWidth(lineWidth, lineWidth);
    }

    public void SetRadius(float radius) {
        _radius = radius;
        // Radius 5 gives 100 vertices, radius 10 gives 400 clamped to 200, and radius 3 gives 36
        // raised to 50.
        _vertexCount = (int) (_radius * _radius * VERTEX_FACTOR);
        _vertexCount = _vertexCount <= 50 ? 50 : _vertexCount;
        _vertexCount = _vertexCount >= 200 ? 200 : _vertexCount;
        
        // One extra position holds the closing point.
        _lineRenderer.SetVertexCount(_vertexCount + 1);
    }
}
