//------------------------------------------------------------------------------
/*! \class ControllerPacket
\brief 1台のコントローラの1フレーム分の入力状態
*/
//------------------------------------------------------------------------------
public class ControllerPacket
{
	// ボタン
	public bool butA;
	public bool butB;
	public bool butX;
	public bool butY;
	public bool leftTop;
	public bool rightTop;
	public bool leftTop2;
	public bool rightTop2;
	public bool leftAsDown;
	public bool rightAsDown;
	public bool pause;

	// 十字キー
	public bool up;
	public bool down;
	public bool left;
	public bool right;

	// アナログスティック・トリガー
	public float leftStickX;
	public float leftStickY;
	public float rightStickX;
	public float rightStickY;
	public float leftTrigger;
	public float rightTrigger;

	/// <summary>
	/// 同じ入力状態の複製（前フレームの状態として取っておく）
	/// </summary>
	public ControllerPacket Copy()
	{
		return (ControllerPacket)MemberwiseClone();
	}
}
