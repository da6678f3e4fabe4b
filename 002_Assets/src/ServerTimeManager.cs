/*
 * Keeps a fetched server time and the seconds elapsed since then, so EmulationTime estimates the
 * current server time between fetches. Update advances that counter with unscaled time. Once
 * logged in with no fetch pending, it starts a fetch after more than 50 seconds. While a fetch
 * runs, isReqest makes later callers wait for it rather than send another, and Reset clears the
 * flag and stops the pending request.
 */
using System;
using System.Collections;

public class ServerTimeManager : UnityEngine.MonoBehaviour
{
	private readonly float GET_SEVERTIME_INTERVAL = 50f;

	private float intervalTimer;
	private DateTime serverTime = DateTime.Now;
	private float emulationTimer;

	private bool isReqest;
	UnityEngine.Coroutine serverRquestCR;

	public DateTime SeverTime
	{
		get
		{
			return serverTime;
		}
	}

	public DateTime EmulationTime
	{
		get
		{
			return serverTime.AddSeconds(emulationTimer);
		}
	}

	private void Update()
	{
		emulationTimer += UnityEngine.Time.unscaledDeltaTime;

		if(isReqest || !NetManager.inst.isLogin)
		{
			return;
		}

		intervalTimer += UnityEngine.Time.deltaTime;
		if (GET_SEVERTIME_INTERVAL < intervalTimer)
		{
			StartCoroutine(GetSeverTimeExec());
		}
	}

	public UnityEngine.Coroutine UpdateSeverTimeChace()
	{
		return StartCoroutine(GetSeverTimeExec());
	}

	IEnumerator GetSeverTimeExec()
	{
		if (isReqest)
		{
			while (isReqest)
			{
				yield return null;
			}

			yield break;
		}

		isReqest = true;

		var prevEmulationTime = emulationTimer;
		serverRquestCR = CommonApi.GetServerTimeOnLocale((t) =>
		{
			serverTime = t;

			// This keeps half of the seconds that passed while the request ran, so EmulationTime
			// adds half the round trip: 0.4 s elapsed leaves 0.2 s.
			emulationTimer -= prevEmulationTime;
			emulationTimer *= 0.5f;
		});

		yield return serverRquestCR;

		serverRquestCR = null;

		intervalTimer = 0;
		isReqest = false;

		yield break;
	}

	public void Reset()
	{
		isReqest = false;
		intervalTimer = 0;
		if (serverRquestCR != null)
		{
			NetManager.inst.StopCoroutine(serverRquestCR);
			serverRquestCR = null;
		}
	}
}
