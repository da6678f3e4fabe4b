/*
 * Draws a guide line from the player toward a guide target: a LineRenderer curve arched upward
 * between the player and the next waypoint, plus an optional marker effect and an arrow effect
 * that slides along the curve. Init resolves the target through GetFieldPosition and
 * GuidelineUtils path finding. Only when that succeeds does it store the guide element, which is
 * the flag Update and SetActive check. Update then rebuilds the curve every frame from the
 * player's transform. Reset runs at the start of Init and on destroy; it clears the element, hides
 * the line and destroys loaded effects, so Init can be called again to retarget.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuideLineObject : MonoBehaviour
{
    /// <summary>
    /// Endpoints and end tangents of one cubic Hermite segment, evaluated by CalcVertexPos.
    /// </summary>
    private struct HermiteInfo
    {
        public Vector3 p0;
        public Vector3 p1;
        public Vector3 m0;
        public Vector3 m1;
    }

    HermiteInfo vec;

	#region constans
    const int VERTEXCOUNT_MAX = 15;			// 頂点数(最大)
	const float ALPHA_START_LENGTH = 20f;	// 透明ひ開始距離
	const float ALPHA_END_LENGTH = 5f;		// 透明値完了距離
	const float LINE_ALPHA_MAX = 0.45f;		// 線の明度(最大)
	const float ARROW_ALPHA_MAX = 1.0f;     // 矢印のアルファ値(最大)
	const float ARROW_FADE_START = 0.3f;	// 矢印の浮き上がりを開始する割合
	const float ARROW_FADE_END = 0.5f;	    // 矢印の浮き上がりを終了する割合
	const float LINE_ALPHA_RATE = 0.03f;	// 線の明度の割合
	/// <summary>
	/// Equals 1/15, so the arrow's alpha multiplier falls from 1 at 20 units to 0 at 5 units.
	/// </summary>
	const float ARROW_ALPHA_RATE = 1f / (ALPHA_START_LENGTH - ALPHA_END_LENGTH);	// 矢印のアルファ値の割合
	/// <summary>
	/// Together with the offset this maps arrowCurrent t to an arrow alpha of clamp01(-5t + 2.5): 1
	/// up to t = 0.3, 0.5 at t = 0.4, and 0 from t = 0.5 on.
	/// </summary>
	const float ARROW_FADE_RATE = -5.0000005f;	// 高さ調整率
	const float ARROW_FADE_OFFSET = 2.5000002f;	// 高さ調整オフセット
	const float LINE_HEIGHT = 10f;	// 線の高さ(最大)
	const float LINE_COEFFICIENT = 0.6f;	// 線の高さ計算係数
	#endregion constants

    [SerializeField] private LineRenderer m_lineRenderer;
	[SerializeField] private Transform m_startTrans;
	[SerializeField] private Vector3 m_targetPos;
	/// <summary>
	/// Arrow speed in curve-parameter units per second at the start and at the end of its run.
	/// _arrowEnd is the parameter at which the arrow wraps back to 0.
	/// </summary>
	[SerializeField] private float _arrowStartSpeed = 0.5f;
	[SerializeField] private float _arrowEndSpeed = 0.2f;
	[SerializeField] private float _arrowEnd = 0.5f;

    private GuideLineElement m_guideLineEle;
	private GameObject m_makerObj;
	private GameObject arrowObject { get; set; }
	
	private float arrowStartSpeed { get { return _arrowStartSpeed; } }
	private float arrowEndSpeed { get { return _arrowEndSpeed; } }
	private float arrowEnd { get { return _arrowEnd; } }
	/// <summary>
	/// Arrow position along the curve as a Hermite parameter, advanced in Update and reset to 0
	/// once it passes arrowEnd.
	/// </summary>
	private float arrowCurrent { get; set; }
	
	
	private Renderer arrowRenderer { get; set; }
    
    bool m_isPermitDraw = true;
    /// <summary>
    /// Setting this stores the permission and at once reapplies activation through SetActive.
    /// </summary>
    public bool IsPermitDraw
    {
        set
        {
            m_isPermitDraw = value;
             SetActive(value);
        }
    }

    /// <summary>
    /// The object can be activated only when Init accepted a guide element and drawing is
    /// permitted; otherwise it is deactivated whatever enable says.
    /// </summary>
    public void SetActive(bool enable)
    {
        if (m_guideLineEle != null &&
            m_isPermitDraw == true)
        {
            gameObject.SetActive(enable);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Resolves a guide element to a field number and an optional world position by target type. It
    /// returns false, with field 0 and a null position, when the element is null, the lookup fails
    /// or the type is not handled. FIELD_ID succeeds with a null position, which makes Init stop
    /// when that field is the current one.
    /// </summary>
    private bool GetFieldPosition(GuideLineElement ele, out int targetFieldNo, out Vector3? targetPosition)
    {
		targetFieldNo = 0;
		targetPosition = null;
		
		if (ele == null)
		{
			return false;
		}

		switch (ele.targetInfo.type)
		{
			case GuideLineElement.TargetType.NPC:
			{
				NPCElement element = GlobalResources.instance.npcData.find(ele.targetInfo.id);
				if (element != null)
				{
					targetFieldNo = element.fieldNo;
					targetPosition = element.position;
					return true;
				}
				break;
			}
			
			case GuideLineElement.TargetType.NPC_SHOPNO:
			{
				NPCElement npcElement = GuidelineUtils.GetNearestNPCByShopNo(ele.targetInfo.id, (NPCType)ele.targetInfo.npcType);
				
				if (npcElement != null)
				{
					targetFieldNo = npcElement.fieldNo;
					targetPosition = npcElement.position;
					return true;
				}
				break;
			}
			
			case GuideLineElement.TargetType.PORTAL:
			{
				FieldPortalElement element = GlobalResources.instance.fieldPortalData.FindFromPortalId(ele.targetInfo.id);
				if (element != null)
				{
					Vector3 pos = element.to_position;
					// A non-negative spawn number replaces the portal's destination with the
					// matching entrance's coordinates, when that entrance exists.
					if (element.to_spwan_no >= 0)
					{
						FieldEntranceElement spwanEle = GlobalResources.instance.fieldEntranceData.find(element.to_field_no,
						                                                                                (byte)element.to_spwan_no);
						if (spwanEle != null)
						{
							pos = new Vector3(spwanEle.position_x, spwanEle.position_y, spwanEle.position_z);
						}
					}
					
					targetFieldNo = element.to_field_no;
					targetPosition = pos;
					return true;
				}
				break;
			}
			
			case GuideLineElement.TargetType.FIELD_ID:
			{
				FieldElement element = GlobalResources.instance.fieldData.find(ele.targetInfo.id);
				if (element != null)
				{
					targetFieldNo = element.field_no;
					targetPosition = null;
					return true;
				}
				break;
			}
			
			case GuideLineElement.TargetType.POSITION:
			{
				int lFieldId = ele.targetInfo.id;
				// An id of 0 falls back to the first entry of showFieldsNo.
				if (lFieldId == 0)
				{
					lFieldId = ele.showFieldsNo[0];
				}
	
				FieldElement element = GlobalResources.instance.fieldData.find(lFieldId);
				if (element != null)
				{
					targetFieldNo = element.field_no;
					targetPosition = ele.targetInfo.pos;
					return true;
				}
				break;
			}
		}
		
		return false;
	}
    
    public void Init(GuideLineElement ele, bool isDraw)
    {
		Reset();
        m_isPermitDraw = isDraw;
		// Every early return below leaves m_guideLineEle null, so Update draws nothing and
		// SetActive keeps the object hidden.
		if (SceneManager.currentField == null)
		{
			return;
		}
		
		int targetField = 0;
		Vector3? targetPosition = null;
		
		if (!GetFieldPosition(ele, out targetField, out targetPosition))
		{
			return;
		}

		// In the target's own field the line goes straight to the target position.
		if (targetField == SceneManager.currentField.field_no)
		{
			if (!targetPosition.HasValue)
			{
				return;
			}
			m_targetPos = targetPosition.Value;
		}
        else if (ele.via_transport && !GuidelineUtils.isWalkableDistance(targetField))
        {
            // When the target is reached by transport and no portal in this scene leads straight
            // to its field, the line points toward the station NPC of the home field instead.
            NPCElement stationEle = GlobalResources.instance.npcData.findByFieldAndNpcType(NetManager.inst.homeFieldNo, 0, NPCType.PLAYER_STATION);
            if (stationEle == null)
            {
                return;
            }
            
            List<GuidelineUtils.TargetFieldPosition> stationPath = new List<GuidelineUtils.TargetFieldPosition>();
            if (GuidelineUtils.FindPath(SceneManager.currentField.field_no, PlayerController.inst.transform.position,
                                        stationEle.fieldNo, stationEle.position, ref stationPath)	< 0.0f)
            {
                return;
            }
            // Path entry 0 is the first portal to walk to in the current field, so the line points
            // at the next waypoint rather than the final target.
            m_targetPos = stationPath[0].TargetPosition.Value;
        }
        else
        {
            List<GuidelineUtils.TargetFieldPosition> path = new List<GuidelineUtils.TargetFieldPosition>();
            if (GuidelineUtils.FindPath(SceneManager.currentField.field_no, PlayerController.inst.transform.position,
                                        targetField, targetPosition, ref path)	< 0.0f)
            {
                return;
            }
            m_targetPos = path[0].TargetPosition.Value;
		}
		
		m_guideLineEle = ele;
		m_startTrans = PlayerController.inst.transform;
		// Fifteen vertices: 0 and 14 are set directly in Update, and 1 to 13 are sampled from the
		// curve.
		m_lineRenderer.SetVertexCount(VERTEXCOUNT_MAX);
		m_lineRenderer.SetWidth(0.1f, ARROW_FADE_START);
		Color lColor = ele.lineColor;
		lColor.a = LINE_ALPHA_MAX;
		m_lineRenderer.SetColors(lColor, lColor);
	
		if (!string.IsNullOrEmpty(ele.makerEffectName))
		{
	 		// Effects load in coroutines started through CommonUtilBase, so they finish after Init
	 		// returns and must check that this component still exists.
	 		CommonUtilBase.StartCoroutine(LoadMakerEffect(ele.makerEffectName, m_targetPos));
		}
		CommonUtilBase.StartCoroutine(LoadArrowEffect());
	}

	private IEnumerator LoadMakerEffect(string effectName, Vector3 pos)
	{
		EffectElement effEle = GlobalResources.instance.effectData.find(effectName);
		if (effEle == null)
		{
			yield break;
		}
		
		yield return EffectManager.inst.LoadResidentEffectPrehabStart(effEle);
		// Unity's destroyed-object check: the component may have been destroyed while the prefab
		// was loading.
		if (!this)
		{
			yield break;
		}
		
		m_makerObj = EffectManager.inst.GetEffectObject(EffectManager.GetSystemEffectPath(effEle));
		if (m_makerObj)
		{
			m_makerObj.transform.parent = transform;
			// The target world position is applied as a local position under this object.
			m_makerObj.transform.localPosition = pos;
			m_makerObj.transform.rotation = Quaternion.identity;
			CommonUtilBase.SetActiveRecursively(m_makerObj, true);
		}
	}

	IEnumerator LoadArrowEffect()
	{
		EffectElement effEle = GlobalResources.instance.effectData.find("GUIDELINE_SIGN");
		if (effEle == null)
		{
			yield break;
		}
		
		yield return EffectManager.inst.LoadResidentEffectPrehabStart(effEle);
		
		if (!this)
		{
			yield break;
		}
		arrowObject = EffectManager.inst.GetEffectObject(EffectManager.GetSystemEffectPath(effEle));
		
		if (arrowObject)
		{
			arrowObject.transform.parent = transform;
			arrowObject.transform.position = Vector3.zero;
			arrowObject.transform.rotation = Quaternion.identity;
			CommonUtilBase.SetActiveRecursively(arrowObject, true);
			
			arrowRenderer = arrowObject.GetComponentInChildren<Renderer>();
			
			if (arrowRenderer && m_guideLineEle != null)
			{
				// sharedMaterials are the material assets themselves, so this tint reaches every
				// renderer that shares them.
				Material[] mats = arrowRenderer.sharedMaterials;
				
				for(int idx = 0; idx < mats.Length; ++idx)
				{
					mats[idx].SetColor(AvabelShaders.tintColorId, m_guideLineEle.lineColor);
				}
			}
		}
	}
	
    void Update()
    {
		if (m_guideLineEle == null)
		{
			return;
		}
		
		// Speed falls linearly with progress. With the defaults 0.5 and 0.2 and arrowEnd 0.5,
		// speed is 0.5 at t = 0, 0.35 at t = 0.25 and 0.2 at t = 0.5, after which t wraps to 0.
		float speed = arrowStartSpeed - arrowEndSpeed;
		float currentSpeed = arrowStartSpeed - speed * arrowCurrent / arrowEnd;
		arrowCurrent += Time.deltaTime * currentSpeed;
        if (arrowCurrent > arrowEnd)
		{
            arrowCurrent = 0.0f;
        }
		float fadeStart = Mathf.Clamp01(arrowCurrent * ARROW_FADE_RATE + ARROW_FADE_OFFSET);
		
		// The line starts one unit above the player's pivot.
		Vector3 startPos = m_startTrans.position + Vector3.up;
		
		m_lineRenderer.SetPosition(0, startPos);
		m_lineRenderer.SetPosition(14, m_targetPos);
		
		Color lColor = m_guideLineEle.lineColor;
		float length = (startPos - m_targetPos).magnitude;

		// Within 20 units the line fades. At length 10 the line alpha is 0.45 - 10*0.03 = 0.15,
		// and the arrow alpha is scaled by 1 - 10/15 = 1/3. At 5 units or less the arrow is fully
		// transparent. Beyond 20 units the colours are not touched, so the line keeps whatever
		// alpha was last applied.
		if (length < ALPHA_START_LENGTH)
		{
			lColor.a = Mathf.Clamp(LINE_ALPHA_MAX - (ALPHA_START_LENGTH - length) * LINE_ALPHA_RATE, 0.0f, LINE_ALPHA_MAX);
			m_lineRenderer.SetColors(lColor, lColor);
			fadeStart *= Mathf.Clamp(1.0f - (ALPHA_START_LENGTH - length) * ARROW_ALPHA_RATE, 0.0f, 1.0f);
		}
		
		// Tangents point straight up at the start and straight down at the end, which arches the
		// curve, and their height grows as length^0.6 + 10. At length 32 the tangent is 8 + 10 =
		// 18, and the midpoint sits 0.125*18*2 = 4.5 units above the straight line.
		Vector3 targetHigh = Vector3.up * (Mathf.Pow(length, LINE_COEFFICIENT) + LINE_HEIGHT);
		vec.p0 = startPos;
		vec.p1 = m_targetPos;
		vec.m0 = targetHigh;
		vec.m1 = -targetHigh;

		// Vertex i is sampled at i/15, so the interior vertices cover t = 1/15 to 13/15.
		for (int i = 1; i < 14 ; i++)
		{
			float ration = i / (float)VERTEXCOUNT_MAX;
            m_lineRenderer.SetPosition(i, CalcVertexPos(vec, ration));
		}

		if (!arrowObject)
		{
			return;
		}
		
		// The arrow faces a point 0.01 further along the curve, so it points along the line's
		// direction.
		arrowObject.transform.position = CalcVertexPos(vec, arrowCurrent);
		arrowObject.transform.LookAt(CalcVertexPos(vec, arrowCurrent + 0.01f));
		
		if (!arrowRenderer)
		{
			return;
		}
		
		Material[] mats = arrowRenderer.sharedMaterials;
		lColor.a = fadeStart;
		for(int idx = 0; idx < mats.Length; ++idx)
		{
			mats[idx].SetColor(AvabelShaders.tintColorId, lColor);
		}
	}
	
	
    
    
    /// <summary>
    /// Cubic Hermite basis: t = 0 gives p0 and t = 1 gives p1, with m0 and m1 as the end tangents.
    /// </summary>
    Vector3 CalcVertexPos(HermiteInfo vec, float t)
    {
        float t3 = Mathf.Pow(t, 3.0f);
        float t2 = Mathf.Pow(t, 2.0f);

        return (2.0f * t3 - 3.0f * t2 + 1.0f) * vec.p0 +
               (t3 - 2.0f * t2 + t) * vec.m0 +
               (-2.0f * t3 + 3.0f * t2) * vec.p1 +
               (t3 - t2) * vec.m1;
    }
	
	private void Reset()
	{
		m_guideLineEle = null;
		// Zero vertices hides the line until Init succeeds again.
		m_lineRenderer.SetVertexCount(0);
		
		if (m_makerObj != null)
		{
			Destroy(m_makerObj);
		}
		
		if (arrowObject)
		{
			Destroy(arrowObject);
		}
	}
	
	private void OnDestroy()
	{
		Reset();
	}
}
