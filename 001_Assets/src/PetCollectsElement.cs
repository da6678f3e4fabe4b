/// <summary>
/// One pet collection entry, holding only the pet number.
/// </summary>
public class PetCollectsElement
{

	//=================== フィールド

	public int		pet_no;

	public PetCollectsElement()
	{

	}
}
