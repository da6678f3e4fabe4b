// Stand-in for a user's click on a UI object (the click helper of the engine stand-in's Player, for the host and tests).
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class Player
    {
        // Clicks an active object. A uGUI object (one with a pointer down, up or click handler: Button, Toggle,
        // TouchButton ...) is tapped as the EventSystem does it: every enabled handler on it gets OnPointerDown, two
        // frames pass with the finger down (a script that reads a button's state once a frame sees it held, whether it
        // updates before or after the button), then OnPointerUp and OnPointerClick while it is still active (uGUI Button
        // fires onClick, Toggle flips isOn). Any other object is tapped as NGUI's UICamera does: the message "OnPress" (true),
        // a frame with the finger down, "OnPress" (false), then "OnClick" while it can still be hit (uGUI sends no
        // message, so a script's own OnClick is not called twice). An object that is null, destroyed, not active in the
        // hierarchy or has a collider switched off is not clicked (as in Unity, it cannot be hit). A press on anything
        // but the selected uGUI object's own selectable ends that selection first, as the EventSystem's input module does.
        // A tap given between frames lands in the Update of a frame, as UICamera and the EventSystem take it: that frame
        // ends with it, so what the tap destroyed is gone before the next frame's updates.
        public static void Click(GameObject go)
        {
            bool between = !s_InStep;
            Tap(go);
            if (between) RunDestroys();
        }

        static void Tap(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (Collider c in go.GetComponents<Collider>())
                if (!c.enabled) return;
            var system = EventSystem.current;
            var selectable = go.GetComponentInParent<UI.Selectable>();
            if (system != null && (selectable == null || selectable.gameObject != system.currentSelectedGameObject))
                system.SetSelectedGameObject(null);
            var data = new PointerEventData(system);
            if (Send<IPointerDownHandler>(go, h => h.OnPointerDown(data)) | Handles<IPointerUpHandler>(go) | Handles<IPointerClickHandler>(go))
            {
                if (!s_InStep) { Step(); Step(); }
                if (go == null || !go.activeInHierarchy) return;
                Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
                if (go == null || !go.activeInHierarchy) return;
                Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
                return;
            }
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            if (!s_InStep) Step();
            if (go == null || !go.activeInHierarchy) return;
            go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            if (go == null || !go.activeInHierarchy) return;
            foreach (Collider c in go.GetComponents<Collider>())
                if (!c.enabled) return;
            go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }

        static bool Handles<T>(GameObject go) where T : class
        {
            foreach (var c in go.GetComponents<Component>())
                if (c is T) return true;
            return false;
        }

        // Calls the event on every enabled handler of that kind on the object; true when it has such a handler.
        static bool Send<T>(GameObject go, System.Action<T> call) where T : class
        {
            bool found = false;
            foreach (var c in go.GetComponents<Component>())
            {
                var handler = c as T;
                if (handler == null) continue;
                found = true;
                var behaviour = c as Behaviour;
                if (behaviour != null && !behaviour.enabled) continue;
                try { call(handler); }
                catch (System.Exception e) { Debug.LogException(e); }
            }
            return found;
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
