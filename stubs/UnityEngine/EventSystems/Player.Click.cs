// Stand-in for a user's click on a UI object (the click helper of the engine stand-in's Player, for the host and tests).
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class Player
    {
        // Clicks an active object: every enabled IPointerClickHandler on it gets OnPointerClick (uGUI Button fires
        // onClick, Toggle flips isOn); an object with no such handler (not a uGUI one) is tapped as NGUI's UICamera
        // does: the message "OnPress" (true), a frame with the finger down, "OnPress" (false), then "OnClick" while it
        // can still be hit (uGUI sends no message, so a script's own OnClick is not called twice). An object that is
        // null, destroyed, not active in the hierarchy or has a collider switched off is not clicked (as in Unity, it
        // cannot be hit).
        public static void Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (Collider c in go.GetComponents<Collider>())
                if (!c.enabled) return;
            var data = new PointerEventData(EventSystem.current);
            bool ugui = false;
            foreach (var c in go.GetComponents<Component>())
            {
                var handler = c as IPointerClickHandler;
                if (handler == null) continue;
                ugui = true;
                var behaviour = c as Behaviour;
                if (behaviour != null && !behaviour.enabled) continue;
                try { handler.OnPointerClick(data); }
                catch (System.Exception e) { Debug.LogException(e); }
            }
            if (ugui) return;
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            if (!s_InStep) Step();
            if (go == null || !go.activeInHierarchy) return;
            go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            if (go == null || !go.activeInHierarchy) return;
            foreach (Collider c in go.GetComponents<Collider>())
                if (!c.enabled) return;
            go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }

        // Finds the active object by path or name (GameObject.Find's rules) and clicks it; false when none is found.
        public static bool Click(string nameOrPath)
        {
            var go = GameObject.Find(nameOrPath);
            if (go == null) return false;
            Click(go);
            return true;
        }
    }
}
