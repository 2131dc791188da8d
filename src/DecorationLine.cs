/*
 * Draws a straight line between LineStart and LineEnd with a LineRenderer and puts a sprite chosen
 * by NodeType at each end. It also turns both end transforms to the line's angle so that chevrons
 * face along it. This runs once in Start, including in edit mode, so moving the ends later does
 * not redraw the line.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof(LineRenderer))]
public class DecorationLine : MonoBehaviour {

	public enum NodeType {None, Chevron, Node};

	[Header ("References")]
	public Transform LineStart;
	public SpriteRenderer StartSprite;
	public Transform LineEnd;
	public SpriteRenderer EndSprite;
	public Sprite Chevron;
	public Sprite Node;


	[SerializeField]
	private LineRenderer _lineRenderer;

	[Header ("Properties")]

	[SerializeField]
	private NodeType _startType;

	[SerializeField]
	private NodeType _endType;
	
	// Use this for initialization
	void Start () {

		Init ();

	}

	private void Init () {

		StartSprite.sprite = GetNodeSprite (_startType);

		EndSprite.sprite = GetNodeSprite (_endType);

		_lineRenderer.SetPosition (0, LineStart.position);
		_lineRenderer.SetPosition (1, LineEnd.position);

		float lineAngle = GetLineAngle ();

		LineStart.rotation = Quaternion.Euler (0f, 0f, lineAngle);
		LineEnd.rotation = Quaternion.Euler (0f, 0f, lineAngle);
	}

	private float GetLineAngle () {

		// The vector points from the end to the start: for example, start (0,0) and end (1,0) give
		// atan2(0,-1), which is 180 degrees.
		Vector3 diff = LineStart.position - LineEnd.position;
		diff.Normalize();
		return Mathf.Atan2 (diff.y, diff.x) * Mathf.Rad2Deg;
	}

	private Sprite GetNodeSprite (NodeType nodeType) {

		switch (nodeType) {

		case NodeType.None:

			// None, like any unlisted value, leaves the end's renderer with no sprite.
			return null;

		case NodeType.Node:

			return Node;

		case NodeType.Chevron:

			return Chevron;

		default:

			return null;
		}
	}

	// Update is called once per frame
	void Update () {
		
	}	

}
