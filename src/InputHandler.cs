/*
 * Turns keyboard or gamepad arrow input into named actions that are called with a fixed lag. Each
 * processInput call polls the chosen source and records press and release edges in
 * immidiateInputActionStates. Each edge becomes a TimedAction due three ticks later, and applying
 * it sets inputActionStates. Every registered action whose state is on is then invoked once per
 * call. addAction must register "right_on", "left_on", "up_on" and "down_on" before the first
 * processInput, because polling indexes those keys directly.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Hampster_Raid
{
    /// <summary>
    /// Handles Inputs generalized from gamepad or keyboard
    /// </summary>
    class InputHandler
    {
        /// <summary>
        /// Selects which handler processInput polls each tick.
        /// </summary>
        public enum InputType { Controller, Keyboard, Network }

        /// <summary>
        /// Callbacks keyed by action name, filled only by addAction.
        /// </summary>
        private Dictionary<string, Action> inputActions;
        /// <summary>
        /// Delayed on/off state per action, the one that decides whether a callback fires.
        /// </summary>
        private Dictionary<string, bool> inputActionStates;

        /// <summary>
        /// Raw state as last seen by polling, used only to detect press and release edges so each
        /// edge is queued once.
        /// </summary>
        private Dictionary<string, bool> immidiateInputActionStates;
        private InputType inputType;
        private PlayerIndex playerIndex;
        /// <summary>
        /// Pending state changes, each applied on the first processInput whose currentTick has
        /// reached its DueTick.
        /// </summary>
        private Queue<TimedAction> timedActions;
        private int currentTick;

        /// <summary>
        /// Constructor for input 
        /// </summary>
        /// <param name="type">type of the input</param>
        /// <param name="pi">Player index of respectiv player</param>
        public InputHandler(InputType type, PlayerIndex pi)
        {
            inputType = type;
            inputActions = new Dictionary<string, Action>();
            timedActions = new Queue<TimedAction>();
            inputActionStates = new Dictionary<string, bool>();
            immidiateInputActionStates = new Dictionary<string, bool>();
            playerIndex = pi;
        }

        /// <summary>
        /// Processes all inputs and handles their Actions
        /// </summary>
        public void processInput()
        {
            switch (inputType)
            {
                case InputType.Controller:
                    handleController();
                    break;
                case InputType.Keyboard:
                    handleKeyboard();
                    break;
                case InputType.Network:
                    handleNetwork();
                    break;
            }

            // A press seen while currentTick is 5 is queued with DueTick 8. It stays queued
            // through ticks 5 to 7 and is applied at tick 8, so the callback first fires on that
            // call.
            if (timedActions.Count > 0)
            {
                // Not-yet-due entries are moved to a new queue in their original order. Entries
                // for one action that fall due together are applied in queue order, so the later
                // edge wins.
                Queue<TimedAction> tmpTimedActions = new Queue<TimedAction>();
                while (timedActions.Count > 0)
                {
                    TimedAction cTimedAction = timedActions.Dequeue();
                    if (cTimedAction.DueTick <= currentTick)
                    {
                        inputActionStates[cTimedAction.Action] = cTimedAction.IsOn;
                    }
                    else
                    {
                        tmpTimedActions.Enqueue(cTimedAction); // keep the action alive
                    }
                }

                timedActions = tmpTimedActions;
            }

            // Runs after the timed actions are applied, so a change due this tick already counts.
            // A held key fires its callback on every call.
            foreach (var e in inputActions)
            {
                if (inputActionStates[e.Key])
                    inputActions[e.Key]();
            }

            // Counts calls to processInput; TimedAction.DueTick is a value of this count.
            currentTick++;
        }

        /// <summary>
        /// Adds an action with specific name to the corresponding name in the dictionary
        /// </summary>
        /// <param name="name">Name of the action (string)</param>
        /// <param name="action">Action to be called</param>
        public void addAction(string name, Action action)
        {
            // Dictionary.Add throws on a duplicate name. inputActions is added first, so a
            // duplicate leaves the other two dictionaries unchanged.
            inputActions.Add(name, action);
            inputActionStates.Add(name, false);
            immidiateInputActionStates.Add(name, false);
        }


        //*********** PRIVATE METHODS *************
        #region Private Methods
        private void handleController()
        {
            handleControllerKey(GamePad.GetState(playerIndex).DPad.Right, "right_on");
            handleControllerKey(GamePad.GetState(playerIndex).DPad.Left, "left_on");
            handleControllerKey(GamePad.GetState(playerIndex).DPad.Up, "up_on");
            handleControllerKey(GamePad.GetState(playerIndex).DPad.Down, "down_on");
        }

        private void handleKeyboard()
        {
            handleKeyboardKey(Keys.Right, "right_on");
            handleKeyboardKey(Keys.Left, "left_on");
            handleKeyboardKey(Keys.Up, "up_on");
            handleKeyboardKey(Keys.Down, "down_on");
        }

        private void handleNetwork()
        {

        }

        /// <summary>
        /// Only a change from the last polled state is queued, so holding a key adds one entry and
        /// not one per tick.
        /// </summary>
        private void handleKeyboardKey(Keys key, string action)
        {
            if (Keyboard.GetState().IsKeyDown(key) && !immidiateInputActionStates[action])
            {
                // The three-tick lag is fixed here and in handleControllerKey.
                timedActions.Enqueue(new TimedAction(currentTick + 3, action, true));
                immidiateInputActionStates[action] = true;
            }
            if (Keyboard.GetState().IsKeyUp(key) && immidiateInputActionStates[action])
            {
                timedActions.Enqueue(new TimedAction(currentTick + 3, action, false));
                immidiateInputActionStates[action] = false;
            }
        }

        /// <summary>
        /// Does the same as handleKeyboardKey, but with the D-pad button state polled for
        /// playerIndex.
        /// </summary>
        private void handleControllerKey(ButtonState button, string action)
        {
            if (button == ButtonState.Pressed && !immidiateInputActionStates[action])
            {
                timedActions.Enqueue(new TimedAction(currentTick + 3, action, true));
                immidiateInputActionStates[action] = true;
            }
            if (button == ButtonState.Released && immidiateInputActionStates[action])
            { 
                timedActions.Enqueue(new TimedAction(currentTick + 3, action, false));
                immidiateInputActionStates[action] = false;
            }
        }
        #endregion

        /// <summary>
        /// private subclass to create input actions
        /// </summary>
        private class TimedAction
        {
            /// <summary>
            /// The InputHandler.currentTick from which the action takes effect.
            /// </summary>
            private int dueTick;
            private string action;
            private bool isOn;

            public TimedAction(int dueTick, string action, bool isOn)
            {
                DueTick = dueTick;
                Action = action;
                IsOn = isOn;
            }

            public int DueTick
            {
                get
                {
                    return dueTick;
                }

                set
                {
                    dueTick = value;
                }
            }

            public string Action
            {
                get
                {
                    return action;
                }

                set
                {
                    action = value;
                }
            }

            public bool IsOn
            {
                get
                {
                    return isOn;
                }

                set
                {
                    isOn = value;
                }
            }
        }
    }
}
