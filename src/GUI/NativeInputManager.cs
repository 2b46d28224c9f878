using GTA;
using GTA.Native;
using System;
using System.Runtime.CompilerServices;

namespace valsatro.GUI
{
    class NativeInputManager : Script
    {
        /// <summary>
        /// One counter per control index from 0 to 254; indexes 255 and above go out of range.
        /// </summary>
        public static int[] InputHoldLengths = new int[0xFF];
        public static int[] InputBlockDelays = new int[0xFF];

        public NativeInputManager()
        {
            Tick += OnTick;
        }

        void OnTick(object sender, EventArgs e)
        {
            for (int i = 0; i < 0xFF; i++)
            {
                // A control value of 127 is treated as neutral; any other value counts as held.
                var state = Function.Call<int>(Hash.GET_CONTROL_VALUE, 0, i) - 127;
                if (state > 0 || state < 0)
                {
                    InputHoldLengths[i]++;
                }
                else
                {
                    InputHoldLengths[i] = 0;
                }

                // A negative delay counts up toward zero, disabling the control for that many
                // ticks.
                if (InputBlockDelays[i] < 0)
                {
                    Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, i);
                    InputBlockDelays[i]++;
                }
            }
        }

        /// <summary>
        /// Disables an input for a shorter amount of time than Game.DisableControlAction.
        /// </summary>
        /// <param name="index">The input to disable</param>
        /// <param name="disableTicks">How long to disable the input for</param>
        public static void DisableControlForTicks(int index, int disableTicks)
        {
            InputBlockDelays[index] = -disableTicks;
        }

        /// <summary>
        /// Returns true if a control action is being held for the specified amount of ticks
        /// </summary>
        /// <param name="index">The control to check</param>
        /// <param name="holdLength">How many ticks the key has to be held down for</param>
        /// <returns>Wether or not the key has been held down for the specified amount of ticks</returns>
        public static bool IsControlHeldDown(int index, int holdLength)
        {
            return InputHoldLengths[index] > holdLength;
        }

        /// <summary>
        /// Returns true if the specified input action just started
        /// </summary>
        /// <param name="index">The control to check</param>
        /// <returns>Wether or not the specific control action has JUST been pressed</returns>
        public static bool IsControlJustPressed(int index)
        {
            // True only on the first tick of a hold.
            return InputHoldLengths[index] == 1;
        }
        
        /// <summary>
        /// Checks and returns true when a control is just pressed, after which it then returns true with the holdLength parameter
        /// </summary>
        /// <param name="index">The control to check</param>
        /// <param name="holdLength">How many ticks the key has to be held down for before returning true again</param>
        /// <returns></returns>
        public static bool IsControlJustPressedAndHold(int index, int holdLength)
        {
            // After holdLength ticks it repeats every fourth tick; for example holdLength 20 fires
            // at 24, 28, 32.
            return InputHoldLengths[index] == 1 || ((InputHoldLengths[index] > holdLength) && (InputHoldLengths[index] % 4 == 0));
        }
    }
}
