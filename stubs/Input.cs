// Stand-in for the XNA 3 game pads (Microsoft.Xna.Framework.Input). Pads One and Two are
// connected; each frame's input line lists what is held, tokens split by spaces: A B X Y Start Back
// LeftShoulder RightShoulder LeftStick RightStick (buttons), Up Down Left Right (d-pad),
// LeftTrigger RightTrigger (fully pressed), LeftThumb=x,y RightThumb=x,y (sticks, -1 to 1). A
// token written 2:A is pad Two's.
using System;
using System.Globalization;

namespace Microsoft.Xna.Framework.Input
{
    public enum ButtonState { Released, Pressed }

    [Flags]
    public enum Buttons
    {
        /// <summary>
        /// Only these ten buttons and the four d-pad directions exist here, while XNA's Buttons
        /// also has flags such as BigButton, LeftTrigger, RightTrigger and the thumbstick
        /// directions.
        /// </summary>
        A = 1, B = 2, X = 4, Y = 8, Start = 16, Back = 32, LeftShoulder = 64, RightShoulder = 128,
        LeftStick = 256, RightStick = 512, DPadUp = 1024, DPadDown = 2048, DPadLeft = 4096, DPadRight = 8192
    }

    public struct GamePadButtons
    {
        internal Buttons Held;

        internal static ButtonState Of(Buttons held, Buttons button) { return (held & button) != 0 ? ButtonState.Pressed : ButtonState.Released; }

        ButtonState Of(Buttons button) { return Of(Held, button); }

        public ButtonState A { get { return Of(Buttons.A); } }
        public ButtonState B { get { return Of(Buttons.B); } }
        public ButtonState X { get { return Of(Buttons.X); } }
        public ButtonState Y { get { return Of(Buttons.Y); } }
        public ButtonState Start { get { return Of(Buttons.Start); } }
        public ButtonState Back { get { return Of(Buttons.Back); } }
        public ButtonState LeftShoulder { get { return Of(Buttons.LeftShoulder); } }
        public ButtonState RightShoulder { get { return Of(Buttons.RightShoulder); } }
        public ButtonState LeftStick { get { return Of(Buttons.LeftStick); } }
        public ButtonState RightStick { get { return Of(Buttons.RightStick); } }
    }

    public struct GamePadDPad
    {
        internal Buttons Held;

        ButtonState Of(Buttons button) { return GamePadButtons.Of(Held, button); }

        public ButtonState Up { get { return Of(Buttons.DPadUp); } }
        public ButtonState Down { get { return Of(Buttons.DPadDown); } }
        public ButtonState Left { get { return Of(Buttons.DPadLeft); } }
        public ButtonState Right { get { return Of(Buttons.DPadRight); } }
    }

    public struct GamePadThumbSticks
    {
        public Vector2 Left { get; internal set; }
        public Vector2 Right { get; internal set; }
    }

    public struct GamePadTriggers
    {
        public float Left { get; internal set; }
        public float Right { get; internal set; }
    }

    public struct GamePadState
    {
        internal Buttons Held;
        GamePadThumbSticks thumbSticks;
        GamePadTriggers triggers;

        public bool IsConnected { get; private set; }
        public GamePadButtons Buttons { get { return new GamePadButtons { Held = Held }; } }
        public GamePadDPad DPad { get { return new GamePadDPad { Held = Held }; } }
        public GamePadThumbSticks ThumbSticks { get { return thumbSticks; } }
        public GamePadTriggers Triggers { get { return triggers; } }

        /// <summary>
        /// Reads one pad's tokens of an input line: pad Two's carry the prefix "2:", pad One's none.
        /// </summary>
        internal static GamePadState Parse(string line, string pad)
        {
            GamePadState state = new GamePadState { IsConnected = true };
            foreach (string token in line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int colon = token.IndexOf(':');
                if ((colon < 0 ? "1" : token.Substring(0, colon)) != pad)
                    continue;
                string name = token.Substring(colon + 1);
                string[] stick = name.Split('=');
                if (stick.Length == 2)
                {
                    string[] xy = stick[1].Split(',');
                    // Stick values are kept exactly as written, with no dead zone and no clamp to
                    // -1..1, whereas XNA's GetState(PlayerIndex) applies a dead zone by default.
                    Vector2 value = new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
                    if (stick[0] == "LeftThumb") state.thumbSticks.Left = value;
                    if (stick[0] == "RightThumb") state.thumbSticks.Right = value;
                }
                else if (name == "LeftTrigger") state.triggers.Left = 1;
                else if (name == "RightTrigger") state.triggers.Right = 1;
                else
                {
                    Input.Buttons button;
                    if (Enum.TryParse(name, out button) || Enum.TryParse("DPad" + name, out button))
                        state.Held |= button;
                }
            }
            return state;
        }

        public static bool operator ==(GamePadState a, GamePadState b)
        {
            return a.IsConnected == b.IsConnected && a.Held == b.Held && a.thumbSticks.Left.X == b.thumbSticks.Left.X
                && a.thumbSticks.Left.Y == b.thumbSticks.Left.Y && a.thumbSticks.Right.X == b.thumbSticks.Right.X
                && a.thumbSticks.Right.Y == b.thumbSticks.Right.Y && a.triggers.Left == b.triggers.Left && a.triggers.Right == b.triggers.Right;
        }

        public static bool operator !=(GamePadState a, GamePadState b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is GamePadState && (GamePadState)obj == this; }
        public override int GetHashCode() { return (int)Held; }
    }

    public static class GamePad
    {
        static GamePadState one, two;

        /// <summary>Takes the frame's input line for pads One and Two.</summary>
        internal static void Read(string line)
        {
            one = GamePadState.Parse(line, "1");
            two = GamePadState.Parse(line, "2");
        }

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            if (playerIndex == PlayerIndex.One) return one;
            if (playerIndex == PlayerIndex.Two) return two;
            return new GamePadState();
        }

        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            // The motor speeds are ignored here, while XNA sets them on the pad; once Read has
            // run, the result is true for One and Two, which Parse always marks connected, and
            // false for the rest.
            return GetState(playerIndex).IsConnected;
        }
    }
}
