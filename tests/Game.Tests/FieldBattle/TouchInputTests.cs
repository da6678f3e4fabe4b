using UnityEngine;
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
