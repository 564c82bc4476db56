/*
 * Merges a gamepad and the keyboard into one gamepad-like snapshot. Each UpdateStates reads the
 * real pad and keyboard. Keys mapped to stick directions or triggers then override the analog
 * values with full deflection. Button queries count a button as down if its mapped key or the real
 * button is down, using the mapping set by SetEmulationControlsDefinition. As a struct, each copy
 * holds its own snapshot, so updating a copy leaves the original unchanged.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LorroLor.Managers
{
    public struct VirtualGamePadState
    {
        private GamepadEmulationControlsDefinition emulationControlsDefinition;
        private GamePadState gamePadState;
        private KeyboardState keyboardState;
        private VirtualGamePadThumbSticks thumbsticks;
        private VirtualGamePadTriggers triggers;

        public VirtualGamePadThumbSticks ThumbSticks
        {
            get { return thumbsticks; }
        }

        public VirtualGamePadTriggers Triggers
        {
            get { return triggers; }
        }

        public void SetEmulationControlsDefinition(GamepadEmulationControlsDefinition definition)
        {
            emulationControlsDefinition = definition;
            // Clearing the snapshot stops input read under the old mapping from being reported.
            Reset();
        }
        private void Reset()
        {
            thumbsticks.Left = Vector2.Zero;
            thumbsticks.Right = Vector2.Zero;
            triggers.Left = 0f;
            triggers.Right = 0f;
            gamePadState = new GamePadState();
            keyboardState = new KeyboardState();
        }

        private bool IsKeyDown(Buttons button)
        {
            // A button with no entry, or with a null key, never counts as pressed from the
            // keyboard.
            if (emulationControlsDefinition.mapping.Keys.Contains(button)
                && emulationControlsDefinition.mapping[button].HasValue)
            {
                return keyboardState.IsKeyDown(emulationControlsDefinition.mapping[button].Value);
            }

            return false;
        }

        public void UpdateStates(PlayerIndex player, bool active)
        {
            if (!active)
            {
                // When inactive, the previous snapshot is kept as it was, not cleared.
                return;
            }

            Reset();

            gamePadState = GamePad.GetState(player);   //Used - Sticks, Triggers and Buttons
            keyboardState = Keyboard.GetState();

            thumbsticks.Left = gamePadState.ThumbSticks.Left;
            thumbsticks.Right = gamePadState.ThumbSticks.Right;
            triggers.Left = gamePadState.Triggers.Left;
            triggers.Right = gamePadState.Triggers.Right;

            if (IsKeyDown(Buttons.LeftThumbstickUp))
            {
                thumbsticks.Left.Y = 1f;
            }
            // When opposite keys are both held, the later check wins: down beats up and right
            // beats left.
            if (IsKeyDown(Buttons.LeftThumbstickDown))
            {
                thumbsticks.Left.Y = -1f;
            }
            if (IsKeyDown(Buttons.LeftThumbstickLeft))
            {
                thumbsticks.Left.X = -1f;
            }
            if (IsKeyDown(Buttons.LeftThumbstickRight))
            {
                thumbsticks.Left.X = 1f;
            }
            if (IsKeyDown(Buttons.RightThumbstickUp))
            {
                thumbsticks.Right.Y = 1f;
            }
            if (IsKeyDown(Buttons.RightThumbstickDown))
            {
                thumbsticks.Right.Y = -1f;
            }
            if (IsKeyDown(Buttons.RightThumbstickLeft))
            {
                thumbsticks.Right.X = -1f;
            }
            if (IsKeyDown(Buttons.RightThumbstickRight))
            {
                thumbsticks.Right.X = 1f;
            }

            // If their length is greater than 1, it's a diagonal, so let's clamp it down
            if (thumbsticks.Left.Length() > 1f)
            {
                // Example: up plus right gives (1, 1), length about 1.41, which normalizes to
                // about (0.71, 0.71).
                thumbsticks.Left.Normalize();
            }
            if (thumbsticks.Right.Length() > 1f)
            {
                thumbsticks.Right.Normalize();
            }

            // A mapped trigger key forces full pull, replacing any partial analog value.
            if (IsKeyDown(Buttons.LeftTrigger))
            {
                triggers.Left = 1f;
            }
            if (IsKeyDown(Buttons.RightTrigger))
            {
                triggers.Right = 1f;
            }
        }

        public bool IsButtonDown(Buttons button)
        {
            if (IsKeyDown(button))
            {
                return true;
            }

            return gamePadState.IsButtonDown(button);
        }

        public bool IsButtonUp(Buttons button)
        {
            // A button is up only when neither its mapped key nor the pad button is down.
            if (!IsKeyDown(button) && gamePadState.IsButtonUp(button))
            {
                return true;
            }

            return false;
        }

        public struct VirtualGamePadThumbSticks
        {
            public Vector2 Left;
            public Vector2 Right;
        }

        public struct VirtualGamePadTriggers
        {
            public float Left;
            public float Right;
        }
    }
}
