/*
 * Table of motion move parameters keyed by motion_move_no. It is built through
 * DataDicAbstract.Create with three callbacks: ReadKey reads the key, ReadElement reads one
 * record, and KeyGet gives the key of a built element. MotionData resolves its move IDs through
 * find.
 */
using Avabel;

/**
 * モーション移動量テーブル
 */
public class MotionMoveData : DataDicAbstract<int, MotionMoveElement>
{
	public override bool Create(byte[] bytes)
	{
		return Create(bytes, ReadKey, ReadElement, KeyGet);
	}

	private int KeyGet(MotionMoveElement element)
	{
		return element.motion_move_no;
	}
	private int ReadKey(BinaryStreamReader reader)
	{
		return reader.ReadInt();
	}
	private MotionMoveElement ReadElement(BinaryStreamReader reader)
	{
		// One int followed by five floats, read in this exact order, which has to match the binary
		// record layout.
		return new MotionMoveElement
		{
			// モーション移動量テーブル編集
			motion_move_no	= reader.ReadInt(),
			move_start_time	= reader.ReadFloat(),
			move_move_time	= reader.ReadFloat(),
			move_vertical_angle		= reader.ReadFloat(),
			move_horizontal_angle	= reader.ReadFloat(),
			move_speed				= reader.ReadFloat(),
		};
	}

	public MotionMoveElement find(int motion_move_no)
	{
		// Delegates to the base lookup; MotionData drops any move ID for which this returns null.
		return FindInternal(motion_move_no);
	}
}

/**
 * モーション移動量テーブル要素クラス
 */
public class MotionMoveElement {

	// モーション移動量テーブル編集
	public int		motion_move_no;		// モーション移動量テーブルID
	public float	move_start_time;	// 移動開始時間
	public float	move_move_time;		// 移動時間
	public float	move_vertical_angle;// 垂直角度
	public float	move_horizontal_angle;// 水平角度
	public float	move_speed;			// 移動スピード

	public MotionMoveElement()
	{
		motion_move_no = 0;
		move_start_time = 0.0f;
		move_move_time = 0.0f;
		move_vertical_angle = 0.0f;
		move_horizontal_angle = 0.0f;
		move_speed = 0.0f;
	}
}
