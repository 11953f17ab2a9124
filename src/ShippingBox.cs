/*
 * Keeps a static list of live boxes, added in Awake and removed in OnDestroy, so SetVisible can
 * show or hide every box at once.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A shipping box in the room.
/// </summary>
public class ShippingBox : MonoBehaviour
{
	static readonly List<ShippingBox> _boxes = new List<ShippingBox>();

	void Awake()
	{
		_boxes.Add(this);
	}

	void OnDestroy()
	{
		_boxes.Remove(this);
	}

	public static void SetVisible(bool bVisible)
	{
		foreach (ShippingBox box in _boxes)
			box.gameObject.SetActive(bVisible);
	}
}
