using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// The frame loop of the player, with the user's part of a scripted run: the clicks to make, in order, each on a named
	/// object once it can be hit, and the name to type when the game asks for a character's name.
	/// </summary>
	public class Runner
	{
		public readonly Queue<string> clicks = new Queue<string>();
		public string characterName;

		// sign in through the platform SDK's "random" entry (a new account); the code shows that entry only in the Windows
		// editor, so the host presses it when the entry panel shows
		public bool signInRandom;

		// frames keep to the clock, as on a device, so that the game's timeouts and the servers' answers meet as they would
		public bool paced = true;

		readonly BootLog bootLog = new BootLog();
		bool nameTyped;
		bool signedIn;
		int hittableFrames;

		public Runner()
		{
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => Log("scene loaded: " + scene.name + (mode == LoadSceneMode.Additive ? " (additive)" : ""));
		}

		public static void Log(string text)
		{
			Console.WriteLine("[host " + Time.realtimeSinceStartup.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) + "] " + text);
		}

		// runs frames until cond() holds or maxSeconds of game time passed (0: no limit), or the game quit; false when cond() never held
		public bool Run(Func<bool> cond, float maxSeconds)
		{
			bootLog.Start();
			try
			{
				return Frames(cond, maxSeconds);
			}
			finally
			{
				bootLog.Stop();
			}
		}

		bool Frames(Func<bool> cond, float maxSeconds)
		{
			Stopwatch clock = Stopwatch.StartNew();
			double start = Time.realtimeSinceStartup;
			while (true)
			{
				if (cond != null && cond()) return true;
				if (Player.QuitRequested)
				{
					Log("the game asked to quit");
					return false;
				}
				double elapsed = Time.realtimeSinceStartup - start;
				if (maxSeconds > 0f && elapsed >= maxSeconds - 1E-6) return false;
				Player.Step();
				bootLog.Check();
				Script();
				if (paced)
				{
					int ahead = (int)((elapsed + Player.FixedStep) * 1000.0 - clock.Elapsed.TotalMilliseconds);
					if (ahead > 0) Thread.Sleep(ahead);
				}
			}
		}

		void Script()
		{
			if (signInRandom && !signedIn)
			{
				Norvelin_Entry entry = UnityEngine.Object.FindObjectOfType<Norvelin_Entry>();
				if (entry != null)
				{
					Log("sign in: the platform SDK's \"random\" entry (shown in the Windows editor only)");
					Button random = (Button)typeof(Norvelin_Entry).GetField("randomEntry", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(entry);
					random.onClick.Invoke();
					signedIn = true;
				}
			}
			if (characterName != null && !nameTyped)
			{
				NameInputWindow window = UnityEngine.Object.FindObjectOfType<NameInputWindow>();
				UIInput input = window != null ? window.GetComponentInChildren<UIInput>() : null;
				if (input != null)
				{
					Log("type the character name " + characterName);
					input.text = characterName;
					nameTyped = true;
				}
			}
			if (clicks.Count > 0)
			{
				// as a user would, click once the object has been there to hit for a moment
				GameObject go = GameObject.Find(clicks.Peek());
				hittableFrames = CanBeHit(go) ? hittableFrames + 1 : 0;
				if (hittableFrames >= 15)
				{
					Log("click " + clicks.Dequeue());
					hittableFrames = 0;
					Player.Click(go);
				}
			}
		}

		// an object can be hit when it is active, none of its colliders is off, and the game takes input (no fade over the
		// screen, no connecting dialog, NGUI input not blocked)
		static bool CanBeHit(GameObject go)
		{
			if (go == null || !go.activeInHierarchy) return false;
			foreach (Collider c in go.GetComponents<Collider>())
				if (!c.enabled) return false;
			return UGUI.FadeView.instance.isIdle && ConnectingDialogBase.Inst == null && (UICamera.eventHandler == null || UGUI.UIUtil.enableNGUIInput);
		}
	}
}
