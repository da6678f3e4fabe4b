/*
 * One pet food entry: an item id, the pet it applies to (0 meaning any pet), and an exp value.
 */
using UnityEngine;

public class PetFoodItemElement
{
	public int		item_id;
	public int		pet_id;
	public int		exp;
	
	public PetFoodItemElement()
	{
		
	}
}
