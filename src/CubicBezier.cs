/*
 * Draws a cubic Bezier curve on a LineRenderer from four control transforms, using nested linear
 * interpolation. It also runs in edit mode, but the points are only rebuilt in Start or when
 * UpdateBezierCoordinates is called. The gizmos draw the two handle lines, P0 to P1 and P2 to P3.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof(LineRenderer))]
public class CubicBezier : MonoBehaviour {

	[Header ("References")]
	public Transform P0;
	public Transform P1;
	public Transform P2;
	public Transform P3;

	public LineRenderer line;

	private Vector3[] bezierPositions;

	private float tX;
	private float tY;
	private float tZ;

	[Header ("Properties")]
	public int lineSegments = 10;

	// Use this for initialization
	void Start () {

		UpdateBezierCoordinates ();
		
	}
	
	// Update is called once per frame
	void Update () {

	}

	private void OnDrawGizmos () {

		Gizmos.color = Color.blue;

		Gizmos.DrawLine (P0.position, P1.position);
		Gizmos.DrawLine (P2.position, P3.position);

	}

	public void UpdateBezierCoordinates () {

		line.SetVertexCount (lineSegments);

		bezierPositions = new Vector3[lineSegments];

		for (int i = 0; i < lineSegments; i++) {

			// t runs from 0 to 1 inclusive, so lineSegments 10 gives steps of 1/9. A value of 1
			// makes this 0/0, so at least 2 segments are needed.
			float t = i / (float)(lineSegments - 1);

			tX = P0.position.x + (P1.position.x - P0.position.x) * t;
			tY = P0.position.y + (P1.position.y - P0.position.y) * t;

			float tX1 = P1.position.x + (P2.position.x - P1.position.x) * t;
			float tY1 = P1.position.y + (P2.position.y - P1.position.y) * t;

			float tX2 = P2.position.x + (P3.position.x - P2.position.x) * t;
			float tY2 = P2.position.y + (P3.position.y - P2.position.y) * t;

			// The second round of interpolation blends the three first-level points, and the final
			// one gives the curve point. Only x and y are set, so z stays 0.
			float tX3 = tX + (tX1 - tX) * t;
			float tY3 = tY + (tY1 - tY) * t;

			float tX4 = tX1 + (tX2 - tX1) * t;
			float tY4 = tY1 + (tY2 - tY1) * t;

			bezierPositions [i].x = tX3 + (tX4 - tX3) * t;
			bezierPositions [i].y = tY3 + (tY4 - tY3) * t;

			line.SetPosition (i, bezierPositions[i]);

		}
	}
}
