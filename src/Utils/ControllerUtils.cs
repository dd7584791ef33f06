/*
 * Turns the raw state of one input device into per-frame action flags for the rest of the game to
 * read. DetectController chooses the device: a connected gamepad showing Start or A, or, only
 * while nothing is detected yet, a keyboard showing Enter or Space. Update must then run once per
 * frame; it clears every flag and refills them from that one device. Confirm, cancel and upgrade
 * are edge-triggered through the *_released latches, which persist between calls, while skip,
 * build, power and the direction flags stay true for as long as their input is held. Until
 * detection succeeds, Update leaves every flag false.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Utils
{
    public class ControllerUtils
    {
        protected bool is_gamepad;
        /// <summary>
        /// Update reads only this pad, so other pads are ignored once one is chosen.
        /// </summary>
        public PlayerIndex player_index;
        /// <summary>
        /// This class only ever sets it to true; once true, DetectController stops checking the
        /// keyboard and Update starts producing flags.
        /// </summary>
        public bool detected = false;
        /// <summary>
        /// Recomputed each Update: true only on calls where the chosen pad reports not connected.
        /// detected stays true, so input resumes from the same player_index when the pad reports
        /// connected again.
        /// </summary>
        public bool disconnected = false;

        public bool hard_confirm = false;

        /// <summary>
        /// confirm, cancel and upgrade are true for one Update per press; skip is true on every
        /// call its button is held.
        /// </summary>
        public bool confirm = false;
        public bool cancel = false;
        public bool upgrade = false;
        public bool skip = false;

        /// <summary>
        /// Left stick or D-pad, WASD on keyboard; each axis yields at most one flag, with up
        /// winning over down and left over right.
        /// </summary>
        public bool up = false;
        public bool down = false;
        public bool left = false;
        public bool right = false;

        /// <summary>
        /// Right stick only, arrow keys on keyboard; the D-pad never feeds these.
        /// </summary>
        public bool navup = false;
        public bool navdown = false;
        public bool navleft = false;
        public bool navright = false;

        /// <summary>
        /// Left trigger or left Shift wins when both are held, so build and power are never true
        /// together.
        /// </summary>
        public bool build = false;
        public bool power = false;

        /// <summary>
        /// Stick deflection, as a fraction of full travel, that must be exceeded before a direction
        /// counts: Left.Y of 0.5 gives up, 0.2 gives nothing, -0.4 gives down.
        /// </summary>
        protected float sensitivity = 0.33f;

        /// <summary>
        /// True while every input mapped to the action is up. A press fires the action and clears
        /// the latch, and Update sets it again only after all those inputs are seen up. They start
        /// true, so a button still held from DetectController fires on the first Update.
        /// </summary>
        protected bool confirm_released = true;
        protected bool cancel_released = true;
        protected bool upgrade_released = true;

        public ControllerUtils() {
        
        }

        public void DetectController()
        {
            // The loop does not stop at a match, so if several pads show Start or A on one call,
            // the highest index wins.
            for (PlayerIndex x = PlayerIndex.One; x <= PlayerIndex.Four; x += 1)
            {
                GamePadState state = GamePad.GetState(x);
                if (state.IsConnected && (state.Buttons.Start == ButtonState.Pressed || state.Buttons.A == ButtonState.Pressed))
                {
                    is_gamepad = true;
                    player_index = x;
                    detected = true;
                }
            }

            // Skipped once anything has been detected, whether by a gamepad on this call or by
            // either device earlier.
            if (!detected && (Keyboard.GetState().IsKeyDown(Keys.Enter) || Keyboard.GetState().IsKeyDown(Keys.Space)))
            {
                is_gamepad = false;
                detected = true;
            }
        }

        public void Update()
        {
            // Every flag is cleared first, so a caller sees true only for input read on this call;
            // when nothing is detected or the pad is unplugged they all stay false.
            disconnected = false;

            // hard_confirm is a confirm that won't conflict with the gameplay buttons

            hard_confirm = false;

            confirm = false;
            cancel = false;
            upgrade = false;
            skip = false;

            up = false;
            down = false;
            left = false;
            right = false;

            navup = false;
            navdown = false;
            navleft = false;
            navright = false;

            build = false;
            power = false;

            if (detected)
            {
                if (is_gamepad)
                {
                    GamePadState gamepad_state = GamePad.GetState(player_index);
                    if (gamepad_state.IsConnected)
                    {
                        // Latches are restored before the press checks and from the same snapshot,
                        // so a button must be seen up on one call before pressing it can fire
                        // again on a later call.
                        if (!confirm_released && gamepad_state.Buttons.Start == ButtonState.Released && gamepad_state.Buttons.A == ButtonState.Released)
                        {
                            confirm_released = true;
                        }

                        if (!cancel_released && gamepad_state.Buttons.B == ButtonState.Released && gamepad_state.Buttons.Back == ButtonState.Released)
                        {
                            cancel_released = true;
                        }

                        if (!upgrade_released && gamepad_state.Buttons.X == ButtonState.Released)
                        {
                            upgrade_released = true;
                        }

                        // Must stay ahead of the confirm branch, which clears confirm_released;
                        // placed after it, hard_confirm could never be raised.
                        if (confirm_released && gamepad_state.Buttons.Start == ButtonState.Pressed)
                        {
                            hard_confirm = true;
                        }

                        // At most one of confirm, cancel, upgrade and skip per call, in that
                        // priority. A held confirm button keeps confirm_released false, so the
                        // chain falls through and a cancel press can still fire.
                        if (confirm_released && (gamepad_state.Buttons.Start == ButtonState.Pressed || gamepad_state.Buttons.A == ButtonState.Pressed))
                        {
                            confirm = true;
                            confirm_released = false;
                        }
                        else if (cancel_released && (gamepad_state.Buttons.B == ButtonState.Pressed || gamepad_state.Buttons.Back == ButtonState.Pressed))
                        {
                            cancel = true;
                            cancel_released = false;
                        }
                        else if (upgrade_released && gamepad_state.Buttons.X == ButtonState.Pressed)
                        {
                            upgrade = true;
                            upgrade_released = false;
                        }
                        else if (gamepad_state.Buttons.Y == ButtonState.Pressed)
                        {
                            skip = true;
                        }

                        // Any trigger value above zero counts; the sensitivity threshold is not
                        // applied here.
                        if (gamepad_state.Triggers.Left > 0)
                        {
                            build = true;
                        }
                        else if (gamepad_state.Triggers.Right > 0)
                        {
                            power = true;
                        }

                        if (gamepad_state.ThumbSticks.Left.Y > sensitivity || gamepad_state.DPad.Up == ButtonState.Pressed)
                        {
                            up = true;
                        }
                        else if (gamepad_state.ThumbSticks.Left.Y < -sensitivity || gamepad_state.DPad.Down == ButtonState.Pressed)
                        {
                            down = true;
                        }

                        if (gamepad_state.ThumbSticks.Left.X < -sensitivity || gamepad_state.DPad.Left == ButtonState.Pressed)
                        {
                            left = true;
                        }
                        else if (gamepad_state.ThumbSticks.Left.X > sensitivity || gamepad_state.DPad.Right == ButtonState.Pressed)
                        {
                            right = true;
                        }

                        if (gamepad_state.ThumbSticks.Right.Y > sensitivity)
                        {
                            navup = true;
                        }
                        else if (gamepad_state.ThumbSticks.Right.Y < -sensitivity)
                        {
                            navdown = true;
                        }

                        if (gamepad_state.ThumbSticks.Right.X < -sensitivity)
                        {
                            navleft = true;
                        }
                        else if (gamepad_state.ThumbSticks.Right.X > sensitivity)
                        {
                            navright = true;
                        }
                    }
                    else
                    {
                        // All flags stay cleared; the release latches keep their values.
                        disconnected = true;
                    }
                } 
                else
                {
                    // Same latch and priority rules as the gamepad branch: Enter or Space confirm
                    // (Enter alone also hard_confirm), Back cancel, E upgrade, Tab skip, left and
                    // right Shift build and power, WASD movement, arrow keys nav.
                    KeyboardState keyboard_state = Keyboard.GetState();

                    // Both confirm keys must be up, so holding Space and then pressing Enter does
                    // not fire confirm again.
                    if (!confirm_released && keyboard_state.IsKeyUp(Keys.Enter) && keyboard_state.IsKeyUp(Keys.Space))
                    {
                        confirm_released = true;
                    }

                    if (!cancel_released && keyboard_state.IsKeyUp(Keys.Back))
                    {
                        cancel_released = true;
                    }

                    if (!upgrade_released && keyboard_state.IsKeyUp(Keys.E))
                    {
                        upgrade_released = true;
                    }

                    if (confirm_released && keyboard_state.IsKeyDown(Keys.Enter))
                    {
                        hard_confirm = true;
                    }

                    if (confirm_released && (keyboard_state.IsKeyDown(Keys.Enter) || keyboard_state.IsKeyDown(Keys.Space)))
                    {
                        confirm = true;
                        confirm_released = false;
                    }
                    else if (cancel_released && keyboard_state.IsKeyDown(Keys.Back))
                    {
                        cancel = true;
                        cancel_released = false;
                    }
                    else if (upgrade_released && keyboard_state.IsKeyDown(Keys.E))
                    {
                        upgrade = true;
                        upgrade_released = false;
                    }
                    else if (keyboard_state.IsKeyDown(Keys.Tab))
                    {
                        skip = true;
                    }

                    if (keyboard_state.IsKeyDown(Keys.LeftShift))
                    {
                        build = true;
                    }
                    else if (keyboard_state.IsKeyDown(Keys.RightShift))
                    {
                        power = true;
                    }

                    if (keyboard_state.IsKeyDown(Keys.W))
                    {
                        up = true;
                    }
                    else if (keyboard_state.IsKeyDown(Keys.S))
                    {
                        down = true;
                    }

                    if (keyboard_state.IsKeyDown(Keys.A))
                    {
                        left = true;
                    }
                    else if (keyboard_state.IsKeyDown(Keys.D))
                    {
                        right = true;
                    }

                    if (keyboard_state.IsKeyDown(Keys.Up))
                    {
                        navup = true;
                    }
                    else if (keyboard_state.IsKeyDown(Keys.Down))
                    {
                        navdown = true;
                    }

                    if (keyboard_state.IsKeyDown(Keys.Left))
                    {
                        navleft = true;
                    }
                    else if (keyboard_state.IsKeyDown(Keys.Right))
                    {
                        navright = true;
                    }
                }
            }
        }
    }
}
