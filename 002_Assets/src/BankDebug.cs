/*
 * Draws a three-page debug panel for a gold vault with Unity's immediate-mode GUI and sends vault
 * requests from it. OnGUI_Draw takes layout sizes from its caller. The state field picks the page,
 * and the money field holds one amount shared by the deposit and withdraw pages. Buttons start
 * coroutines that call the CommonApi vault methods and post each response to chat. Each button
 * then requests the vault status, so the balance is announced after every action.
 */
using UnityEngine;
using System.Collections;
using Photon;

public class BankDebug : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Current page index, kept in 0..stateMax-1 by the wrapping arrow buttons.
	/// </summary>
	int	state;
	/// <summary>
	/// Amount edited on pages 1 and 2, kept when switching pages. Every edit clamps it to
	/// 0..1,000,000,000, so the +10000 steps stay far below int overflow.
	/// </summary>
	int	money;
	int	stateMax = 3;

	public void OnGUI_Draw(float cx, float bw, float bm, float bh, float wy)
	{
		int		bnum = 4;
		// The x offset centres a row of bnum buttons with bnum-1 gaps on cx. For example, cx=500,
		// bw=100 and bm=10 give a row width of 430 and x=285. The area is sized at 6 button widths
		// and 12 heights so the extra rows fit.
		Rect	rc = new Rect(cx - (bw * bnum + bm * (bnum-1))/2, wy, bw * 6, bh * 12);
		GUILayout.BeginArea(rc);
		
		GUILayout.BeginHorizontal();
		// Wraps around: pressing < on page 0 goes to page 2.
		if(GUILayout.Button("<", GUILayout.Width(bw), GUILayout.Height(bh))) { state--; if(state < 0) state = stateMax - 1; }
		// Serves as a label only; it shows the page 1-based, e.g. 2/3 for state 1.
		if(GUILayout.Button($"ゴールド保管庫\n{(state+1)}/{stateMax}", GUILayout.Width(bw), GUILayout.Height(bh)))
		{
		}
		if(GUILayout.Button(">", GUILayout.Width(bw), GUILayout.Height(bh))) { state++; if(state >= stateMax) state = 0; }
		GUILayout.EndHorizontal();

		if(state == 0)
		{
			GUILayout.BeginHorizontal();
			if(GUILayout.Button($"ゴールド保管庫\n情報取得", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonUtilBase.StartCoroutine(Test_BankGetStatusStart());
			}
			if(GUILayout.Button($"ゴールド保管庫\n保管金額\n上限まで設定", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				// Sends a slash command through system chat, then starts a status read to announce
				// the resulting balance.
				CommonApi.ChatSay(ChatType.SYSTEM, $"/setBankMax",0);
				CommonUtilBase.StartCoroutine(Test_BankGetStatusStart());
			}
			if(GUILayout.Button($"ゴールド保管庫\n保管金額\nリセット", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonApi.ChatSay(ChatType.SYSTEM, $"/setBank 0",0);
				CommonUtilBase.StartCoroutine(Test_BankGetStatusStart());
			}
			GUILayout.EndHorizontal();
		}
		else if(state == 1)
		{
			GUILayout.BeginHorizontal();
			if(GUILayout.Button($"ゴールド保管庫\n振り込み通信\n({money})", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonUtilBase.StartCoroutine(Test_BankDeposit(money));
			}
			if(GUILayout.Button($"振込金額:", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
			}
			string	tmp = GUILayout.TextField(money.ToString(), GUILayout.Width(bw), GUILayout.Height(bh));
			// Text that does not parse (empty, letters, or beyond int range) leaves money
			// unchanged. The clamp then bounds typed negatives and very large numbers.
			if(int.TryParse(tmp, out int parsed)) money = parsed;
			money = Mathf.Clamp(money, 0, 1_000_000_000);

			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();

			if(GUILayout.Button($"振込金額+1", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				money = Mathf.Clamp(money + 1, 0, 1_000_000_000);
			}
			if(GUILayout.Button($"振込金額-1", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				money = Mathf.Clamp(money - 1, 0, 1_000_000_000);
			}

			if(GUILayout.Button($"振込金額+10", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				money = Mathf.Clamp(money + 10, 0, 1_000_000_000);
			}
			if(GUILayout.Button($"振込金額-10", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				money = Mathf.Clamp(money - 10, 0, 1_000_000_000);
			}
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			// RepeatButton returns true on each GUI event while held, so these steps keep
			// repeating instead of firing once per click.
			if(GUILayout.RepeatButton($"振込金額\n++(100)", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				money = Mathf.Clamp(money + 100, 0, 1_000_000_000);
			}
			if(GUILayout.RepeatButton($"振込金額\n--(100)", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				money = Mathf.Clamp(money - 100, 0, 1_000_000_000);
			}

			if(GUILayout.RepeatButton($"振込金額\n++(10000)", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				money = Mathf.Clamp(money + 10000, 0, 1_000_000_000);
			}
			if(GUILayout.RepeatButton($"振込金額\n--(10000)", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				money = Mathf.Clamp(money - 10000, 0, 1_000_000_000);
			}
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();
			if(GUILayout.RepeatButton($"振込金額=0", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				money = 0;
			}
			if(GUILayout.RepeatButton($"振込金額=\n999999999", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				money = 999999999;
			}
			GUILayout.EndHorizontal();
		}
		else if(state == 2)
		{
			GUILayout.BeginHorizontal();
			if(GUILayout.Button($"ゴールド保管庫\n引き出し通信\n({money})", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				// The amount is passed by value, so later edits do not change a request that has
				// already started.
				CommonUtilBase.StartCoroutine(Test_BankWithdraw(money));
			}
			if(GUILayout.Button($"引き出し金額:", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
			}
			string tmp = GUILayout.TextField(money.ToString(), GUILayout.Width(bw), GUILayout.Height(bh));
			if(int.TryParse(tmp, out int parsed)) money = parsed;
			money = Mathf.Clamp(money, 0, 1_000_000_000);

			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();

			if(GUILayout.Button($"引き出し金額+1", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				money = Mathf.Clamp(money + 1, 0, 1_000_000_000);
			}
			if(GUILayout.Button($"引き出し金額-1", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				money = Mathf.Clamp(money - 1, 0, 1_000_000_000);
			}

			if(GUILayout.Button($"引き出し金額+10", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				money = Mathf.Clamp(money + 10, 0, 1_000_000_000);
			}
			if(GUILayout.Button($"引き出し金額-10", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				money = Mathf.Clamp(money - 10, 0, 1_000_000_000);
			}
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			if(GUILayout.RepeatButton($"引き出し金額++\n(100)", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				money = Mathf.Clamp(money + 100, 0, 1_000_000_000);
			}
			if(GUILayout.RepeatButton($"引き出し金額--\n(100)", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				money = Mathf.Clamp(money - 100, 0, 1_000_000_000);
			}
			if(GUILayout.RepeatButton($"引き出し金額++\n(10000)", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				money = Mathf.Clamp(money + 10000, 0, 1_000_000_000);
			}
			if(GUILayout.RepeatButton($"引き出し金額--\n(10000)", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				money = Mathf.Clamp(money - 10000, 0, 1_000_000_000);
			}
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();
			if(GUILayout.RepeatButton($"引き出し金額=0", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				money = 0;
			}
			if(GUILayout.RepeatButton($"引き出し金額=\n999999999", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				money = 999999999;
			}
			GUILayout.EndHorizontal();
		}
		GUILayout.EndArea();
	}

	/// <summary>
	/// Waits for the deposit coroutine to finish before reading the status, so the balance is
	/// announced after the deposit response.
	/// </summary>
	IEnumerator Test_BankDeposit(int money)
	{
		yield return Test_BankDepositStart(money);

		yield return Test_BankGetStatusStart();
	}

	IEnumerator Test_BankWithdraw(int money)
	{
		// Each step is started as its own coroutine and waited on, giving the same
		// request-then-status order as Test_BankDeposit.
		yield return CommonUtilBase.StartCoroutine(Test_BankWithdrawStart(money));
		
		yield return CommonUtilBase.StartCoroutine(Test_BankGetStatusStart());

	}

	/// <summary>
	/// Yields the API coroutine so callers can wait on it. The callback posts the response's result
	/// value to chat as an announcement.
	/// </summary>
	IEnumerator Test_BankDepositStart(int money)
	{
		yield return CommonApi.BankDepositStart(response =>
		{
			string	message = string.Format("CommonApi.BankDepositStart={0}\n", response.result);

			Chat.AddMessage("<SYSTEM>", message, ChatType.ANNOUNCE);
		}, money);
	}

	IEnumerator Test_BankWithdrawStart(int money)
	{
		yield return CommonApi.BankWithdrawStart(response =>
		{
			string	message = string.Format("CommonApi.BankWithdrawStart={0}\n", response.result);

			Chat.AddMessage("<SYSTEM>", message, ChatType.ANNOUNCE);
		}, money);
	}

	IEnumerator Test_BankGetStatusStart()
	{
		yield return CommonApi.BankGetStatusStart(response =>
		{
			// The #,0 format groups thousands, e.g. 1234567 shows as 1,234,567, and 0 still shows
			// as 0.
			string	message = string.Format("CommonApi.BankGetStatusStart money={0:#,0}\n", response.money);

			Chat.AddMessage("<SYSTEM>", message, ChatType.ANNOUNCE);
		});
	}
}
