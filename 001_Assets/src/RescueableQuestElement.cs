/*
 * Wraps one quest ID read by RescueableQuestData.
 */
using UnityEngine;	
public class RescueableQuestElement
{
	public int questId;
	public RescueableQuestElement()
	{
	}
}
