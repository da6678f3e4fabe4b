/*
 * Makes an NPC play a random non-idle animation at random intervals. Start collects the Animation
 * component's states other than the default clip and excluded names, and FixedUpdate waits 5 to 15
 * seconds before cross-fading to one of them. It then queues the default clip and schedules the
 * next action.
 */
using System;
using UnityEngine;


public class NpcRandomAction : MonoBehaviour {
	
	/*----------------------------------------------------------------------[プライベート変数]*/
	private float				m_nextActionTime;					// 次の行動を始める時間
	private string[]			m_actionMotionNames;				// モーションの名前
	
	/*----------------------------------------------------------------------[コール]*/
	void Start () 
	{
		//アクションの準備
		if(rnd == null)
			rnd = new System.Random ();
		// The first wait is uniform in [5, 15) seconds; a draw of 0.3 gives 8 seconds.
		float rnd1 = (float)rnd.NextDouble() * 10.0f + 5.0f;
		m_nextActionTime	= Time.fixedTime + rnd1;			// 次の行動時間を決定する

		var actionNames = new System.Collections.Generic.List<string>();

		//AnimationにあるmotionをActionNamesに登録する。

		if (GetComponent<Animation>() != null)
		{
			foreach (AnimationState state in GetComponent<Animation>())
			{
				//待機状態はループしているので予約行動には入れない。
				if (state.name != GetComponent<Animation>().clip.name
					&& !Array.Exists<string>(excludeMotionNames, item => state.name == item))
				{
					actionNames.Add(state.name);
				}
			}
		}

		m_actionMotionNames 	= actionNames.ToArray ();		// モーションの名称を保存する
	}
	
	void FixedUpdate () 
	{
		// With no candidate motions the NPC never acts.
		if(m_actionMotionNames.Length > 0)
		if(Time.fixedTime > m_nextActionTime)					// 次の行動時間が来たか
		{
			int rndNum	 		= rnd.Next(m_actionMotionNames.Length);	// どの行動をするか選ぶ
			
			var motion = m_actionMotionNames[rndNum];

			GetComponent<Animation>().CrossFade (motion);							// 行動させる
			// Queuing the default clip returns the NPC to idle once the motion ends.
			GetComponent<Animation> ().CrossFadeQueued (GetComponent<Animation> ().clip.name);

			double rnd1 = rnd.NextDouble() * 10.0f + 5.0f;


			// Adding the clip length starts the wait after the action finishes; a 2-second clip
			// and a 7-second draw put the next action 9 seconds away.
			m_nextActionTime	 = Time.fixedTime + (float)rnd1 + GetComponent<Animation>()[motion].length;

		}
	}

    public void SetNpcElement(params String[] obj)
    {
		// The exclusions are read only in Start, so this call must come before Start runs.
		excludeMotionNames = obj;
    }

    /*----------------------------------------------------------------------[プライベート変数]*/

    private static System.Random	rnd = null;		// 乱数
    private String[] excludeMotionNames;		//除外モーション
}
