/*
 * Pairs a year range, x as start and y as end, with text.
 */
using System;
using UnityEngine;

[Serializable]
public class EarthInfoAssotiation
{
	public Vector2 Range;

	[TextArea(3, 24)]
	public string Info;

	public EarthInfoAssotiation()
	{
	}
}
