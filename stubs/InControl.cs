// Stand-in for InControl, the gamepad input asset: one device that the host drives as a gamepad would.
using UnityEngine;

namespace InControl
{
    public class InputControl
    {
        int pressFrame;
        public float Value { get; private set; }

        /// <summary>The host moves or holds the control; a non-zero value is pressed.</summary>
        public void SetValue(float value)
        {
            if (value != 0 && Value == 0) pressFrame = Time.frameCount + 1;
            Value = value;
        }

        public bool IsPressed => Value != 0;
        /// <summary>True only in the first frame that the control is held.</summary>
        public bool WasPressed => IsPressed && pressFrame == Time.frameCount;
        public static implicit operator float(InputControl control) => control.Value;
    }

    public class InputDevice
    {
        public InputControl LeftStickX = new InputControl(), LeftStickY = new InputControl();
        public InputControl RightStickX = new InputControl(), RightStickY = new InputControl();
        public InputControl LeftStickButton = new InputControl(), RightStickButton = new InputControl();
        public InputControl Action1 = new InputControl(), Action2 = new InputControl();
        public InputControl Action3 = new InputControl(), Action4 = new InputControl();
        public InputControl LeftBumper = new InputControl(), RightBumper = new InputControl();
    }

    public static class InputManager
    {
        public static InputDevice ActiveDevice { get; internal set; } = new InputDevice();
    }
}
