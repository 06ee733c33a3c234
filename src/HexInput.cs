#region Using Statements
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

#endregion

namespace Hexement
{
    /// <summary>
    /// Handles the Xbox input for the game, wraps GamePadState
    /// </summary>
    public class HexInput
    {
        /// <summary>
        /// Enumeration of available camera positions
        /// </summary>
        /// <value>The camera position.</value>
        public enum CameraPosition { Front, Back, Left, Right }//controls what Direction controls do

        GamePadState gamePadState;
        GamePadState previousState;
        /// <summary>
        /// Public and read on every direction query. Changing it between frames changes which
        /// physical d-pad direction each logical direction reads.
        /// </summary>
        public CameraPosition cameraPosition = CameraPosition.Front;
        private int PreviousStateCount;
        /// <summary>
        /// Lock is never used. Only TimeLock guards shared data.
        /// </summary>
        private object Lock;
        private object TimeLock;
        private GameTime StoredGameTime; //Accel controls, store last Update call

        /// <summary>
        /// Constructor Method
        /// </summary>
        public HexInput()
        {
            Lock = new object();
            TimeLock = new object();
            // Both states start as the default disconnected, all-released state. Until Update
            // runs, no button reads as pressed.
            gamePadState = new GamePadState();
            previousState = new GamePadState();
            // Gives the getter a non-null value until the first UpdateGameTime call.
            StoredGameTime = new GameTime();
        }

        /// <summary>
        /// Stores the last GameTime passed to the UpdateGameTime method in a thread safe readonly variable. For retrieving stored game time.
        /// </summary>
        /// <value>The last game time recorded in the XboxInput.</value>
        public GameTime gameTime
        {
            get
            {
                // The lock only guards the swap of the reference. The GameTime object it returns
                // is still shared with the thread that called UpdateGameTime.
                lock (TimeLock)
                {
                    return StoredGameTime;
                }
            }
        }


        /// <summary>
        /// Returns the Current GamePadState
        /// </summary>
        /// <value>The game pad.</value>
        public GamePadState GamePad
        {
            get { return gamePadState; }
        }



        /// <summary>
        /// Acceleration Controls, reset every time callback for joystick startup
        /// </summary>
        public void ResetAccel()
        {
            // Clears the held-frame count and the previous state, so the next frame treats any
            // held button or direction as a fresh press.
            PreviousStateCount = 0; //Reset PreviousState Counter
            previousState = new GamePadState(); //Reset PreviousState
        }

        /// <summary>
        /// Materthread callback function for storing game time, needed for Acceleration controls
        /// </summary>
        /// <param name="newtime">The newtime.</param>
        public void UpdateGameTime(GameTime newtime)
        {
            // Written from another thread than the one reading gameTime, so both sides take
            // TimeLock.
            lock (TimeLock)
            {
                StoredGameTime = newtime;
            }
        }


        /// <summary>
        /// Updates the Current GamePad state
        /// </summary>
        /// <param name="CurrentState">State of the current.</param>
        public void Update(GamePadState CurrentState)
        {
            //Track Previous State
            previousState = gamePadState; 

            gamePadState = CurrentState; //Update GamePadState

            //Track Previous State Count, for acceleration controls
            if (gamePadState == previousState)
            {
                // Counts consecutive Update calls with an unchanged pad, as compared by
                // GamePadState equality. Any change in sticks, triggers or buttons drops it back
                // to zero.
                PreviousStateCount++;
            }
            else
            {
                PreviousStateCount = 0;
            }

            // Auto-repeat for a held pad: a press is counted only when previousState is Released,
            // so wiping previousState here lets every debounced check fire again this frame. After
            // ten identical frames this fires on every even count (12, 14, 16 ...), and past
            // thirty it fires every frame, so a held direction repeats faster the longer it is
            // held.
            if (PreviousStateCount > 10 && PreviousStateCount % 2 == 0 || PreviousStateCount > 30) //Acceleration controls
            {
                previousState = new GamePadState();
            }
        }



        /// <summary>
        /// Is the controller connected?
        /// </summary>
        /// <value><c>true</c> if this instance is connected; otherwise, <c>false</c>.</value>
        public bool IsConnected
        {
            get { return gamePadState.IsConnected; }
        }





        #region Stick and Button Controls
        /// <summary>
        /// Gets the Left Stick direction.
        /// </summary>
        /// <value>The left stick.</value>
        public Vector2 LeftStick
        {
            get { return gamePadState.ThumbSticks.Left; }
        }



        /// <summary>
        /// Was the Left stick button just released?
        /// </summary>
        /// <value><c>true</c> if [left stick button]; otherwise, <c>false</c>.</value>
        public bool LeftStickButton
        {
            get
            {
                //Detect that LeftStick Button was Released
                if (gamePadState.Buttons.LeftStick == ButtonState.Released && previousState.Buttons.LeftStick == ButtonState.Pressed)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Gets the Right Stick direction.
        /// </summary>
        /// <value>The right stick.</value>
        public Vector2 RightStick
        {
            get { return gamePadState.ThumbSticks.Right; }
        }

        /// <summary>
        /// Was the Right stick button just released?
        /// </summary>
        /// <value><c>true</c> if [right stick button]; otherwise, <c>false</c>.</value>
        public bool RightStickButton
        {
            get 
            {
                //Detect that RightStick Button was Released
                if (gamePadState.Buttons.RightStick == ButtonState.Released && previousState.Buttons.RightStick == ButtonState.Pressed)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Gets the Left Trigger degree press (between 0 and 1 inclusive)
        /// </summary>
        /// <value>The left trigger.</value>
        public float LeftTrigger
        {
            get { return gamePadState.Triggers.Left; }
        }

        /// <summary>
        /// Gets the Right Trigger degree press (between 0 and 1 inclusive)
        /// </summary>
        /// <value>The right trigger.</value>
        public float RightTrigger
        {
            get { return gamePadState.Triggers.Right; }
        }


        /// <summary>
        /// Get the Start Button.
        /// </summary>
        /// <param name="Debounce">If set to <c>true</c>, return true only on first press (recommended for menus).</param>
        /// <returns></returns>
        public bool Start(bool Debounce)
        {
            if (Debounce == true)
            {
                //Detect that Start Button was Pressed
                if (gamePadState.Buttons.Start == ButtonState.Pressed && previousState.Buttons.Start == ButtonState.Released)
                    return true;
                return false;
            }
            else //No debouncing
            {
                if (gamePadState.Buttons.Start == ButtonState.Pressed)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Get the Back Button.
        /// </summary>
        /// <param name="Debounce">If set to <c>true</c>, return true only on first press (recommended for menus).</param>
        /// <returns></returns>
        public bool Back(bool Debounce)
        {
            if (Debounce == true)
            {
                //Detect that Back Button was Pressed
                if (gamePadState.Buttons.Back == ButtonState.Pressed && previousState.Buttons.Back == ButtonState.Released)
                    return true;
                return false;
            }
            else //No debouncing
            {
                if (gamePadState.Buttons.Back == ButtonState.Pressed)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Get the A Button.
        /// </summary>
        /// <param name="Debounce">If set to <c>true</c>, return true only on first press (recommended for menus).</param>
        /// <returns></returns>
        public bool A(bool Debounce)
        {
            if (Debounce == true)
            {
                //Detect that A Button was Pressed
                if (gamePadState.Buttons.A == ButtonState.Pressed && previousState.Buttons.A == ButtonState.Released)
                    return true;
                return false;
            }
            else //No debouncing
            {
                if (gamePadState.Buttons.A == ButtonState.Pressed)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Get the B Button.
        /// </summary>
        /// <param name="Debounce">If set to <c>true</c>, return true only on first press (recommended for menus).</param>
        /// <returns></returns>
        public bool B(bool Debounce)
        {
            if (Debounce == true)
            {
                //Detect that B Button was Pressed
                if (gamePadState.Buttons.B == ButtonState.Pressed && previousState.Buttons.B == ButtonState.Released)
                    return true;
                return false;
            }
            else //No debouncing
            {
                if (gamePadState.Buttons.B == ButtonState.Pressed)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Get the X Button.
        /// </summary>
        /// <param name="Debounce">If set to <c>true</c>, return true only on first press (recommended for menus).</param>
        /// <returns></returns>
        public bool X(bool Debounce)
        {
            if (Debounce == true)
            {
                //Detect that X Button was Pressed
                if (gamePadState.Buttons.X == ButtonState.Pressed && previousState.Buttons.X == ButtonState.Released)
                    return true;
                return false;
            }
            else //No debouncing
            {
                if (gamePadState.Buttons.X == ButtonState.Pressed)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Get the Y Button.
        /// </summary>
        /// <param name="Debounce">If set to <c>true</c>, return true only on first press (recommended for menus).</param>
        /// <returns></returns>
        public bool Y(bool Debounce)
        {
            if (Debounce == true)
            {
                //Detect that Y Button was Pressed
                if (gamePadState.Buttons.Y == ButtonState.Pressed && previousState.Buttons.Y == ButtonState.Released)
                    return true;
                return false;
            }
            else //No debouncing
            {
                if (gamePadState.Buttons.Y == ButtonState.Pressed)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Get the Left Shoulder Button.
        /// </summary>
        /// <param name="Debounce">If set to <c>true</c>, return true only on first press (recommended for menus).</param>
        /// <returns></returns>
        public bool LeftShoulder(bool Debounce)
        {
            if (Debounce == true)
            {
                //Detect that LeftShoulder Button was Pressed
                if (gamePadState.Buttons.LeftShoulder == ButtonState.Pressed && previousState.Buttons.LeftShoulder == ButtonState.Released)
                    return true;
                return false;
            }
            else //No debouncing
            {
                if (gamePadState.Buttons.LeftShoulder == ButtonState.Pressed)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Get the Right Shoulder Button.
        /// </summary>
        /// <param name="Debounce">If set to <c>true</c>, return true only on first press (recommended for menus).</param>
        /// <returns></returns>
        public bool RightShoulder(bool Debounce)
        {
            if (Debounce == true)
            {
                //Detect that RightShoulder Button was Pressed
                if (gamePadState.Buttons.RightShoulder == ButtonState.Pressed && previousState.Buttons.RightShoulder == ButtonState.Released)
                    return true;
                return false;
            }
            else //No debouncing
            {
                if (gamePadState.Buttons.RightShoulder == ButtonState.Pressed)
                    return true;
                return false;
            }
        }


        /// <summary>
        /// Get the Direction.Left button based on the current camera position.
        /// </summary>
        /// <param name="Debounce">If set to <c>true</c>, return true only on first press (recommended for menus).</param>
        /// <returns></returns>
        public bool Left(bool Debounce)
        {
            // Both start as Released, so a camera value outside the switch reads as not pressed.
            ButtonState current = ButtonState.Released;
            ButtonState previous = ButtonState.Released;
            // Maps logical Left to a physical d-pad direction from the camera facing, so one
            // direction stays the same on screen as the camera goes round. Front uses Left, Left
            // uses Down, Right uses Up and Back uses Right. The four direction methods have to
            // keep this rotation consistent with one another.
            switch (cameraPosition)
            {
                case CameraPosition.Front:
                    current = gamePadState.DPad.Left;
                    previous = previousState.DPad.Left;
                    break;
                case CameraPosition.Left:
                    current = gamePadState.DPad.Down;
                    previous = previousState.DPad.Down;
                    break;
                case CameraPosition.Right:
                    current = gamePadState.DPad.Up;
                    previous = previousState.DPad.Up;
                    break;
                case CameraPosition.Back:
                    current = gamePadState.DPad.Right;
                    previous = previousState.DPad.Right;
                    break;
            }
            if (Debounce == true)
            {
                //Detect that Left Button was Pressed
                if (current == ButtonState.Pressed && previous == ButtonState.Released)
                    return true;
                return false;
            }
            else //No debouncing
            {
                if (current == ButtonState.Pressed)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Get the Direction.Right button based on the current camera position.
        /// </summary>
        /// <param name="Debounce">If set to <c>true</c>, return true only on first press (recommended for menus).</param>
        /// <returns></returns>
        public bool Right(bool Debounce)
        {
            ButtonState current = ButtonState.Released;
            ButtonState previous = ButtonState.Released;
            // Same rotation as Left, shifted: Front uses Right, Left uses Up, Right uses Down and
            // Back uses Left.
            switch (cameraPosition)
            {
                case CameraPosition.Front:
                    current = gamePadState.DPad.Right;
                    previous = previousState.DPad.Right;
                    break;
                case CameraPosition.Left:
                    current = gamePadState.DPad.Up;
                    previous = previousState.DPad.Up;
                    break;
                case CameraPosition.Right:
                    current = gamePadState.DPad.Down;
                    previous = previousState.DPad.Down;
                    break;
                case CameraPosition.Back:
                    current = gamePadState.DPad.Left;
                    previous = previousState.DPad.Left;
                    break;
            }
            if (Debounce == true)
            {
                //Detect that Right Button was Pressed
                if (current == ButtonState.Pressed && previous == ButtonState.Released)
                    return true;
                return false;
            }
            else //No debouncing
            {
                if (current == ButtonState.Pressed)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Get the Direction.Up button based on the current camera position.
        /// </summary>
        /// <param name="Debounce">If set to <c>true</c>, return true only on first press (recommended for menus).</param>
        /// <returns></returns>
        public bool Up(bool Debounce)
        {
            ButtonState current = ButtonState.Released;
            ButtonState previous = ButtonState.Released;
            // Front uses Up, Left uses Left, Right uses Right and Back uses Down.
            switch (cameraPosition)
            {
                case CameraPosition.Front:
                    current = gamePadState.DPad.Up;
                    previous = previousState.DPad.Up;
                    break;
                case CameraPosition.Left:
                    current = gamePadState.DPad.Left;
                    previous = previousState.DPad.Left;
                    break;
                case CameraPosition.Right:
                    current = gamePadState.DPad.Right;
                    previous = previousState.DPad.Right;
                    break;
                case CameraPosition.Back:
                    current = gamePadState.DPad.Down;
                    previous = previousState.DPad.Down;
                    break;
            }
            if (Debounce == true)
            {
                //Detect that Up Button was Pressed
                if (current == ButtonState.Pressed && previous == ButtonState.Released)
                    return true;
                return false;
            }
            else //No debouncing
            {
                if (current == ButtonState.Pressed)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Get the Direction.Down button based on the current camera position.
        /// </summary>
        /// <param name="Debounce">If set to <c>true</c>, return true only on first press (recommended for menus).</param>
        /// <returns></returns>
        public bool Down(bool Debounce)
        {
            ButtonState current = ButtonState.Released;
            ButtonState previous = ButtonState.Released;
            // Front uses Down, Left uses Right, Right uses Left and Back uses Up.
            switch (cameraPosition)
            {
                case CameraPosition.Front:
                    current = gamePadState.DPad.Down;
                    previous = previousState.DPad.Down;
                    break;
                case CameraPosition.Left:
                    current = gamePadState.DPad.Right;
                    previous = previousState.DPad.Right;
                    break;
                case CameraPosition.Right:
                    current = gamePadState.DPad.Left;
                    previous = previousState.DPad.Left;
                    break;
                case CameraPosition.Back:
                    current = gamePadState.DPad.Up;
                    previous = previousState.DPad.Up;
                    break;
            }
            if (Debounce == true)
            {
                //Detect that Down Button was Pressed
                if (current == ButtonState.Pressed && previous == ButtonState.Released)
                    return true;
                return false;
            }
            else //No debouncing
            {
                if (current == ButtonState.Pressed)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Is pressing up on the d-pad or left stick?
        /// </summary>
        /// <returns></returns>
        public bool MenuUp()
        {
            // Between counts 21 and 30 the pad is not yet repeating every frame, so this stops
            // repeats and sets the count back to zero. After that Update has to climb past ten
            // again before repeats resume. The side effect is shared, so calling more than one
            // Menu direction in a frame resets the count for the others too.
            if (PreviousStateCount > 20) //Acceleration controls
            {
                PreviousStateCount = 0;
                return false;
            }


            //Keypad Up
            if (gamePadState.DPad.Up == ButtonState.Pressed)
            {
                if (previousState.DPad.Up == ButtonState.Released)
                    return true;
            }
            //Left Stick Up
            if (gamePadState.ThumbSticks.Left.Y > .1f)
            {
                // Hysteresis: the stick counts as pushed above 0.1 but only as a new push if last
                // frame it was at or below 0.05. So a stick resting between the two values does
                // not fire over and over, and a wiped previousState (stick at zero) lets a held
                // stick repeat.
                if (previousState.ThumbSticks.Left.Y <= 0.05f)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Is pressing down on the d-pad or left stick?
        /// </summary>
        /// <returns></returns>
        public bool MenuDown()
        {
            if (PreviousStateCount > 20) //Acceleration controls
            {
                PreviousStateCount = 0;
                return false;
            }


            //Keypad Down
            if (gamePadState.DPad.Down == ButtonState.Pressed)
            {
                if (previousState.DPad.Down == ButtonState.Released)
                    return true;
            }
            //Left Stick Down
            if (gamePadState.ThumbSticks.Left.Y < -.1f)
            {
                // Mirror of MenuUp: pushed below -0.1, and a new push only if last frame it was at
                // or above -0.05.
                if (previousState.ThumbSticks.Left.Y >= -0.05f)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Is pressing left on the d-pad or left stick?
        /// </summary>
        /// <returns></returns>
        public bool MenuLeft()
        {
            if (PreviousStateCount > 20) //Acceleration controls
            {
                PreviousStateCount = 0;
                return false;
            }

            //Keypad Left
            if (gamePadState.DPad.Left == ButtonState.Pressed)
            {
                if (previousState.DPad.Left == ButtonState.Released)
                    return true;
            }
            //Left Stick Left
            if (gamePadState.ThumbSticks.Left.X < -.1f)
            {
                // Same hysteresis on the X axis. Left needs below -0.1 now and at or above -0.05
                // last frame.
                if (previousState.ThumbSticks.Left.X >= -0.05f)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Is pressing right on the d-pad or left stick?
        /// </summary>
        /// <returns></returns>
        public bool MenuRight()
        {
            if (PreviousStateCount > 20) //Acceleration controls
            {
                PreviousStateCount = 0;
                return false;
            }

            //Keypad Right
            if (gamePadState.DPad.Right == ButtonState.Pressed)
            {
                if (previousState.DPad.Right == ButtonState.Released)
                    return true;
            }
            //Left Stick Right
            if (gamePadState.ThumbSticks.Left.X > .1f)
            {
                // Right needs above 0.1 now and at or below 0.05 last frame.
                if (previousState.ThumbSticks.Left.X <= 0.05f)
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Is pressing A?
        /// </summary>
        /// <returns></returns>
        public bool MenuA()
        {
            //A Button
            if (gamePadState.Buttons.A == ButtonState.Pressed)
            {
                if (previousState.Buttons.A == ButtonState.Released)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Is pressing B?
        /// </summary>
        /// <returns></returns>
        public bool MenuB()
        {
            //B Button
            if (gamePadState.Buttons.B == ButtonState.Pressed)
            {
                if (previousState.Buttons.B == ButtonState.Released)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Is pressing Start?
        /// </summary>
        /// <returns></returns>
        public bool MenuStart()
        {
            //Start Button
            if (gamePadState.Buttons.Start == ButtonState.Pressed)
            {
                if (previousState.Buttons.Start == ButtonState.Released)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Is pressing Back?
        /// </summary>
        /// <returns></returns>
        public bool MenuBack()
        {
            //Back Button
            if (gamePadState.Buttons.Back == ButtonState.Pressed)
            {
                if (previousState.Buttons.Back == ButtonState.Released)
                    return true;
            }
            return false;
        }

        #endregion

    }
}
