/*
 * Groups a list of BuffExElement entries under one integer id.
 */
using UnityEngine;
using System.Collections.Generic;
using Avabel;

public class BuffExElementList
{
	public int id;
	public List<BuffExElement> list;
}
