/// <summary>
/// Shows one hair-salon option as a list row. SetSalonElement takes a category and an id, looks up
/// that option's info through HairSalonMenu, writes its name into the label and sets the colour
/// swatch. For the category being shown, it also compares the option with the player's current
/// avatar. The element overload stores the element, stops early when it is null, and highlights the
/// current avatar choice in yellow and the others in white. The id overload neither stores anything
/// nor recolours the label. ChangeColor swaps the background frame between selected and unselected
/// looks. ResetInfo, which Awake also calls, clears only the stored element, and Idx holds an index
/// that the caller sets.
/// </summary>
public class HairSalonBar : UnityEngine.MonoBehaviour
{
	[UnityEngine.SerializeField]
	private UILabel _nameLabel;
	private UILabel nameLabel
	{
		get { return this._nameLabel; }
	}
	[UnityEngine.SerializeField]
	private UISprite _backSprite;
	private UISprite backSprite
	{
		get { return this._backSprite; }
	}
	[UnityEngine.SerializeField]
	private UISprite _colorSprite;
	private UISprite colorSprite
	{
		get { return this._colorSprite; }
	}

	private int m_BarIdx;
	private IHairSatonTypeElement m_SalonElement;

	public IHairSatonTypeElement SalonElement
	{
		get { return m_SalonElement; }
	}

	public void SetSalonElement(HairSalonMenu.SalonCategory salonCategory, IHairSatonTypeElement element)
	{
		m_SalonElement = element;
		
		// A null element is stored and the method returns, so the label and the swatch keep
		// whatever they showed before.
		if(m_SalonElement == null)
		{
			return;
		}

		bool isNowElement = false;
		string name = string.Empty;
		// The colour stays clear for HairType and FaceType, which makes the swatch transparent for
		// shape options; any other category leaves the name empty as well.
		UnityEngine.Color color = UnityEngine.Color.clear;
		
		switch (salonCategory)
		{
			case HairSalonMenu.SalonCategory.HairType:
				CharactorPartsInfo hairTypeInfo = HairSalonMenu.GetHairTypeInfo(element.ID);
				// The row counts as current when the looked-up id equals the avatar's hairId; the
				// other cases compare with hairColorId, faceId or bodyColorId.
				isNowElement = hairTypeInfo.id == PlayerController.inst.GetAvatar.hairId;
				name = hairTypeInfo.name;
				break;
			case HairSalonMenu.SalonCategory.HairColor:
				CharactorColorInfo hairColorInfo = HairSalonMenu.GetHairColorInfo(element.ID);
				isNowElement = hairColorInfo.id == PlayerController.inst.GetAvatar.hairColorId;
				name = hairColorInfo.name;
				color = hairColorInfo.color;
				break;
			case HairSalonMenu.SalonCategory.FaceType:
				CharactorPartsInfo faceTypeInfo = HairSalonMenu.GetFaceTypeInfo(element.ID);
				isNowElement = faceTypeInfo.id == PlayerController.inst.GetAvatar.faceId;
				name = faceTypeInfo.name;
				break;
			case HairSalonMenu.SalonCategory.SkinColor:
				CharactorColorInfo skinColorInfo = HairSalonMenu.GetSkinColorInfo(element.ID);
				isNowElement = skinColorInfo.id == PlayerController.inst.GetAvatar.bodyColorId;
				name = skinColorInfo.name;
				color = skinColorInfo.color;
				break;
		}
		
		this.nameLabel.text = name;
		this.nameLabel.color = (isNowElement) ? UnityEngine.Color.yellow : UnityEngine.Color.white;
		this.colorSprite.color = color;
	}

	/// <summary>
	/// Unlike the element overload, this one leaves SalonElement and the label colour as they were
	/// and changes only the text and the swatch.
	/// </summary>
	public void SetSalonElement(HairSalonMenu.SalonCategory salonCategory, int id)
	{
		bool isNowElement = false;
		string name = string.Empty;
		UnityEngine.Color color = UnityEngine.Color.clear;
		
		switch (salonCategory)
		{
			case HairSalonMenu.SalonCategory.HairType:
				CharactorPartsInfo hairTypeInfo = HairSalonMenu.GetHairTypeInfo(id);
				isNowElement = hairTypeInfo.id == PlayerController.inst.GetAvatar.hairId;
				name = hairTypeInfo.name;
				break;
			case HairSalonMenu.SalonCategory.HairColor:
				CharactorColorInfo hairColorInfo = HairSalonMenu.GetHairColorInfo(id);
				isNowElement = hairColorInfo.id == PlayerController.inst.GetAvatar.hairColorId;
				name = hairColorInfo.name;
				color = hairColorInfo.color;
				break;
			case HairSalonMenu.SalonCategory.FaceType:
				CharactorPartsInfo faceTypeInfo = HairSalonMenu.GetFaceTypeInfo(id);
				isNowElement = faceTypeInfo.id == PlayerController.inst.GetAvatar.faceId;
				name = faceTypeInfo.name;
				break;
			case HairSalonMenu.SalonCategory.SkinColor:
				CharactorColorInfo skinColorInfo = HairSalonMenu.GetSkinColorInfo(id);
				isNowElement = skinColorInfo.id == PlayerController.inst.GetAvatar.bodyColorId;
				name = skinColorInfo.name;
				color = skinColorInfo.color;
				break;
		}
		
		this.nameLabel.text = name;
		this.colorSprite.color = color;
	}

	public int Idx
	{
		get
		{
			return this.m_BarIdx;
		}
		set
		{
			this.m_BarIdx = value;
		}
	}

	// Use this for initialization
	void Awake () 
	{
		ResetInfo();
	}

	/// <summary>
	/// Only the background sprite changes; the name label and the colour swatch are untouched.
	/// </summary>
	public void ChangeColor(bool isSelect) {
		if (isSelect) {
			backSprite.spriteName = "windowFrameWhite";
			backSprite.color = new UnityEngine.Color32(0x54, 0xFF, 0x00, 0x50);
		} else {
			backSprite.spriteName = "windowFrameBlack";
			backSprite.color = new UnityEngine.Color32(0xFF, 0xFF, 0xFF, 0xFF);
		}
	}

	public void ResetInfo() {
		this.m_SalonElement = null;
	}
}
