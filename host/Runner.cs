using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Garnorex.Plugin.WebView;

namespace Host
{
	/// <summary>
	/// The frame loop of the player, with the user's part of a scripted run: the steps to make, in order (a click on a named
	/// object once it can be hit, a Talk to an NPC, a Typing into a named input, a Walk), and the name to type when the game asks
	/// for a character's name.
	/// </summary>
	public class Runner
	{
		// the steps in order: the name or path of an object to click, a Talk, a Typing, a Walk, a Key, a DebugPage, a GuiClick or a GuiTyping
		public readonly Queue<object> steps = new Queue<object>();
		public string characterName;

		// walk up to NPC npcNo of the field (ServerResources/dat/NPCs.json) and press the talk key
		public class Talk { public int npcNo; }

		// type text into the input (uGUI InputField or NGUI UIInput) of that name or path; an NGUI input is tapped first and
		// ends with the keyboard's done (Enter, held for one frame: down tells the key is to be let go)
		public class Typing { public string name; public string text; public bool down; }

		// in the field, walk with the stick (its axes are the field's x and z) to the point x, z
		public class Walk { public float x; public float z; }

		// in the field, open the developer's debug menu (CommonApi.CreateDebugMenu) and draw the debug page of that class
		// (its OnGUI_Draw) every frame from then on
		public class DebugPage { public string name; }

		// press the immediate-mode GUI button of that label (a debug page's) once the page draws it
		public class GuiClick { public string text; }

		// type text into the immediate-mode GUI text field that follows the button of that label (a debug page's) once the
		// page draws it
		public class GuiTyping { public string label; public string text; }

		// press the key (held for one frame) once the screen has taken input for a moment
		public class Key { public KeyCode key; public bool down; }

		static MonoBehaviour debugPage;

		// sign in through the platform SDK's "random" entry (a new account); the code shows that entry only in the Windows
		// editor, so the host presses it when the entry panel shows
		public bool signInRandom;

		// frames keep to the clock, as on a device, so that the game's timeouts and the servers' answers meet as they would
		public bool paced = true;

		readonly BootLog bootLog = new BootLog();
		bool nameTyped;
		bool signedIn;
		int hittableFrames;
		int talkPhase;
		float talkTime;
		NPCController talkNpc;
		int urlsLogged;

		public static void Log(string text)
		{
			Console.WriteLine("[host " + Time.realtimeSinceStartup.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) + "] " + text);
		}

		// runs frames until cond() holds or maxSeconds of game time passed (0: no limit), or the game quit; false when cond() never held
		public bool Run(Func<bool> cond, float maxSeconds)
		{
			bootLog.Start();
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += LogScene;
			WebViewPlugin.PageLoaded += LogPage;
			try
			{
				return Frames(cond, maxSeconds);
			}
			finally
			{
				WebViewPlugin.PageLoaded -= LogPage;
				UnityEngine.SceneManagement.SceneManager.sceneLoaded -= LogScene;
				bootLog.Stop();
			}
		}

		// the scenes loaded while this runner runs
		static void LogScene(Scene scene, LoadSceneMode mode)
		{
			Log("scene loaded: " + scene.name + (mode == LoadSceneMode.Additive ? " (additive)" : ""));
		}

		// the pages the web view shows (the Android plug-in's, over the game), with their text
		static void LogPage(WebViewPlugin view)
		{
			Log("web view: " + view.Url + ": " + view.Text);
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
				while (urlsLogged < Player.OpenedUrls.Count) Log("open in the browser: " + Player.OpenedUrls[urlsLogged++]);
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
			if (debugPage != null) DrawDebugPage();
			if (steps.Count > 0 && steps.Peek() is DebugPage && InField())
			{
				string page = ((DebugPage)steps.Dequeue()).name;
				Log("debug menu, page " + page);
				// the debug menu once (a second would find the first's buttons renamed); the page drawn is the last one opened
				if (UnityEngine.Object.FindObjectOfType<SimpleDebugControl>() == null) CommonApi.CreateDebugMenu();
				if (debugPage != null) UnityEngine.Object.Destroy(debugPage.gameObject);
				debugPage = (MonoBehaviour)new GameObject(page).AddComponent(typeof(CommonApi).Assembly.GetType(page));
			}
			if (steps.Count > 0 && WebViewPlugin.Shown != null)
			{
				if (OnWebView(WebViewPlugin.Shown, steps.Peek()))
				{
					steps.Dequeue();
					return;
				}
				if (!(steps.Peek() is string || steps.Peek() is Typing)) return;
			}
			if (steps.Count > 0 && !(steps.Peek() is DebugPage || steps.Peek() is GuiClick || steps.Peek() is GuiTyping) && (steps.Peek() is Talk ? Talking(((Talk)steps.Peek()).npcNo) : steps.Peek() is Walk ? Walking((Walk)steps.Peek()) : steps.Peek() is Key ? Pressing((Key)steps.Peek()) : Hit(steps.Peek()))) steps.Dequeue();
		}

		// draws the debug page (its OnGUI_Draw) as one GUI pass, with the next step's press or typing when it is one: the step is
		// done when the page drew its button or field, else it waits for a pass that does
		void DrawDebugPage()
		{
			object step = steps.Count > 0 ? steps.Peek() : null;
			if (step is GuiClick) Player.ClickGUI(((GuiClick)step).text);
			if (step is GuiTyping) Player.TypeGUI(((GuiTyping)step).label, ((GuiTyping)step).text);
			debugPage.GetType().GetMethod("OnGUI_Draw")?.Invoke(debugPage, new object[] { Screen.width / 2f, 120f, 8f, 60f, 40f });
			if (!Player.EndGUIPass() || !(step is GuiClick || step is GuiTyping)) return;
			steps.Dequeue();
			if (step is GuiClick) Log("press the debug page's button " + ((GuiClick)step).text.Replace("\n", "\\n"));
			else Log("type " + ((GuiTyping)step).text + " into the debug page's field " + ((GuiTyping)step).label);
		}

		// while the web view covers the game, the user's steps go to its page: a click presses the page's link or button of
		// that text, a typing types into its text field of that name, the Escape key is the device's back key once the page
		// has loaded (the page before, or the sign-in's web view closed; the game's own web view with no page before leaves
		// the key to the game: Escape held for one frame); a click or typing the page has nothing for goes to the game's
		// objects around the web view (a window's close button)
		bool OnWebView(WebViewPlugin view, object step)
		{
			Typing typing = step as Typing;
			Key key = step as Key;
			if (typing != null && view.Type(typing.name, typing.text))
			{
				Log("type " + typing.text + " into the web view's " + typing.name);
				return true;
			}
			if (step is string && view.Press((string)step))
			{
				Log("click the web view's " + step);
				return true;
			}
			if (key != null && key.key == KeyCode.Escape && key.down)
			{
				Input.SetKey(KeyCode.Escape, false);
				return true;
			}
			if (key != null && key.key == KeyCode.Escape && !view.IsLoading)
			{
				Log("press Escape (back) on the web view");
				if (view.BackKey()) return true;
				Log("no page before: the back key goes to the game");
				Input.SetKey(KeyCode.Escape, true);
				key.down = true;
			}
			return false;
		}

		// as a user would, click (or type into) the object once it has been there to hit for a moment
		bool Hit(object step)
		{
			Typing typing = step as Typing;
			if (typing != null && typing.down)
			{
				Input.SetKey(Enter, false);
				return true;
			}
			GameObject go = Find(typing != null ? typing.name : (string)step);
			hittableFrames = CanBeHit(go) ? hittableFrames + 1 : 0;
			if (hittableFrames < 15) return false;
			hittableFrames = 0;
			if (typing == null)
			{
				Log("click " + step);
				Player.Click(go);
				return true;
			}
			Log("type " + typing.text + " into " + typing.name);
			// the input's own component (GetComponents: GetComponent would give a placeholder the kind it lacks)
			foreach (InputField field in go.GetComponents<InputField>()) field.text = typing.text;
			UIInput[] inputs = go.GetComponents<UIInput>();
			if (inputs.Length == 0) return true;
			// an NGUI input: the tap selects it, the text typed, then the keyboard's done submits it
			Player.Click(go);
			foreach (UIInput input in inputs) input.text = typing.text;
			Input.SetKey(Enter, true);
			typing.down = true;
			return false;
		}

		// the Enter key (Unity's KeyCode.Return)
		const KeyCode Enter = (KeyCode)13;

		// the active object of that name or path (GameObject.Find's rules); "NAME[N]": the Nth of them (from 1, in the order
		// they were made), e.g. the second bar of a list
		static GameObject Find(string name)
		{
			int open = name.EndsWith("]") ? name.LastIndexOf('[') : -1;
			if (open < 0) return GameObject.Find(name);
			string[] parts = name.Substring(0, open).Trim('/').Split('/');
			int n = int.Parse(name.Substring(open + 1, name.Length - open - 2));
			foreach (Transform found in UnityEngine.Object.FindObjectsOfType<Transform>())
			{
				Transform t = found;
				int i = parts.Length - 1;
				while (i >= 0 && t != null && t.name == parts[i]) { t = t.parent; i--; }
				if (i < 0 && --n == 0) return found.gameObject;
			}
			return null;
		}

		// as the player does: a step first (it ends the weapon's sheathing that an idle spell starts, which takes the talk key
		// while it plays), then standing before the NPC, then the talk key (Z) held for a moment; the step goes north, the way
		// the player then faces the NPC: the stick goes with the camera, which a weapon left turned, and the step's walk goes on
		// for a moment after the stick is let go, turning the player the way it walks
		bool Talking(int npcNo)
		{
			if (Time.time - talkTime < (talkPhase == 2 ? 0.2f : 0.1f)) return false;
			switch (talkPhase)
			{
			case 0:
				talkNpc = null;
				foreach (NPCController npc in UnityEngine.Object.FindObjectsOfType<NPCController>())
					if (npc.NpcElement != null && npc.NpcElement.npcNo == npcNo && npc.IsForceDisp) talkNpc = npc;
				if (talkNpc == null || !InField()) return false;
				Log("talk to NPC " + npcNo);
				Vector3 ahead = Camera.main.transform.forward, right = Camera.main.transform.right;
				ahead.y = right.y = 0f;
				Input.SetAxis("Horizontal", Vector3.Dot(Vector3.forward, right.normalized));
				Input.SetAxis("Vertical", Vector3.Dot(Vector3.forward, ahead.normalized));
				break;
			case 1:
				Input.SetAxis("Horizontal", 0f);
				Input.SetAxis("Vertical", 0f);
				PlayerController.inst.transform.position = talkNpc.transform.position + new Vector3(0f, 0f, -3f);
				PlayerController.inst.transform.rotation = Quaternion.identity;
				break;
			case 2:
				Input.SetKey(KeyCode.Z, true);
				break;
			default:
				Input.SetKey(KeyCode.Z, false);
				talkPhase = 0;
				return true;
			}
			talkPhase++;
			talkTime = Time.time;
			return false;
		}

		bool Pressing(Key key)
		{
			if (key.down)
			{
				Input.SetKey(key.key, false);
				return true;
			}
			hittableFrames = TakesInput() ? hittableFrames + 1 : 0;
			if (hittableFrames < 15) return false;
			hittableFrames = 0;
			Log("press " + key.key);
			Input.SetKey(key.key, true);
			key.down = true;
			return false;
		}

		// the stick held towards the point until the player stands within half a step of it
		bool Walking(Walk walk)
		{
			if (!InField()) return false;
			Vector3 way = new Vector3(walk.x, 0f, walk.z) - PlayerController.inst.transform.position;
			way.y = 0f;
			bool there = way.magnitude < 0.5f;
			if (there) Log("walked to " + walk.x + "," + walk.z);
			Input.SetAxis("Horizontal", there ? 0f : way.normalized.x);
			Input.SetAxis("Vertical", there ? 0f : way.normalized.z);
			return there;
		}

		// an object can be hit when it is active, none of its colliders is off, and the game takes input (no fade over the
		// screen, no connecting dialog, NGUI input not blocked, which a UGUI dialog does for NGUI only: UGUI's objects can still be hit)
		static bool CanBeHit(GameObject go)
		{
			if (go == null || !go.activeInHierarchy) return false;
			foreach (Collider c in go.GetComponents<Collider>())
				if (!c.enabled) return false;
			return TakesInput() || go.GetComponentInParent<Canvas>() != null && UGUI.FadeView.instance.isIdle && ConnectingDialogBase.Inst == null;
		}

		// the field's steps (a talk, a walk, a debug page) wait for the field's login: the character logged in to the field and
		// its login done, the screen taking input, the player's play not held (SceneManager.invalidGamePlay: by a talk, a window, a
		// field change asked for, whose first frames are still logged in)
		static bool InField()
		{
			return PlayerController.inst != null && NetManager.inst != null && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking && TakesInput()
				&& !SceneManager.invalidGamePlay;
		}

		static bool TakesInput()
		{
			return UGUI.FadeView.instance.isIdle && ConnectingDialogBase.Inst == null && (UICamera.eventHandler == null || UGUI.UIUtil.enableNGUIInput);
		}
	}
}
