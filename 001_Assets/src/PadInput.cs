/*
 * Maps each logical input function in Axes to a set of optional gamepad buttons, triggers, analog
 * sticks, analog axes and keyboard keys, and answers axis and button queries by polling
 * PadController.inst and Unity's Input. Init must run before any query; it fills the shared static
 * axesMap either from platform defaults or from PlayerPrefs. Each binding is saved as a
 * "KEYCFG:<name>" string key plus nine int keys, one per source slot, with an unbound slot stored
 * as a missing key. ExchangeAxesMap rebinds one function's button, swaps the previous button onto
 * whichever other function held the new one, and saves both.
 */
using UnityEngine;
using System.Collections.Generic;

public class PadInput
{
	#region System
	/// <summary>
	/// Member names are used through ToString to build PlayerPrefs keys, so renaming a member
	/// leaves its saved binding unreachable and that function falls back to being unmapped.
	/// </summary>
	public enum Axes
	{
		Horizontal,
		Vertical,
		Fire1,
		Fire2,
		Fire3,
		Fire4,
		Jump,
		Step,
		ShortCutChange,
		CameraX,
		CameraY,
		CameraMoveForward,
		ZoomIn,
		ZoomOut,
		CurX,
		CurY,
		CurUp,
		CurDown,
		CurLeft,
		CurRight,
		Submit,
		Cancel,
		Menu,
		Back,
		ScrollX,
		ScrollY,
		ScrollDown,
		ScrollUp,
		Pause,
	}

	/// <summary>
	/// Holds the sources for one function. GetAxis reads negative sources as -1 and positive ones
	/// as +1, while the GetButton family reads only the positive sources.
	/// </summary>
	private class AxesInfo
	{
		/// <summary>
		/// The slot count for ToIntArray, Set, save_player_prefs, load_player_prefs and
		/// a_ctrl_names; all of them index slots 0 to 8 in the field order below.
		/// </summary>
		public static readonly int ELEM_SIZE = 9;

		public ControllerAnalogs? axis;
		public ControllerButtons? negativeButton;
		public ControllerButtons? positiveButton;
		public ControllerAnalogTriggers? negativeTrigger;
		public ControllerAnalogTriggers? positiveTrigger;
		public ControllerAnalogSticks? negativeStick;
		public ControllerAnalogSticks? positiveStick;
		public KeyCode? negativeKey;
		public KeyCode? positiveKey;

		public AxesInfo(
			ControllerAnalogs? axis, ControllerButtons? negBtn, ControllerButtons? posBtn, ControllerAnalogTriggers? negTrigger, ControllerAnalogTriggers? posTrigger, ControllerAnalogSticks? negStick, ControllerAnalogSticks? posStick, KeyCode? negKey, KeyCode? posKey
		)
		{
			this.axis = axis;
			negativeButton = negBtn;
			positiveButton = posBtn;
			negativeTrigger = negTrigger;
			positiveTrigger = posTrigger;
			negativeStick = negStick;
			positiveStick = posStick;
			negativeKey = negKey;
			positiveKey = posKey;
		}

		/// <summary>
		/// The single-source constructors put the same source on both sides. GetAxis checks the
		/// negative side first, so a pressed Fire1 button (BUTB) reads as -1, while GetButton sees
		/// it through positiveButton.
		/// </summary>
		public AxesInfo(ControllerButtons? btn, KeyCode? key)
		{
			positiveButton = negativeButton = btn;
			positiveKey = negativeKey = key;
		}

		public AxesInfo(ControllerAnalogTriggers? trigger, KeyCode? key)
		{
			positiveTrigger = negativeTrigger = trigger;
			positiveKey = negativeKey = key;
		}

		public AxesInfo(ControllerButtons? btn, ControllerAnalogTriggers? trigger, KeyCode? key)
		{
			positiveButton = negativeButton = btn;
			positiveTrigger = negativeTrigger = trigger;
			positiveKey = negativeKey = key;
		}

		public AxesInfo(ControllerAnalogSticks? stick, KeyCode? key)
		{
			positiveStick = negativeStick = stick;
			positiveKey = negativeKey = key;
		}

		public AxesInfo(ControllerButtons? btn, ControllerAnalogSticks? stick, KeyCode? key)
		{
			positiveButton = negativeButton = btn;
			positiveStick = negativeStick = stick;
			positiveKey = negativeKey = key;
		}

		public AxesInfo(KeyCode? key)
		{
			positiveKey = negativeKey = key;
		}

		/// <summary>
		/// Used for cursor-style axes, for example CurX: the LEFTX stick plus LEFT/RIGHT buttons
		/// and the arrow keys, with no triggers or sticks.
		/// </summary>
		public AxesInfo(ControllerAnalogs? axis, ControllerButtons? negBtn, ControllerButtons? posBtn, KeyCode? negKey, KeyCode? posKey)
		{
			this.axis = axis;
			negativeButton = negBtn;
			positiveButton = posBtn;
			negativeKey = negKey;
			positiveKey = posKey;
		}

		/// <summary>
		/// Flattens the slots into persisted form. An empty slot becomes -1, and save_player_prefs
		/// skips every negative entry so that slot is not written.
		/// </summary>
		public int[] ToIntArray()
		{
			var result = new int[ELEM_SIZE];
			result[0] = axis.HasValue ? (int)axis.Value : -1;
			result[1] = negativeButton.HasValue ? (int)negativeButton.Value : -1;
			result[2] = positiveButton.HasValue ? (int)positiveButton.Value : -1;
			result[3] = negativeTrigger.HasValue ? (int)negativeTrigger.Value : -1;
			result[4] = positiveTrigger.HasValue ? (int)positiveTrigger.Value : -1;
			result[5] = negativeStick.HasValue ? (int)negativeStick.Value : -1;
			result[6] = positiveStick.HasValue ? (int)positiveStick.Value : -1;
			result[7] = negativeKey.HasValue ? (int)negativeKey.Value : -1;
			result[8] = positiveKey.HasValue ? (int)positiveKey.Value : -1;
			return result;
		}

		/// <summary>
		/// Returns the first set slot, in field order, as the readable value of the "KEYCFG:" key.
		/// For example, Back with only Escape gives "Escape". With every slot empty it gives
		/// "invalid", which load_player_prefs and Init treat the same as no saved binding.
		/// </summary>
		public string idString
		{
			get
			{
				if (axis.HasValue) return axis.Value.ToString();
				if (negativeButton.HasValue) return negativeButton.Value.ToString();
				if (positiveButton.HasValue) return positiveButton.Value.ToString();
				if (negativeTrigger.HasValue) return negativeTrigger.Value.ToString();
				if (positiveTrigger.HasValue) return positiveTrigger.Value.ToString();
				if (negativeStick.HasValue) return negativeStick.Value.ToString();
				if (positiveStick.HasValue) return positiveStick.Value.ToString();
				if (negativeKey.HasValue) return negativeKey.Value.ToString();
				if (positiveKey.HasValue) return positiveKey.Value.ToString();
				return "invalid";
			}
		}

		/// <summary>
		/// A null array or one shorter than nine leaves every field unchanged. Otherwise -1 clears
		/// a slot and any other value is cast to the slot's enum without a range check.
		/// </summary>
		public void Set(int[] _array)
		{
			if (_array != null && ELEM_SIZE <= _array.Length)
			{
				axis = _array[0] == -1 ? null : (ControllerAnalogs?)_array[0];
				negativeButton = _array[1] == -1 ? null : (ControllerButtons?)_array[1];
				positiveButton = _array[2] == -1 ? null : (ControllerButtons?)_array[2];
				negativeTrigger = _array[3] == -1 ? null : (ControllerAnalogTriggers?)(_array[3]);
				positiveTrigger = _array[4] == -1 ? null : (ControllerAnalogTriggers?)(_array[4]);
				negativeStick = _array[5] == -1 ? null : (ControllerAnalogSticks?)(_array[5]);
				positiveStick = _array[6] == -1 ? null : (ControllerAnalogSticks?)(_array[6]);
				negativeKey = _array[7] == -1 ? null : (KeyCode?)(_array[7]);
				positiveKey = _array[8] == -1 ? null : (KeyCode?)(_array[8]);
			}
		}

		/// <summary>
		/// Multi-line dump of all nine slots, with "null" for empty ones.
		/// </summary>
		public override string ToString()
		{
			return "axis=" + (axis.HasValue ? axis.ToString() : "null") +
					"\nnegativeButton =" + (negativeButton.HasValue ? negativeButton.ToString() : "null") +
					"\npositiveButton =" + (positiveButton.HasValue ? positiveButton.ToString() : "null") +
					"\nnegativeTrigger=" + (negativeTrigger.HasValue ? negativeTrigger.ToString() : "null") +
					"\npositiveTrigger=" + (positiveTrigger.HasValue ? positiveTrigger.ToString() : "null") +
					"\nnegativeStick  =" + (negativeStick.HasValue ? negativeStick.ToString() : "null") +
					"\npositiveStick  =" + (positiveStick.HasValue ? positiveStick.ToString() : "null") +
					"\nnegativeKey    =" + (negativeKey.HasValue ? negativeKey.ToString() : "null") +
					"\npositiveKey    =" + (positiveKey.HasValue ? positiveKey.ToString() : "null");
		}
	}

	/// <summary>
	/// Null until Init or SetDefaultWithSave runs; every query calls TryGetValue on it. A function
	/// with no entry reads as 0 from GetAxis and false from the button queries.
	/// </summary>
	private static CompactDictionary<Axes, AxesInfo> axesMap = null;

	/// <summary>
	/// Horizontal serves as the marker for whether a configuration was ever saved. The defaults
	/// always include it, so after the first save_key_config later runs take the load path.
	/// </summary>
	public static void Init()
	{
		axesMap = new CompactDictionary<Axes, AxesInfo>();
		{
			string s = PlayerPrefs.GetString("KEYCFG:" + Axes.Horizontal.ToString());
			if (string.IsNullOrEmpty(s) || s == "invalid") {
				set_default_keys();
				save_key_config();
			} else {
				load_key_config();
			}
		}
	}

	/// <summary>
	/// Resets to defaults and writes them out. Functions that the defaults leave out on this
	/// platform are not written, so their existing PlayerPrefs keys stay as they were.
	/// </summary>
	public static void SetDefaultWithSave()
	{
		if (axesMap == null)
			axesMap = new CompactDictionary<Axes, AxesInfo>();
		else
			axesMap.Clear();
		set_default_keys();
		save_key_config();
	}

	/// <summary>
	/// Both callers hand this an empty map. Menu gets a different binding on iPhone, desktop,
	/// editor and Android each add two platform entries, and any other platform gets only the
	/// shared entries below.
	/// </summary>
	private static void set_default_keys()
	{
		switch (Application.platform)
		{
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.Android:
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.WindowsPlayer:
				axesMap.Add(Axes.Menu, new AxesInfo(ControllerButtons.PAUSE, KeyCode.F1));
				axesMap.Add(Axes.CameraMoveForward, new AxesInfo(ControllerButtons.LEFTTOP2, ControllerAnalogTriggers.LEFTTRIGGER, KeyCode.P));
				break;

			case RuntimePlatform.IPhonePlayer:
				axesMap.Add(Axes.Menu, new AxesInfo(ControllerButtons.LEFTTOP2, ControllerAnalogTriggers.LEFTTRIGGER, KeyCode.P));
				axesMap.Add(Axes.Pause, new AxesInfo(ControllerButtons.PAUSE, KeyCode.F1));
				break;
		}
		// Horizontal and Vertical read only the stick axis, so they have no button or keyboard
		// fallback.
		axesMap.Add(Axes.Horizontal, new AxesInfo(ControllerAnalogs.LEFTX, null, null, null, null));
		axesMap.Add(Axes.Vertical, new AxesInfo(ControllerAnalogs.LEFTY, null, null, null, null));
		axesMap.Add(Axes.Fire1, new AxesInfo(ControllerButtons.BUTB, KeyCode.V));
		axesMap.Add(Axes.Fire2, new AxesInfo(ControllerButtons.BUTY, KeyCode.C));
		axesMap.Add(Axes.Fire3, new AxesInfo(ControllerButtons.BUTX, KeyCode.X));
		axesMap.Add(Axes.Fire4, new AxesInfo(ControllerButtons.BUTA, KeyCode.Z));
		axesMap.Add(Axes.Jump, new AxesInfo(ControllerButtons.RIGHTTOP, KeyCode.Space));
		axesMap.Add(Axes.Step, new AxesInfo(ControllerButtons.LEFTTOP, KeyCode.Q));
		axesMap.Add(Axes.ShortCutChange, new AxesInfo(ControllerButtons.RIGHTTOP2, ControllerAnalogTriggers.RIGHTTRIGGER, KeyCode.E));
		axesMap.Add(Axes.CameraX, new AxesInfo(ControllerAnalogs.RIGHTX, null, null, KeyCode.H, KeyCode.K));
		axesMap.Add(Axes.CameraY, new AxesInfo(ControllerAnalogs.RIGHTY, null, null, KeyCode.J, KeyCode.U));
		axesMap.Add(Axes.ZoomIn, new AxesInfo(ControllerButtons.UP, KeyCode.Y));
		axesMap.Add(Axes.ZoomOut, new AxesInfo(ControllerButtons.DOWN, KeyCode.I));
		// With the stick at rest, GetAxis(CurX) returns -1 for LEFT and +1 for RIGHT, and then
		// falls back to the arrow keys. A nonzero stick value such as 0.4 is returned as it is and
		// stops the chain.
		axesMap.Add(Axes.CurX, new AxesInfo(ControllerAnalogs.LEFTX, ControllerButtons.LEFT, ControllerButtons.RIGHT, KeyCode.LeftArrow, KeyCode.RightArrow));
		axesMap.Add(Axes.CurY, new AxesInfo(ControllerAnalogs.LEFTY, ControllerButtons.DOWN, ControllerButtons.UP, KeyCode.DownArrow, KeyCode.UpArrow));
		axesMap.Add(Axes.CurUp, new AxesInfo(ControllerButtons.UP, ControllerAnalogSticks.LAS_UP, KeyCode.UpArrow));
		axesMap.Add(Axes.CurDown, new AxesInfo(ControllerButtons.DOWN, ControllerAnalogSticks.LAS_DOWN, KeyCode.DownArrow));
		axesMap.Add(Axes.CurLeft, new AxesInfo(ControllerButtons.LEFT, ControllerAnalogSticks.LAS_LEFT, KeyCode.LeftArrow));
		axesMap.Add(Axes.CurRight, new AxesInfo(ControllerButtons.RIGHT, ControllerAnalogSticks.LAS_RIGHT, KeyCode.RightArrow));
		axesMap.Add(Axes.Submit, new AxesInfo(ControllerButtons.BUTA, KeyCode.Space));
		axesMap.Add(Axes.Cancel, new AxesInfo(ControllerButtons.BUTB, KeyCode.Backspace));
		axesMap.Add(Axes.Back, new AxesInfo(KeyCode.Escape));
		// ScrollX and ScrollY copy the CameraX and CameraY bindings, so both pairs respond to the
		// same stick and keys.
		axesMap.Add(Axes.ScrollX, new AxesInfo(ControllerAnalogs.RIGHTX, null, null, KeyCode.H, KeyCode.K));
		axesMap.Add(Axes.ScrollY, new AxesInfo(ControllerAnalogs.RIGHTY, null, null, KeyCode.J, KeyCode.U));
		axesMap.Add(Axes.ScrollUp, new AxesInfo(ControllerAnalogSticks.RAS_UP, KeyCode.U));
		axesMap.Add(Axes.ScrollDown, new AxesInfo(ControllerAnalogSticks.RAS_DOWN, KeyCode.J));
	}

	/// <summary>キーコンフィグで既存キーと交換する場合</summary>
	/// <param name="_function">キーコンフィグで設定したいfunction</param>
	/// <param name="_new_button">Axesに対して新たに割り当てるボタンID</param>
	/// <param name="_new_trig">トリガー用（指定しない場合は-1）</param>
	/// <param name="_exchanged">既存キーから交換されたAxes</param>
	/// <param name="_old_button">交換された既存キーのボタンID</param>
	/// <returns>true 交換されたAxesあり</returns>
	public static bool ExchangeAxesMap(Axes _function, ControllerButtons _new_button, ControllerAnalogTriggers _new_trig, out Axes _exchanged, out ControllerButtons _old_button)
	{
		// The out values are -1 casts when no swap happens or the function has no entry; callers
		// should check the return value before using them.
		_old_button = (ControllerButtons)(-1);
		_exchanged = (Axes)(-1);
		bool b_exchanged = false;

		AxesInfo old;
		KeyCode? nullKey = null;
		// Placeholder only; TryGetValue overwrites it.
		old = new AxesInfo(nullKey);

		if (axesMap.TryGetValue(_function, out old))
		{
			axesMap.Remove(_function); // キー割り当て状態を初期化しておく
			// The new binding keeps the old axis, sticks and keys, puts _new_button on both button
			// slots and clears both triggers. A trigger comes back only when _new_trig is not the
			// -1 cast.
			var new_axis = new AxesInfo(old.axis, _new_button, _new_button, null, null, old.negativeStick, old.positiveStick, old.negativeKey, old.positiveKey);
			if (_new_trig != (ControllerAnalogTriggers)(-1))
				new_axis.positiveTrigger = new_axis.negativeTrigger = _new_trig;
			axesMap.Add(_function, new_axis); // 追加しておく
			int[] _new = new_axis.ToIntArray();
			if (_new != null)
			{
				save_player_prefs(_function, _new, new_axis.idString);
			}
			// The previous positive button, which is handed to any function that already holds
			// _new_button.
			_old_button = old.positiveButton.HasValue ? old.positiveButton.Value : (ControllerButtons)(-1);

			AxesInfo exchg;
			nullKey = null;
			exchg = new AxesInfo(nullKey);
			// Filter: rebinding Submit, Cancel or Menu checks only the other two of that trio, and
			// rebinding any other function checks everything except the trio. For example,
			// rebinding Jump never swaps with Submit even when they share a button.
			foreach (Axes each in System.Enum.GetValues(typeof(Axes)))
			{
				if (each == _function) continue;
				// 上下左右移動はボタンＡ、ボタンＢにも割当てるが  チェックが誤作動する場合があるので設定操作時はスキップ
				if (_function == Axes.Submit && each != Axes.Cancel && each != Axes.Menu) continue;
				if (_function == Axes.Cancel && each != Axes.Submit && each != Axes.Menu) continue;
				if (_function == Axes.Menu && each != Axes.Submit && each != Axes.Cancel) continue;
				if (each == Axes.Submit || each == Axes.Cancel || each == Axes.Menu)
				{
					if (_function != Axes.Submit && _function != Axes.Cancel && _function != Axes.Menu) continue;
				}


				// exchg is the instance stored in axesMap, so changing its fields updates the live
				// map without adding it again.
				if (axesMap.TryGetValue(each, out exchg))
				{
					// Swap: with Fire1=BUTB and Fire2=BUTY, rebinding Fire1 to BUTY leaves Fire2
					// on BUTB, sets _exchanged to Fire2 and sets _old_button to BUTB.
					if (exchg.positiveButton.HasValue && exchg.positiveButton.Value == _new_button)
					{
						exchg.positiveButton = exchg.negativeButton = _old_button;
						// The old trigger moves over only if both sides had one. For example,
						// rebinding ShortCutChange to LEFTTOP2 with LEFTTRIGGER gives
						// CameraMoveForward RIGHTTOP2 and RIGHTTRIGGER. Otherwise the other
						// function's triggers are cleared.
						if (exchg.positiveTrigger.HasValue && old.positiveTrigger.HasValue)
							exchg.positiveTrigger = exchg.negativeTrigger = old.positiveTrigger.Value;
						else
							exchg.positiveTrigger = exchg.negativeTrigger = null; // 同一キーへの保存

						_new = exchg.ToIntArray();
						if (_new != null)	save_player_prefs(each, _new, exchg.idString);
						// Every matching function is swapped and saved, but _exchanged keeps only
						// the last match in enum order.
						_exchanged = each;
						b_exchanged = true;
					}
				}
			}
		}
		return b_exchanged;
	}

	/// <summary>
	/// Returns -1 when the function is unmapped or has no positive button; otherwise PadController
	/// translates the button into its own ID.
	/// </summary>
	public static int Axes2ButtonID(Axes _function)
	{
		AxesInfo axesInfo;
		KeyCode? nullKey = null;
		axesInfo = new AxesInfo(nullKey);
		if (axesMap.TryGetValue(_function, out axesInfo)) {
			if (axesInfo.positiveButton.HasValue) {
				return PadController.inst.Controller2ButtonID(axesInfo.positiveButton.Value);
			}
		}
		return -1;
	}

	/// <summary>
	/// Writes only the functions present in axesMap. Saved keys for functions without an entry are
	/// left untouched.
	/// </summary>
	private static void save_key_config()
	{
		foreach (Axes each in System.Enum.GetValues(typeof(Axes)))
		{
			AxesInfo axesInfo;
			KeyCode? nullKey = null;
			axesInfo = new AxesInfo(nullKey);
			if (axesMap.TryGetValue(each, out axesInfo))
			{
				int[] a_axes_info = axesInfo.ToIntArray();
				if (a_axes_info != null)
				{
					save_player_prefs(each, a_axes_info, axesInfo.idString);
				}
			}
		}
	}

	private static string strKeyConfigID(Axes _axis)
	{
		return "KEYCFG:" + _axis.ToString();
	}

	/// <summary>
	/// Key suffixes in slot order; index i must name the field that ToIntArray puts at index i.
	/// </summary>
	private static readonly string[] a_ctrl_names = new string[] { "axis", "negativeButton", "positiveButton", "negativeTrigger", "positiveTrigger", "negativeStick", "positiveStick", "negativeKey", "positiveKey" };

	/// <summary>指定されたキー配列を指定したキーで保存</summary>
	/// <param name="_axes">機能指定</param>
	/// <param name="_a_axes_info">AxesInfo.ToIntArray()で整数値にしたモノを保存</param>
	/// <param name="_idstr">可読性のため英文字で設定キーを指定</param>
	private static bool save_player_prefs(Axes _axes, int[] _a_axes_info, string _idstr)
	{
		// Returns false when the array is too short to hold nine slots; the callers shown here
		// ignore the result.
		if (_a_axes_info == null || _a_axes_info.Length < AxesInfo.ELEM_SIZE) return false;

		string prefix = strKeyConfigID(_axes);
		// The id string is what Init and load_player_prefs check to decide whether this function
		// has a saved binding.
		PlayerPrefs.SetString(prefix, _idstr);

		for (int i = 0; i < AxesInfo.ELEM_SIZE; i++)
		{
			string K = prefix + ctrl_name(i);
			// Deleting first and writing only non-negative values means a cleared slot, such as
			// "KEYCFG:Fire1_negativeTrigger", disappears, and loading then reads the -1 default.
			if (PlayerPrefs.HasKey(K))
				PlayerPrefs.DeleteKey(K); // 古いデータを削除
			if (0 <= _a_axes_info[i]) // 無効な設定の場合は保存しない
			{
				PlayerPrefs.SetInt(K, _a_axes_info[i]);
			}
		}

		return true;
	}

	// サフィックスを取得
	private static string ctrl_name(int _index)
	{
		// Builds the key suffix, for example index 2 gives "_positiveButton".
		return "_" + a_ctrl_names[_index];
	}

	/// <summary>現在の保存値でキー設定を上書反映</summary>
	private static void load_key_config()
	{
		// Rebuilds axesMap from scratch. Functions whose id string is missing or "invalid" get no
		// entry, so queries on them read as unpressed.
		if (axesMap == null)
		{
			axesMap = new CompactDictionary<Axes, AxesInfo>();
		}
		else
		{
			axesMap.Clear();
		}

		foreach (Axes each in System.Enum.GetValues(typeof(Axes)))
		{
			AxesInfo axesInfo = load_player_prefs(each);
			if (axesInfo != null)
				axesMap.Add(each, axesInfo);
		}
	}

	private static AxesInfo load_player_prefs(Axes _axes)
	{
		string prefix = strKeyConfigID(_axes);
		string strAxis = PlayerPrefs.GetString(prefix);
		// Returns null so that load_key_config leaves this function out of the map.
		if (string.IsNullOrEmpty(strAxis) || strAxis == "invalid") return null; // キー設定がない場合

		int[] a = new int[AxesInfo.ELEM_SIZE];
		// A slot that was never written reads back as -1, which Set turns into null.
		for (int i = 0; i < AxesInfo.ELEM_SIZE; i++)
			a[i] = PlayerPrefs.GetInt(prefix + ctrl_name(i), -1);
		// Starts with every slot empty; Set then fills all nine from the array.
		var axesInfo = new AxesInfo(null, null, null, null, null);
		axesInfo.Set(a);

		return axesInfo;
	}

	/// <summary>
	/// Priority chain: the first source that gives a nonzero value wins, in the order analog axis,
	/// negative button, positive button, negative trigger, positive trigger, negative key, positive
	/// key. Analog values pass through unscaled, digital sources give exactly -1 or +1, and stick
	/// slots are not consulted.
	/// </summary>
	public static float GetAxis(Axes axes)
	{
		float result = 0f;
		AxesInfo axesInfo = null;
		if (axesMap.TryGetValue(axes, out axesInfo))
		{
			if (axesInfo.axis.HasValue) result = PadController.inst.getAnalog(axesInfo.axis.Value);
			if (result == 0f && axesInfo.negativeButton.HasValue) result = PadController.inst.isDown(axesInfo.negativeButton.Value) ? -1f : 0f;
			if (result == 0f && axesInfo.positiveButton.HasValue) result = PadController.inst.isDown(axesInfo.positiveButton.Value) ? 1f : 0f;
			if (result == 0f && axesInfo.negativeTrigger.HasValue) result = PadController.inst.isDown(axesInfo.negativeTrigger.Value) ? -1f : 0f;
			if (result == 0f && axesInfo.positiveTrigger.HasValue) result = PadController.inst.isDown(axesInfo.positiveTrigger.Value) ? 1f : 0f;
			if (result == 0f && axesInfo.negativeKey.HasValue) result = Input.GetKey(axesInfo.negativeKey.Value) ? -1f : 0f;
			if (result == 0f && axesInfo.positiveKey.HasValue) result = Input.GetKey(axesInfo.positiveKey.Value) ? 1f : 0f;
		}
		return result;
	}


	/// <summary>
	/// Checks positive sources only, in the order button, trigger, stick, key; the analog axis and
	/// negative slots are ignored.
	/// </summary>
	public static bool GetButton(Axes axes)
	{
		bool result = false;
		AxesInfo axesInfo = null;
		if (axesMap.TryGetValue(axes, out axesInfo))
		{
			if (axesInfo.positiveButton.HasValue) result = PadController.inst.isDown(axesInfo.positiveButton.Value);
			if (result == false && axesInfo.positiveTrigger.HasValue) result = PadController.inst.isDown(axesInfo.positiveTrigger.Value);
			if (result == false && axesInfo.positiveStick.HasValue) result = PadController.inst.isDown(axesInfo.positiveStick.Value);
			if (result == false && axesInfo.positiveKey.HasValue) result = Input.GetKey(axesInfo.positiveKey.Value);
		}
		return result;
	}

	/// <summary>
	/// Same order as GetButton, using PadController.isPressed and Input.GetKeyDown instead.
	/// </summary>
	public static bool GetButtonDown(Axes axes)
	{
		bool result = false;
		AxesInfo axesInfo = null;
		if (axesMap.TryGetValue(axes, out axesInfo))
		{
			if (axesInfo.positiveButton.HasValue) result = PadController.inst.isPressed(axesInfo.positiveButton.Value);
			if (result == false && axesInfo.positiveTrigger.HasValue) result = PadController.inst.isPressed(axesInfo.positiveTrigger.Value);
			if (result == false && axesInfo.positiveStick.HasValue) result = PadController.inst.isPressed(axesInfo.positiveStick.Value);
			if (result == false && axesInfo.positiveKey.HasValue) result = Input.GetKeyDown(axesInfo.positiveKey.Value);
		}
		return result;
	}

	/// <summary>
	/// Same order as GetButton, using PadController.isReleased and Input.GetKeyUp instead.
	/// </summary>
	public static bool GetButtonUp(Axes axes)
	{
		bool result = false;
		AxesInfo axesInfo = null;
		if (axesMap.TryGetValue(axes, out axesInfo))
		{
			if (axesInfo.positiveButton.HasValue) result = PadController.inst.isReleased(axesInfo.positiveButton.Value);
			if (result == false && axesInfo.positiveTrigger.HasValue) result = PadController.inst.isReleased(axesInfo.positiveTrigger.Value);
			if (result == false && axesInfo.positiveStick.HasValue) result = PadController.inst.isReleased(axesInfo.positiveStick.Value);
			if (result == false && axesInfo.positiveKey.HasValue) result = Input.GetKeyUp(axesInfo.positiveKey.Value);
		}
		return result;
	}

	public static bool GetMenuButton()
	{
		// Also returns true for the LEFT or RIGHT pad buttons whatever Menu is bound to.
		return GetButtonDown(Axes.Menu) || PadController.inst.isPressed(ControllerButtons.LEFT) || PadController.inst.isPressed(ControllerButtons.RIGHT);
	}

	/// <summary>
	/// Localized label for the functions shown in key configuration. Fire1–Fire4, Step and Jump
	/// share one format string, filled with 1 to 6, and functions not listed here get an empty
	/// string.
	/// </summary>
	public static string GetAxisName(Axes axis)
	{
		switch (axis) {
		case Axes.Submit:
			return StringTable.GetStringTable(StringTable.TableData.EnterUI1);
		case Axes.Cancel:
			return StringTable.GetStringTable(StringTable.TableData.CancelUI1);
		case Axes.Back:
			return StringTable.GetStringTable(StringTable.TableData.BackUI1);
		case Axes.Menu:
			return StringTable.GetStringTable(StringTable.TableData.PadConfigUI8);
		case Axes.CurUp:
			return StringTable.GetStringTable(StringTable.TableData.PadConfigUI10);
		case Axes.CurRight:
			return StringTable.GetStringTable(StringTable.TableData.PadConfigUI11);
		case Axes.CurDown:
			return StringTable.GetStringTable(StringTable.TableData.PadConfigUI12);
		case Axes.CurLeft:
			return StringTable.GetStringTable(StringTable.TableData.PadConfigUI13);
		case Axes.ZoomIn:
			return StringTable.GetStringTable(StringTable.TableData.PadConfigUI15);
		case Axes.ZoomOut:
			return StringTable.GetStringTable(StringTable.TableData.PadConfigUI16);
		case Axes.Horizontal:
			return StringTable.GetStringTable(StringTable.TableData.PadConfigUI3) + "X";
		case Axes.Vertical:
			return StringTable.GetStringTable(StringTable.TableData.PadConfigUI3) + "Y";
		case Axes.CameraX:
			return StringTable.GetStringTable(StringTable.TableData.PadConfigUI4) + "X";
		case Axes.CameraY:
			return StringTable.GetStringTable(StringTable.TableData.PadConfigUI4) + "Y";
		case Axes.ShortCutChange:
			return StringTable.GetStringTable(StringTable.TableData.PadConfigUI18);
		case Axes.Fire1:
			return string.Format(StringTable.GetStringTable(StringTable.TableData.PadConfigUI19), 1);
		case Axes.Fire2:
			return string.Format(StringTable.GetStringTable(StringTable.TableData.PadConfigUI19), 2);
		case Axes.Fire3:
			return string.Format(StringTable.GetStringTable(StringTable.TableData.PadConfigUI19), 3);
		case Axes.Fire4:
			return string.Format(StringTable.GetStringTable(StringTable.TableData.PadConfigUI19), 4);
		case Axes.Step:
			return string.Format(StringTable.GetStringTable(StringTable.TableData.PadConfigUI19), 5);
		case Axes.Jump:
			return string.Format(StringTable.GetStringTable(StringTable.TableData.PadConfigUI19), 6);
		}
		return string.Empty;
	}
	#endregion
}
