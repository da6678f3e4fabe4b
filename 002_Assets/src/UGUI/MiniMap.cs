/*
 * Draws a minimap of the current field with pooled icons for other players, mobs, NPCs, portals,
 * field objects and server radar hits. While closed, the map follows the player; the drawer tweens
 * expand it to a large map. Each icon pairs a pooled image with an ITarget adapter that reports
 * position, visibility, liveness and icon kind. SetIconSetting turns that kind into layer, sprite,
 * colour and size through iconSettingDict. LateUpdate moves the player, camera and map every frame
 * and refreshes the icon lists on timers. OnUpdateMap must supply a texture and basePoint before
 * the scale and tween math means anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using uTools;

namespace UGUI
{
	public class MiniMap : DrawerControl
	{
		/// <summary>
		/// While the map is closed, icon positions refresh at most every 0.2 s; when it is open
		/// they refresh every frame.
		/// </summary>
		const float IconUpdateInterval = 0.2f;
		/// <summary>
		/// Re-evaluating OPC and mob icon kinds is costlier, so it runs at most once a second.
		/// </summary>
		const float IconTypeUpdateInterval = 1f;
		/// <summary>
		/// Counted from each radar response, not from the request, so requests never overlap.
		/// </summary>
		const float RaderUpdateInterval = 10f;

		/// <summary>
		/// Local OPC icons and radar icons share this cap: radar adds at most 40 minus the current
		/// OPC count.
		/// </summary>
		const int IconCreateLimit_OPC = 40;

		[SerializeField]
		uTools.TweenScale _mapScaleTween;
		uTools.TweenScale mapScaleTween { get { return _mapScaleTween; } }

		[SerializeField]
		uTools.TweenPosition _mapPostionTween;
		uTools.TweenPosition mapPostionTween { get { return _mapPostionTween; } }

		[SerializeField]
		uTools.TweenPosition _mapOffsetTween;
		uTools.TweenPosition mapOffsetTween { get { return _mapOffsetTween; } }

		[SerializeField]
		Vector2 _normalIconSize = new Vector2(16f, 16f);
		Vector2 normalIconSize { get { return _normalIconSize; } }

		[SerializeField]
		Vector2 _bossSecondSize = new Vector2(22f, 22f);
		Vector2 bossSecondSize { get { return _bossSecondSize; } }

		[SerializeField]
		Vector2 _bigIconSize = new Vector2(40f, 40f);
		Vector2 bigIconSize { get { return _bigIconSize; } }


		[SerializeField]
		Vector2 _coreMobIconSize = new Vector2(27f, 27f);
		Vector2 coreMobIconSize { get { return _coreMobIconSize; } }

		[SerializeField]
		RectTransform _mapOffsetRoot;
		RectTransform mapOffsetRoot { get { return _mapOffsetRoot; } }

		[SerializeField]
		RawImage _mapImage;
		RawImage mapImage { get { return _mapImage; } }

		[SerializeField]
		RectTransform _iconLayerRoot;
		RectTransform iconLayerRoot { get { return _iconLayerRoot; } }

		[SerializeField]
		RectTransform _iconPoolRoot;
		RectTransform iconPoolRoot { get { return _iconPoolRoot; } }

		[SerializeField]
		AtlasImage _iconPrefab;
		AtlasImage iconPrefab { get { return _iconPrefab; } }

		[SerializeField]
		AtlasImage _playerIcon;
		AtlasImage playerIcon { get { return _playerIcon; } }

		[SerializeField]
		AtlasImage _cameraIcon;
		AtlasImage cameraIcon { get { return _cameraIcon; } }

		[SerializeField]
		RectTransform _closeRoot;
		RectTransform closeRoot { get { return _closeRoot; } }

		[SerializeField]
		RectTransform _openRoot;
		RectTransform openRoot { get { return _openRoot; } }

		[SerializeField]
		GameObject _plusIcon;
		GameObject plusIcon { get { return _plusIcon; } }

		[SerializeField]
		GameObject _minusIcon;
		GameObject minusIcon { get { return _minusIcon; } }

		/// <summary>
		/// Holds released icons; every icon in it has kind NONE, so the next SetIconSetting always
		/// applies a full setting.
		/// </summary>
		Stack<Icon> _iconPoolStack = new Stack<Icon>();
		Stack<Icon> iconPoolStack { get { return _iconPoolStack; } }

		/// <summary>
		/// Kept sorted by LayerKind value so sibling order, and thus draw order, follows the enum.
		/// </summary>
		List<KeyValuePair<LayerKind, RectTransform>> _layerList = new List<KeyValuePair<LayerKind, RectTransform>>();
		List<KeyValuePair<LayerKind, RectTransform>> layerList { get { return _layerList; } }

		List<Icon> _opcIconList = new List<Icon>();
		List<Icon> opcIconList { get { return _opcIconList; } }

		List<Icon> _mobIconList = new List<Icon>();
		List<Icon> mobIconList { get { return _mobIconList; } }

		List<Icon> _npcIconList = new List<Icon>();
		List<Icon> npcIconList { get { return _npcIconList; } }

		List<Icon> _portalIconList = new List<Icon>();
		List<Icon> portalIconList { get { return _portalIconList; } }

		List<Icon> _fieldObjectIconList = new List<Icon>();
		List<Icon> fieldObjectIconList { get { return _fieldObjectIconList; } }

		/// <summary>
		/// Radar icons come only from OnUpdateRader and leave only when it rebuilds the list or
		/// OnAddOPC finds the same seat locally.
		/// </summary>
		List<Icon> _raderIconList = new List<Icon>();
		List<Icon> raderIconList { get { return _raderIconList; } }

		float mapAlpha { get; set; }
		float scaleRatio { get; set; }
		float bigMapScale { get; set; }
		float baseMapScale { get; set; }
		Vector3 basePoint { get; set; }

		Vector3 cameraRotate { get; set; }
		Vector3 antiCameraRotate { get; set; }

		float nextIconUpdateTime { get; set; }
		float nextIconTypeUpdateTime { get; set; }
		/// <summary>
		/// Null means a radar request is in flight; OnUpdateRader sets it again when the response
		/// arrives.
		/// </summary>
		System.Nullable<float> nextRaderUpdateTime { get; set; }

		bool _enableLargeMap = false;
		public bool enableLargeMap
		{
			get
			{
				return _enableLargeMap;
			}
			// Any change collapses the map at once; the plus icon and the drawer button are live
			// only while the large map is allowed.
			set
			{
				_enableLargeMap = value;

				CloseImmediate();

				plusIcon.SetActive(value);
				button.enabled = value;
			}
		}

		protected override void Awake()
		{
			// SetScale and SetAlpha run before base.Awake, so the tween start scale and the map
			// alpha already exist when the drawer initialises.
			SetScale(Config.MainUIConfig.MiniMapScale.Normal);
			SetAlpha(Config.MainUIConfig.MiniMapAlpha.High);

			AtlasResources.inst.SetMainSpriteAtlas(cameraIcon, "mmap_icon6");
			playerIcon.rectTransform.SetParent(GetLayer(LayerKind.PLAYER), false);

			AtlasResources.inst.SetMainSpriteAtlas(playerIcon, "mmap_icon1");
			playerIcon.rectTransform.SetParent(GetLayer(LayerKind.PLAYER), false);

			base.Awake();

			// Zero is already behind Time.unscaledTime, so the first LateUpdate sends a radar
			// request.
			nextRaderUpdateTime = 0;
		}

		void LateUpdate()
		{
			// These run every frame, even during animation; UpdateMap itself stands aside while
			// the drawer tweens drive the offset.
			UpdatePlayer();
			UpdateCamera();
			UpdateMap();

			if (!animationing)
			{
				// When open, the lists refresh every frame; when closed, at most every
				// IconUpdateInterval.
				if (isOpen || Time.unscaledTime > nextIconUpdateTime)
				{
					var typeCheck = Time.unscaledTime > nextIconTypeUpdateTime;

					// Only OPC and mob kinds can change over time (team, party, boss rank), so
					// only these lists get the periodic kind check.
					UpdateList(opcIconList, typeCheck);
					UpdateList(mobIconList, typeCheck);

					UpdateList(npcIconList, false);
					UpdateList(portalIconList, false);
					UpdateList(fieldObjectIconList, false);

					nextIconUpdateTime = Time.unscaledTime + IconUpdateInterval;
					if (typeCheck)
					{
						nextIconTypeUpdateTime = Time.unscaledTime + IconTypeUpdateInterval;
					}
				}
			}

			if (nextRaderUpdateTime.HasValue && Time.unscaledTime > nextRaderUpdateTime.Value)
			{
				// Clearing first keeps LateUpdate from sending another request before the response
				// arrives.
				nextRaderUpdateTime = null;
				CommonApi.GetMapRadarStart(OnUpdateRader, 60);	//60秒に1回お願いします。
			}
		}

		void OnEnable()
		{
			// A re-enabled minimap always starts collapsed, even if it was disabled mid-animation
			// or while open.
			if (isOpen || animationing)
			{
				CloseImmediate();
			}
		}

		public void OnAddOPC(FieldPlayerController controller)
		{
			// A player now tracked locally must not also keep a radar icon, so any radar icon with
			// the same seat goes back to the pool first.
			raderIconList.RemoveAll(raderIcon =>
			{
				if (raderIcon.target.id == (int)controller.seatId)
				{
					DestroyIcon(raderIcon);
					return true;
				}
				else
				{
					return false;
				}
			});

			var icon = CreateIcon();
			icon.target = new TargetOPC(controller);

			// A pooled or new icon has kind NONE, so this call always applies the full setting for
			// the target's kind.
			SetIconSetting(icon, icon.target.kind);

			opcIconList.Add(icon);
		}

		public void OnAddMob(FieldPlayerController controller)
		{
			var icon = CreateIcon();
			icon.target = new TargetMOB(controller);

			SetIconSetting(icon, icon.target.kind);

			mobIconList.Add(icon);
		}

		public void OnAddPortal(PortalController controller)
		{
			var icon = CreateIcon();
			icon.target = new TargetPortal(controller);

			SetIconSetting(icon, icon.target.kind);

			portalIconList.Add(icon);
		}

		public void OnAddNPC(NPCController controller)
		{
			var icon = CreateIcon();
			icon.target = new TargetNPC(controller);

			// An NPC with its own icon name gets that sprite at BIG size. Its kind stays NPC, and
			// its list is never type-checked, so the override stays in place.
			if (string.IsNullOrEmpty(controller.NpcElement.iconName))
			{
				SetIconSetting(icon, icon.target.kind);
			}
			else
			{
				SetIconSetting(icon, icon.target.kind, controller.NpcElement.iconName, IconSizeKind.BIG);
			}
			npcIconList.Add(icon);
		}

		public void OnAddFieldObject(FieldObjectController controller)
		{
			// Field objects without an icon name get no icon at all.
			if (string.IsNullOrEmpty(controller.element.icon_name))
			{
				return;
			}

			var icon = CreateIcon();
			icon.target = new TargetFieldObject(controller);

			SetIconSetting(icon, icon.target.kind, controller.element.icon_name);

			fieldObjectIconList.Add(icon);
		}

		public void OnUpdateRader(MapRadarResponsePacket.MapRadarElement[] raderElements)
		{
			// Unity's overloaded bool check; the response can arrive after this component was
			// destroyed.
			if (!this)
			{
				return;
			}

			nextRaderUpdateTime = Time.unscaledTime + RaderUpdateInterval;

			// Every radar icon is rebuilt from the new snapshot; DestroyIcon returns each one to
			// the pool.
			raderIconList.RemoveAll(icon =>
			{
				DestroyIcon(icon);
				return true;
			});

			// Example: 30 OPC icons and 25 elements give count 10, so only the first 10 elements
			// are considered, skipped ones included. With 40 or more OPC icons the loop does not
			// run.
			for (int i = 0, count = Mathf.Min(raderElements.Length, IconCreateLimit_OPC - opcIconList.Count); i < count; ++i)
			{
				var element = raderElements[i];

				//観戦者か、中立を除外
				//通常ワールドの場合は中立モブを除外
				if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo))
				{
					if (element.teamType == GameConstants.TeamType.UNKNOWN)
					{
						continue;
					}
				}
				else
				{
					if (element.teamType == GameConstants.TeamType.UNKNOWN
						|| element.teamType == GameConstants.TeamType.NEUTRAL
						|| element.seatNo == PlayerController.inst.seatId)
					{
						continue;
					}

					// Seats at or above startMobSeatNo are left out on normal worlds; the check is
					// skipped when no start seat is set.
					if (NetManager.inst.startMobSeatNo != null)
					{
						if ((int)element.seatNo >= NetManager.inst.startMobSeatNo)
						{
							continue;
						}
					}
				}

				//既に描画対象になってる場合はスキップ
				if (opcIconList.Exists(opcIcon => opcIcon.target.enable && opcIcon.target.id == (int)element.seatNo))
				{
					continue;
				}

				var icon = CreateIcon();
				icon.target = new TargetRaderOPC(element);

				SetIconSetting(icon, icon.target.kind);

				raderIconList.Add(icon);
			}

			// Places the new icons right away, without waiting for a later refresh.
			UpdateList(raderIconList, false);
		}

		public void OnUpdateMap(GameObject mapObj)
		{
			// Cleared first, so a field without a usable minimap texture shows no map rather than
			// the previous one.
			this.mapImage.texture = null;

			Transform minimapTra = null, minimapTextureTra = null;
			foreach (Transform child in mapObj.transform)
			{
				// "_minimap_texture" does not end in "_minimap", so the two searches never match
				// the same child; the first match of each wins.
				if (minimapTra == null && child.name.EndsWith("_minimap"))
				{
					minimapTra = child;
				}
				else if (minimapTextureTra == null && child.name.EndsWith("_minimap_texture"))
				{
					minimapTextureTra = child;
				}
			}
			if (minimapTextureTra == null)
			{
				return;
			}

			var mmt = minimapTextureTra.GetComponent<MiniMapTexture>();
			if (!mmt || !mmt.m_Texture)
			{
				return;
			}

			mapImage.texture = mmt.m_Texture;
			// The world position of the minimap marker becomes the reference for the pivot and the
			// open offset.
			basePoint = minimapTra.position;

			UpdateMapScale();
			UpdateMapTween();

			// A tiny value that is already in the past, so the next LateUpdate asks for radar data
			// for the new map.
			nextRaderUpdateTime = Time.unscaledDeltaTime;
		}

		void UpdatePlayer()
		{
			var unitPoint = PlayerController.inst.transform.position;
			// UI rotation about z is negated from world yaw so the icon turns the same visual way
			// as the character.
			playerIcon.rectTransform.localEulerAngles = new Vector3(0, 0, -PlayerController.inst.transform.localEulerAngles.y);
			// World x and z map to UI x and y. Example: player at x = 10 with scaleRatio -2.7 puts
			// the icon at -27.
			playerIcon.rectTransform.anchoredPosition = new Vector2(unitPoint.x * scaleRatio, unitPoint.z * scaleRatio);
		}

		void UpdateCamera()
		{
			if (Camera.main == null)
			{
				return;
			}

			var unitPoint = PlayerController.inst.transform.position;
			// The camera icon sits on the player but turns with the main camera's yaw; with no
			// main camera it keeps its last pose.
			cameraIcon.rectTransform.localEulerAngles = new Vector3(0, 0, -Camera.main.transform.localEulerAngles.y);
			cameraIcon.rectTransform.anchoredPosition = new Vector2(unitPoint.x * scaleRatio, unitPoint.z * scaleRatio);
		}

		void UpdateMap()
		{
			// While animating, the offset tween owns mapOffsetRoot, so writing here would fight
			// it.
			if (animationing)
			{
				return;
			}

			if (!isOpen)
			{
				var playerPoint = PlayerController.inst.transform.position;

				// The negation of the player icon's position from UpdatePlayer. Example: x = 10
				// and scaleRatio -2.7 give +27 here against -27 for the icon.
				mapOffsetRoot.anchoredPosition = new Vector2(playerPoint.x * -scaleRatio, playerPoint.z * -scaleRatio);
			}
		}

		void UpdateList(List<Icon> iconList, bool typeCheck)
		{
			// Targets whose enable is false (destroyed or dead) return to the pool before the
			// remaining icons are positioned.
			iconList.RemoveAll(icon =>
			{
				if (!icon.target.enable)
				{
					DestroyIcon(icon);
					return true;
				}
				else
				{
					return false;
				}
			});

			for (int i = 0, count = iconList.Count; i < count; ++i)
			{
				UpdateIcon(iconList[i], typeCheck);
			}
		}

		void UpdateIcon(Icon icon, bool typeCheck)
		{
			var visible = icon.target.visible;

			// A hidden target keeps its icon in the list, inactive, so it reappears without
			// re-creation.
			icon.image.gameObject.SetActive(visible);
			if (!visible)
			{
				return;
			}

			var rect = icon.image.rectTransform;
			rect.localEulerAngles = antiCameraRotate;

			var iconPoint = icon.target.position;
			// Per-target offsets, so far only an NPC's icon adjustment, apply only on the large
			// map.
			if (isOpen)
			{
				iconPoint += icon.target.offset;
			}
			rect.anchoredPosition = new Vector2(iconPoint.x * scaleRatio, iconPoint.z * scaleRatio);

			// SetIconSetting does nothing unless the kind changed, so the periodic check is cheap.
			if (typeCheck)
			{
				SetIconSetting(icon, icon.target.kind);
			}
		}

		void UpdateMapScale()
		{
			var texture = mapImage.texture;
			if (!texture)
			{
				return;
			}

			// The map image takes the texture's pixel size.
			mapImage.rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
			// The pivot is put at the base point. Example: width 1000, height 800, base x 250, z
			// -200 give pivot (0.25, 0.75).
			mapImage.rectTransform.pivot = new Vector2(basePoint.x / texture.width, 1 + basePoint.z / texture.height);

			var longSide = Mathf.Max(texture.width, texture.height);
			// Fits the longer side to 675 units when open. Example: a 1350-wide texture gives
			// -0.5, so the map is shown at half size.
			bigMapScale = -675f / longSide;
		}

		void UpdateMapTween()
		{
			// Scales are stored negative and negated here, so the tween runs between positive
			// values.
			mapScaleTween.from = Vector3.one * -baseMapScale;
			mapScaleTween.to = Vector3.one * -bigMapScale;

			mapPostionTween.from = contentRectTra.anchoredPosition3D;
			mapPostionTween.to = Vector3.zero;

			mapOffsetTween.from = mapOffsetRoot.anchoredPosition3D;

			// Shifts the map so the scaled image ends up centred. Example: pivot (0.25, 0.75),
			// bigMapScale -0.5 and size 1350×1080 give a target of (-168.75, 135).
			var toScaleVector = (mapImage.rectTransform.pivot - Vector2.one * 0.5f) * -bigMapScale;
			var mapSize = mapImage.rectTransform.sizeDelta;
			mapOffsetTween.to = new Vector3(toScaleVector.x * mapSize.x, toScaleVector.y * mapSize.y, 1);
		}

		protected override void OnClickButton()
		{
			if (!enableLargeMap)
			{
				return;
			}
			base.OnClickButton();
		}

		protected override void OnOpenStart()
		{
			plusIcon.SetActive(false);

			// Icons are hidden during the tween because their positions still use the closed
			// scale.
			iconLayerRoot.gameObject.SetActive(false);

			// worldPositionStays is true, so the content starts the tween from where it appeared
			// in the closed slot.
			contentRectTra.SetParent(openRoot, true);

			UpdateMapTween();

			// Half the width right and half the height down, minus the base point, becomes the
			// offset for the open layout.
			Vector2 centerUpLeftPoint = mapImage.rectTransform.sizeDelta;
			centerUpLeftPoint.x *= 0.5f;
			centerUpLeftPoint.y *= -0.5f;
			centerUpLeftPoint -= new Vector2(basePoint.x, basePoint.z);

			mapOffsetRoot.anchoredPosition = centerUpLeftPoint;

			base.OnOpenStart();
		}

		protected override void OnOpenFinish()
		{
			base.OnOpenFinish();

			iconLayerRoot.gameObject.SetActive(true);

			minusIcon.SetActive(true);

			// Zero forces an OPC and mob kind re-check on the next refresh.
			nextIconTypeUpdateTime = 0;

			// From now on, icons use the large-map scale; the open map is fully opaque, ignoring
			// the user alpha.
			scaleRatio = bigMapScale;

			var color = mapImage.color;
			color.a = 1;
			mapImage.color = color;
		}

		protected override void OnCloseStart()
		{
			iconLayerRoot.gameObject.SetActive(false);

			minusIcon.SetActive(false);

			base.OnCloseStart();
		}

		protected override void OnCloseFinish()
		{
			// Restores input, puts the content back in the closed slot at zero, and returns to the
			// small scale and user alpha. The base class does not do this part.
			contentCanvasGroup.blocksRaycasts = true;

			isOpen = false;

			plusIcon.SetActive(true);

			iconLayerRoot.gameObject.SetActive(true);

			contentRectTra.SetParent(closeRoot, false);
			contentRectTra.anchoredPosition = Vector2.zero;

			scaleRatio = baseMapScale;

			var color = mapImage.color;
			color.a = mapAlpha;
			mapImage.color = color;
		}

		public override void OpenImmediate()
		{
			// Refused unless the large map is allowed. Reparents and refreshes the tweens like
			// OnOpenStart, then lets the base class jump to the end state.
			if (!enableLargeMap)
			{
				return;
			}

			plusIcon.SetActive(false);

			contentRectTra.SetParent(openRoot, true);

			UpdateMapTween();

			base.OpenImmediate();
		}

		public override void CloseImmediate()
		{
			base.CloseImmediate();

			// The minus icon is hidden here because the close path that normally hides it may not
			// run.
			minusIcon.SetActive(false);
		}

		protected override Tweener[] GetDrawerTweens()
		{
			// The drawer base drives these three tweens together when opening and closing.
			return new Tweener[] { mapPostionTween, mapOffsetTween, mapScaleTween };
		}

		public void SetScale(Config.MainUIConfig.MiniMapScale scale)
		{
			// Anything but Large counts as 2, so baseMapScale is -2.7 for Normal and -5.4 for
			// Large.
			var longSide = scale == Config.MainUIConfig.MiniMapScale.Large ? 4 : 2;
			baseMapScale = -longSide * 1.35f;

			if (!isOpen)
			{
				// While closed, the new start scale is sampled at once so the visible map changes
				// immediately; while open, it takes effect on the next close.
				mapScaleTween.from = Vector3.one * -baseMapScale;
				mapScaleTween.Sample(0, true);
			}
		}

		public void SetAlpha(Config.MainUIConfig.MiniMapAlpha alpha)
		{
			// Low gives 0.3 and every other value 0.5; it is applied at once, even over the open
			// map's full opacity.
			mapAlpha = alpha == Config.MainUIConfig.MiniMapAlpha.Low ? 0.3f : 0.5f;

			var color = mapImage.color;
			color.a = mapAlpha;
			mapImage.color = color;
		}

		/// <summary>
		/// Takes a pooled icon when one exists, or instantiates the prefab. The caller must assign
		/// a target and call SetIconSetting.
		/// </summary>
		Icon CreateIcon()
		{
			Icon icon = null;
			if (iconPoolStack.Count > 0)
			{
				icon = iconPoolStack.Pop();
			}
			else
			{
				icon = new Icon(UnityEngine.Object.Instantiate(iconPrefab));
			}
			return icon;
		}

		void SetIconSetting(Icon icon, IconKind newKind, string iconOverwrite = null, IconSizeKind? sizeOverwrite = null)
		{
			// Applied only on a kind change, so an icon or size override passed later for the same
			// kind is ignored.
			if (icon.kind != newKind)
			{
				var setting = iconSettingDict[newKind];

				icon.image.rectTransform.SetParent(GetLayer(setting.layer), false);
				// An empty override counts as none and falls back to the table's sprite.
				AtlasResources.inst.SetMainSpriteAtlas(icon.image, !string.IsNullOrEmpty(iconOverwrite) ? iconOverwrite : setting.iconName);
				icon.image.color = setting.iconColor;
				icon.image.rectTransform.sizeDelta = GetSize(sizeOverwrite != null ? sizeOverwrite.Value : setting.size);

				icon.kind = newKind;
			}
		}

		void DestroyIcon(Icon icon)
		{
			// Resetting the kind to NONE is what makes the next SetIconSetting on this reused icon
			// do its work. The target is left in place and replaced on reuse.
			icon.kind = IconKind.NONE;

			icon.image.rectTransform.SetParent(iconPoolRoot, false);

			iconPoolStack.Push(icon);
		}

		/// <summary>
		/// Creates layers on demand under iconLayerRoot, stretched to fill it, and then re-sorts
		/// all layers. Example: creating PLAYER (8) after MOB (4) leaves PLAYER as the later
		/// sibling, drawn on top.
		/// </summary>
		RectTransform GetLayer(LayerKind kind)
		{
			var index = layerList.FindIndex(pair => pair.Key == kind);
			if (index >= 0)
			{
				return layerList[index].Value;
			}

			var layerRectTra = new GameObject(kind.ToString(), typeof(RectTransform)).GetComponent<RectTransform>();
			layerRectTra.SetParent(iconLayerRoot, false);
			layerRectTra.anchorMin = Vector2.zero;
			layerRectTra.anchorMax = Vector2.one;
			layerRectTra.anchoredPosition = Vector2.zero;
			layerRectTra.sizeDelta = Vector2.zero;

			layerList.Add(new KeyValuePair<LayerKind, RectTransform>(kind, layerRectTra));
			layerList.Sort((a, b) => a.Key - b.Key);

			for (int i = 0, count = layerList.Count; i < count; ++i)
			{
				layerList[i].Value.SetSiblingIndex(i);
			}

			return layerRectTra;
		}

		Vector2 GetSize(IconSizeKind kind)
		{
			switch (kind)
			{
				case IconSizeKind.BOSS_SECOND:
					return bossSecondSize;

				case IconSizeKind.BIG:
					return bigIconSize;

				case IconSizeKind.CORE:
					return coreMobIconSize;

				default:
					return normalIconSize;
			}
		}
		/// <summary>
		/// Rules are checked in order: tower rooms, then PvGv, official or guild-battle rooms, then
		/// WvW rank 5+ bosses, then enemy versus ally. Among allies the order is party, then shared
		/// guild, then friend. A radar target has no controller, so it can only become PARTY, MOB
		/// or OPC, never FRIEND, GUILD_MEMBER or a WvW boss.
		/// </summary>
		private static IconKind GetIconKindOPC(SeatNo seatNo, GameConstants.TeamType team, FieldPlayerController fpc)
		{
			var roomType = GameSystem.inst.dungeonRoomType;

			//タワー
			if (roomType == DungeonControllerSuperClass.RoomType.TowerAttack)
			{
				if (PlayerController.inst.fieldPlayer.teamType == team)
				{
					return IconKind.PARTY;
				}
				else
				{
					return team == GameConstants.TeamType.NEUTRAL ? IconKind.MOB : IconKind.OPC;
				}
			}

			//GvG or エプロン(ギルド対抗戦含む)
			if (roomType == DungeonControllerSuperClass.RoomType.PvGv ||
				roomType == DungeonControllerSuperClass.RoomType.OfficialPv ||
				GameSystem.inst.asfGuildBattleEventController)
			{
				var isParty = (PlayerController.inst.fieldPlayer.teamType == team);
				return isParty ? IconKind.PARTY : IconKind.MOB;
			}

			//WvWボス
			if (fpc && fpc.WvWPlayerData != null && fpc.WvWPlayerData.RankId >= 5)
			{
				switch (fpc.WvWPlayerData.WvWTeamType)
				{
					case WvWPrepareWindow.eGroupKind.Red:
						return IconKind.WVW_BOSS_RED;
					case WvWPrepareWindow.eGroupKind.Green:
						return IconKind.WVW_BOSS_GREEN;
					case WvWPrepareWindow.eGroupKind.Blue:
						return IconKind.WVW_BOSS_BLUE;
					default:
						return IconKind.WVW_BOSS;
				}
			}

			//相手
			if (PlayerController.inst.fieldPlayer.teamType != team)
			{
				return IconKind.MOB;
			}
			else if (fpc)
			{
				//パーティメンバー
				if (fpc.IsPartyMember)
				{
					return IconKind.PARTY;
				}
				//ギルドメンバー
				else if (fpc.fieldPlayer &&
					 PlayerController.inst.fieldPlayer.guildNo > 0 && fpc.fieldPlayer.guildNo == PlayerController.inst.fieldPlayer.guildNo)
				{
					return IconKind.GUILD_MEMBER;
				}
				//フレンド
				else
				{
					return GameSystem.inst.friendDatas.IsFriend(fpc.fieldPlayer.playerNo) ? IconKind.FRIEND : IconKind.OPC;
				}
			}
			else
			{
				return IconKind.OPC;
			}
		}

		private static IconKind GetIconKindMOB(FieldPlayerController fpc)
		{
			// No current field or a destroyed controller falls back to the plain mob icon.
			if (SceneManager.currentField == null || !fpc)
			{
				return IconKind.MOB;
			}

			var team = fpc.fieldPlayer.teamType;
			var roomType = GameSystem.inst.dungeonRoomType;
			//エプロン
			if (SceneManager.currentField.field_rule == FieldVsRule.PIONEER_PLANT)
			{
				if (roomType == DungeonControllerSuperClass.RoomType.PvGv)
				{
					return fpc.monster.scale == (int)Monster.IconType.BOSS ? IconKind.MOB_BOSS_SECOND : IconKind.MOB_SECOND;
				}
				else
				{
					return fpc.monster.scale == (int)Monster.IconType.BOSS ? IconKind.MOB_BOSS : IconKind.MOB;
				}
			}

			//WvW
			if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo) && !GameSystem.inst.asfGuildBattleEventController)
			{
				if (fpc.IsWvWObject)
				{
					// WvW objects are coloured by owning team: TEAM_A red, TEAM_B blue, TEAM_C
					// green; any other team shows a plain boss icon.
					switch (team)
					{
						case GameConstants.TeamType.TEAM_A: return IconKind.WVW_FLAG_RED;
						case GameConstants.TeamType.TEAM_B: return IconKind.WVW_FLAG_BLUE;
						case GameConstants.TeamType.TEAM_C: return IconKind.WVW_FLAG_GREEN;
						default: return IconKind.MOB_BOSS;
					}
				}
				else
				{
					if (team != PlayerController.inst.fieldPlayer.teamType)
					{
						if (fpc.fieldPlayer.playerType == GameConstants.PlayerType.MAIN_SCENARIO_BOSS && fpc.monster.scale == (int)Monster.IconType.BOSS)
						{
							return IconKind.MOB_BOSS;
						}
						else if (fpc.WvWPlayerData != null && !GlobalResources.instance.wvwRankData.IsDefault(fpc.WvWPlayerData.RankId))
						{
							switch (fpc.WvWPlayerData.WvWTeamType)
							{
								case WvWPrepareWindow.eGroupKind.Red:
									return IconKind.WVW_BOSS_RED;
								case WvWPrepareWindow.eGroupKind.Green:
									return IconKind.WVW_BOSS_GREEN;
								case WvWPrepareWindow.eGroupKind.Blue:
									return IconKind.WVW_BOSS_BLUE;
								default:
									return IconKind.WVW_BOSS;
							}
						}
						else
						{
							return IconKind.MOB;
						}
					}
					else
					{
						return IconKind.OPC;
					}
				}
			}
			else
			{
				// Outside WvW and PIONEER_PLANT fields, the monster's scale field picks the icon
				// directly; unknown values show as MOB.
				switch ((Monster.IconType)fpc.monster.scale)
				{
					case Monster.IconType.MOB: return IconKind.MOB;
					case Monster.IconType.BOSS: return IconKind.MOB_BOSS;
					case Monster.IconType.MOB_R: return IconKind.MOB_R;
					case Monster.IconType.CORE: return IconKind.CORE;
					default: return IconKind.MOB;
				}
			}
		}
		/// <summary>
		/// One pooled icon: its image, the kind currently applied to that image (NONE when unset)
		/// and the target it follows.
		/// </summary>
		private class Icon
		{
			public AtlasImage image { get; private set; }
			public IconKind kind { get; set; }
			public ITarget target { get; set; }

			private Icon()
			{
			}

			public Icon(AtlasImage image)
			{
				kind = IconKind.NONE;
				target = null;
				this.image = image;
			}
		}

		/// <summary>
		/// Immutable look for one IconKind: sprite name, layer, size class and tint.
		/// </summary>
		private class IconSetting
		{
			public readonly string iconName;
			public readonly LayerKind layer;
			public readonly IconSizeKind size;
			public readonly Color iconColor;

			private IconSetting()
			{
			}

			public IconSetting(string iconName, LayerKind layer, IconSizeKind size, Color iconColor)
			{
				this.iconName = iconName;
				this.layer = layer;
				this.size = size;
				this.iconColor = iconColor;
			}
		}

		/// <summary>
		/// Adapter for one icon. When enable is false the icon is removed on the next refresh; when
		/// visible is false it is only hidden.
		/// </summary>
		public interface ITarget
		{
			int id { get; }
			Vector3 position { get; }
			Vector3 offset { get; }
			bool visible { get; }
			bool enable { get; }
			IconKind kind { get; }
		}

		public class TargetOPC : ITarget
		{
			FieldPlayerController controller;

			private TargetOPC()
			{
			}

			public TargetOPC(FieldPlayerController controller)
			{
				this.controller = controller;
			}

			/// <summary>
			/// False once the player object is destroyed or dead, which releases the icon; hiding
			/// players are kept but not shown.
			/// </summary>
			public bool enable { get { return controller && !controller.IsDead; } }
			public int id { get { return (int)controller.seatId; } }
			public Vector3 position { get { return controller.transform.position; } }
			public Vector3 offset { get { return Vector3.zero; } }
			public bool visible { get { return !controller.isHiding; } }
			public IconKind kind { get { return GetIconKindOPC(controller.fieldPlayer.SeatId, controller.fieldPlayer.teamType, controller); } }
		}

		public class TargetMOB : ITarget
		{
			FieldPlayerController controller;

			private TargetMOB()
			{
			}

			public TargetMOB(FieldPlayerController controller)
			{
				this.controller = controller;
			}

			/// <summary>
			/// Mobs are always visible while alive; their kind is re-evaluated on each type check.
			/// </summary>
			public bool enable { get { return controller && !controller.IsDead; } }
			public int id { get { return (int)controller.seatId; } }
			public Vector3 position { get { return controller.transform.position; } }
			public Vector3 offset { get { return Vector3.zero; } }
			public bool visible { get { return true; } }
			public IconKind kind { get { return GetIconKindMOB(controller); } }
		}

		public class TargetNPC : ITarget
		{
			NPCController controller;
			Vector3 offsetCache;

			private TargetNPC()
			{
			}

			public TargetNPC(NPCController controller)
			{
				this.controller = controller;
				// iconAdjust is stored negated, with its y going to world z. Example: (2, 3) gives
				// offset (-2, 0, -3).
				offsetCache = new Vector3(-controller.NpcElement.iconAdjust.x, 0, -controller.NpcElement.iconAdjust.y);
			}

			public bool enable { get { return controller; } }
			public int id { get { return controller.NpcElement.npcNo; } }
			public Vector3 position { get { return controller.transform.position; } }
			public Vector3 offset { get { return offsetCache; } }
			/// <summary>
			/// An NPC icon shows only while the controller's IsForceDisp is true.
			/// </summary>
			public bool visible { get { return controller.IsForceDisp; } }
			public IconKind kind { get { return IconKind.NPC; } }
		}

		public class TargetPortal : ITarget
		{
			PortalController controller;

			private TargetPortal()
			{
			}

			public TargetPortal(PortalController controller)
			{
				this.controller = controller;
			}

			public bool enable { get { return controller; } }
			public int id { get { return controller.portal_id; } }
			public Vector3 position { get { return controller.transform.position; } }
			public Vector3 offset { get { return Vector3.zero; } }
			/// <summary>
			/// A portal icon needs both minimap enablement and an unlocked portal.
			/// </summary>
			public bool visible { get { return controller.IsMinimapEnable && controller.UnlockPortal; } }
			public IconKind kind { get { return IconKind.PORTAL; } }
		}

		public class TargetFieldObject : ITarget
		{
			FieldObjectController controller;

			private TargetFieldObject()
			{
			}

			public TargetFieldObject(FieldObjectController controller)
			{
				this.controller = controller;
			}

			public bool enable { get { return controller; } }
			public int id { get { return controller.element.id; } }
			public Vector3 position { get { return controller.transform.position; } }
			public Vector3 offset { get { return Vector3.zero; } }
			public bool visible { get { return true; } }
			public IconKind kind { get { return IconKind.FIELD_OBJECT; } }
		}

		/// <summary>
		/// A fixed snapshot from one radar response; its position never changes until the next
		/// response replaces it.
		/// </summary>
		public class TargetRaderOPC : ITarget
		{
			MapRadarResponsePacket.MapRadarElement controller;

			private TargetRaderOPC()
			{
			}

			public TargetRaderOPC(MapRadarResponsePacket.MapRadarElement controller)
			{
				this.controller = controller;
			}

			/// <summary>
			/// Always true, so UpdateList never removes radar icons.
			/// </summary>
			public bool enable { get { return true; } }
			public int id { get { return (int)controller.seatNo; } }
			public Vector3 position { get { return controller.pos; } }
			public Vector3 offset { get { return Vector3.zero; } }
			public bool visible { get { return true; } }
			public IconKind kind { get { return GetIconKindOPC(controller.seatNo, controller.teamType, null); } }
		}

		/// <summary>
		/// The numeric values set draw order: GetLayer sorts layers by them, so higher values are
		/// drawn above lower ones.
		/// </summary>
		public enum LayerKind
		{
			/* 額縁 */
			PORTAL = 0,
			/* 限定フィールドオブジェクト */
			FIELD_OBJECT = 1,
			/* NPC */
			NPC = 2,
			/* マイクロマン */
			SUMMON = 3,
			/* 通常エネミー */
			MOB = 4,
			/* ボス */
			MOB_BOSS = 5,
			/* プレイヤー */
			OPC = 6,
			/* パーティメンバー・フレンド */
			PARTY_OPC = 7,
			/* 自分 */
			PLAYER = 8,
		}

		public enum IconKind
		{
			/// <summary>
			/// Marks an icon with no setting applied; pooled and newly built icons carry it.
			/// </summary>
			NONE,
			ME,
			OPC,
			FRIEND,
			GUILD_MEMBER,
			PARTY,
			NPC,
			PORTAL,
			MOB,
			MOB_SECOND,
			MOB_BOSS,
			MOB_BOSS_SECOND,
			MOB_R,
			CORE,
			WVW_FLAG_RED,
			WVW_FLAG_GREEN,
			WVW_FLAG_BLUE,
			WVW_BOSS,
			WVW_BOSS_RED,
			WVW_BOSS_GREEN,
			WVW_BOSS_BLUE,
			FIELD_OBJECT
		}

		public enum IconSizeKind
		{
			NORMAL,
			BOSS_SECOND,
			BIG,
			CORE
		}

		public enum SCALE_RAITO
		{
			NORMAL = 2,
			SCALE_UP = 4,
		}

		/// <summary>
		/// Per-kind look used by SetIconSetting. It has no entry for NONE or ME, so no target
		/// should report those kinds.
		/// </summary>
		readonly CompactDictionary<IconKind, IconSetting> iconSettingDict = new CompactDictionary<IconKind, IconSetting>
		{
			{IconKind.OPC,						new IconSetting("mmap_icon3",			LayerKind.OPC			, IconSizeKind.NORMAL		, Color.white)},
			{IconKind.FRIEND,					new IconSetting("mmap_icon3",			LayerKind.PARTY_OPC		, IconSizeKind.NORMAL		, new Color(1.00f, 0.46f, 0.90f))},
			{IconKind.GUILD_MEMBER,				new IconSetting("mmap_icon3",			LayerKind.PARTY_OPC		, IconSizeKind.NORMAL		, new Color(0.3f, 0.6f, 1))},
			{IconKind.PARTY,					new IconSetting("mmap_icon4",			LayerKind.PARTY_OPC		, IconSizeKind.NORMAL		, Color.white)},
			{IconKind.NPC,						new IconSetting("mmap_icon5",			LayerKind.NPC			, IconSizeKind.NORMAL		, Color.white)},
			{IconKind.PORTAL,					new IconSetting("mmap_portal",			LayerKind.PORTAL		, IconSizeKind.BIG			, Color.white)},
			{IconKind.MOB,						new IconSetting("mmap_icon2",			LayerKind.MOB			, IconSizeKind.NORMAL		, Color.white)},
			{IconKind.MOB_SECOND,				new IconSetting("mmap_icon3",			LayerKind.MOB			, IconSizeKind.NORMAL		, new Color(1.00f, 0.75f, 0.75f))},
			{IconKind.MOB_BOSS,					new IconSetting("mmap_boss",			LayerKind.MOB_BOSS		, IconSizeKind.BIG			, Color.white)},
			{IconKind.MOB_BOSS_SECOND,			new IconSetting("mmap_boss",			LayerKind.MOB_BOSS		, IconSizeKind.BOSS_SECOND	, Color.white)},
			{IconKind.MOB_R,					new IconSetting("mmap_rmob",			LayerKind.MOB			, IconSizeKind.CORE			, Color.white)},
			{IconKind.CORE,						new IconSetting("mmap_coremob",			LayerKind.MOB			, IconSizeKind.CORE			, Color.white)},
			{IconKind.WVW_FLAG_RED,				new IconSetting("wvw_flag_red",			LayerKind.MOB_BOSS		, IconSizeKind.BIG			, Color.white)},
			{IconKind.WVW_FLAG_GREEN,			new IconSetting("wvw_flag_green",		LayerKind.MOB_BOSS		, IconSizeKind.BIG			, Color.white)},
			{IconKind.WVW_FLAG_BLUE,			new IconSetting("wvw_flag_blue",		LayerKind.MOB_BOSS		, IconSizeKind.BIG			, Color.white)},
			{IconKind.WVW_BOSS,					new IconSetting("mmap_boss",			LayerKind.MOB_BOSS		, IconSizeKind.BIG			, Color.white)},
			{IconKind.WVW_BOSS_RED,				new IconSetting("wvwmap_boss_red",		LayerKind.MOB_BOSS		, IconSizeKind.BIG			, Color.white)},
			{IconKind.WVW_BOSS_GREEN,			new IconSetting("wvwmap_boss_green",	LayerKind.MOB_BOSS		, IconSizeKind.BIG			, Color.white)},
			{IconKind.WVW_BOSS_BLUE,			new IconSetting("wvwmap_boss_blue",		LayerKind.MOB_BOSS		, IconSizeKind.BIG			, Color.white)},
			{IconKind.FIELD_OBJECT,				new IconSetting("mmap_icon3",			LayerKind.FIELD_OBJECT	, IconSizeKind.BIG			, Color.white)},
		};
	}
}
