/*
 * Serializable containers for the fixed chat file: a table that holds an array of message and
 * stamp id pairs.
 */
using UnityEngine;
using System;

[Serializable]
public class FixedStringTableData
{
    public FixedMessagePair[] messages;
}

[Serializable]
public struct FixedMessagePair
{
    public readonly string message;
    public readonly int stampId;

	public FixedMessagePair(string message, int stampId)
	{
		this.message = message;
		this.stampId = stampId;
	}
}
