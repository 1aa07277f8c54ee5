/*
 * Keeps a stack of view spots in which the most recently pushed spot is current; Current and Pop
 * throw on an empty stack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ViewSpot {
	public BoxCollider2D bounds;
	public float y = -1000;
}

public class ViewSpotController {

	private Stack<ViewSpot> views = new Stack<ViewSpot>();

	public ViewSpot Current {
		get {
			return views.Peek();
		}
	}

	public void Push(ViewSpot spot) {
		views.Push(spot);
	}

	public void Pop() {
		views.Pop();
	}
}
