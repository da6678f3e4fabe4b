using UGUI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.FieldBattle
{
    // Field play reads the touch controls through TouchButtonManager: the stick (TouchStick, channel 0) moves
    // the player, the screen drag and pinch (TouchScreen, channels 1 and 2) turn and zoom the camera.
    public class TouchInputTests
    {
        [Fact]
        public void StickAndCameraInputComeBackOnTheirChannelsUntilRefreshed()
        {
            TouchButtonManager.Reset();
            TouchButtonManager.SetAnalogData(0, new Vector2(0.5f, -1f));
            TouchButtonManager.SetAnalogData(1, new Vector2(3f, 4f));
            TouchButtonManager.SetAnalogData(2, new Vector2(0f, 0.25f));

            Assert.Equal(new Vector2(0.5f, -1f), TouchButtonManager.GetAnalogData());
            Assert.Equal(new Vector2(3f, 4f), TouchButtonManager.GetAnalogData(TouchButtonManager.AnalogType.CameraAnalog));
            Assert.Equal(0.25f, TouchButtonManager.GetAnalogData(TouchButtonManager.AnalogType.CameraAnalogSave).y);
            Assert.Equal(Vector2.zero, TouchButtonManager.GetAnalogData(TouchButtonManager.AnalogType.BoardingSubMove));

            TouchButtonManager.AnalogRefresh(TouchButtonManager.AnalogType.CameraAnalog);

            Assert.Equal(Vector2.zero, TouchButtonManager.GetAnalogData(TouchButtonManager.AnalogType.CameraAnalog));
            Assert.Equal(new Vector2(0.5f, -1f), TouchButtonManager.GetAnalogData());
        }

        // a finger dragged across the screen, as TouchDetector reads it: a drag (and the flick it ends in) to the right reports Right, to the left Left
        [Fact]
        public void DragReportsTheWayTheFingerWent()
        {
            GameObject events = new GameObject("EventSystem", typeof(EventSystem));
            Input.touchSupported = true;
            try
            {
                TouchDetector detector = new TouchDetector();
                TouchInfo.Dir4 way = TouchInfo.Dir4.None, flung = TouchInfo.Dir4.None;
                detector.onDragEnd.AddListener(info => way = info.dragDirection4);
                detector.onFlick.AddListener(info => flung = info.flickDirection4);
                System.Func<float, TouchInfo.Dir4> drag = x =>
                {
                    foreach (var (phase, at) in new[] { (TouchPhase.Began, 100f), (TouchPhase.Moved, 100f + x / 2), (TouchPhase.Moved, 100f + x), (TouchPhase.Ended, 100f + x) })
                    {
                        Input.touches = new[] { new Touch { fingerId = 0, phase = phase, position = new Vector2(at, 200f) } };
                        detector.Update();
                    }
                    return way;
                };

                Assert.Equal(TouchInfo.Dir4.Right, drag(400f));
                Assert.Equal(TouchInfo.Dir4.Right, flung);
                Assert.Equal(TouchInfo.Dir4.Left, drag(-400f));
                Assert.Equal(TouchInfo.Dir4.Left, flung);
            }
            finally
            {
                Input.touches = null;
                Input.touchSupported = false;
                Object.DestroyImmediate(events);
            }
        }

        // a finger presses an on-screen TouchButton and slides off it without lifting: the button lets go, and so does its finger
        [Fact]
        public void FingerSlidOffATouchButtonIsFreedForOtherButtons()
        {
            GameObject go = new GameObject("TouchButton");
            go.AddComponent<TouchManager>();
            global::TouchButton button = go.AddComponent<global::TouchButton>();
            button.width = 100; button.height = 100;   // centred on the 1280x720 screen
            Input.touchSupported = true;
            try
            {
                Player.Step();

                Input.touches = new[] { new Touch { fingerId = 0, phase = TouchPhase.Began, position = new Vector2(640f, 360f) } };
                Assert.Equal(0, button.OnUpdate());
                Assert.True(TouchManager.ContainsFingerId(0));

                Input.touches = new[] { new Touch { fingerId = 0, phase = TouchPhase.Moved, position = new Vector2(900f, 360f) } };
                button.OnUpdate();
                Assert.True(button.IsReleased());
                Assert.False(TouchManager.ContainsFingerId(0));
            }
            finally
            {
                TouchManager.RemoveUsedFingerId(0);
                Input.touches = null;
                Input.touchSupported = false;
                Object.DestroyImmediate(go);
            }
        }

        [Fact]
        public void ButtonIsOnForOneFrameThenPressedThenOff()
        {
            TouchButtonManager.Reset();
            TouchButtonManager.SetNow(TouchButtonManager.ButtonType.ShortCut1);
            TouchButtonManager.ButtonRefresh();
            Assert.True(TouchButtonManager.On(TouchButtonManager.ButtonType.ShortCut1));
            Assert.False(TouchButtonManager.Press(TouchButtonManager.ButtonType.ShortCut1));

            TouchButtonManager.SetNow(TouchButtonManager.ButtonType.ShortCut1);
            TouchButtonManager.ButtonRefresh();
            Assert.False(TouchButtonManager.On(TouchButtonManager.ButtonType.ShortCut1));
            Assert.True(TouchButtonManager.Press(TouchButtonManager.ButtonType.ShortCut1));

            TouchButtonManager.ButtonRefresh();
            Assert.True(TouchButtonManager.Off(TouchButtonManager.ButtonType.ShortCut1));
            Assert.False(TouchButtonManager.Press(TouchButtonManager.ButtonType.ShortCut1));
        }
    }
}
