/*
 * A UI Graphic that clears its mesh, so it draws nothing but can still act as a raycast target.
 */
using UnityEngine;
using UnityEngine.UI;

public class InvisibleGraphic : Graphic
{
	protected override void OnPopulateMesh(VertexHelper vh)
	{
		base.OnPopulateMesh(vh);

		vh.Clear();
	}
}
