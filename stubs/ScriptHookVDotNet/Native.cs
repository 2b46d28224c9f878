// Stand-in for the game's ScriptHookVDotNet API (GTA.Native): calling natives and their arguments.
using System;

namespace GTA.Native
{
    /// <summary>
    /// Native calls go to the Natives table, not the game, and arguments keep their managed values,
    /// so entities and players stay objects instead of handles.
    /// </summary>
    public static class Function
    {
        public static void Call(Hash hash, params InputArgument[] arguments)
        {
            Natives.Call(hash, arguments);
        }

        public static T Call<T>(Hash hash, params InputArgument[] arguments)
        {
            return InputArgument.Convert<T>(Natives.Call(hash, arguments));
        }
    }

    public class InputArgument
    {
        internal object Value;

        internal InputArgument(object value)
        {
            Value = value;
        }

        internal static T Convert<T>(object value)
        {
            if (typeof(T) == typeof(string)) return (T)(object)(value as string ?? "");
            if (value == null) return default(T);
            if (value is T) return (T)value;
            return (T)System.Convert.ChangeType(value, typeof(T));
        }

        public static implicit operator InputArgument(bool value) { return new InputArgument(value); }
        public static implicit operator InputArgument(byte value) { return new InputArgument((int)value); }
        public static implicit operator InputArgument(int value) { return new InputArgument(value); }
        public static implicit operator InputArgument(float value) { return new InputArgument(value); }
        public static implicit operator InputArgument(string value) { return new InputArgument(value); }
        public static unsafe implicit operator InputArgument(int* value) { return new InputArgument(new IntPtr(value)); }
        public static unsafe implicit operator InputArgument(float* value) { return new InputArgument(new IntPtr(value)); }
        public static implicit operator InputArgument(Entity value) { return new InputArgument(value); }
        public static implicit operator InputArgument(Player value) { return new InputArgument(value); }
        public static implicit operator InputArgument(Blip value) { return new InputArgument(value.Handle); }
    }

    /// <summary>
    /// Receives what a native reports through its pointer argument.
    /// </summary>
    public class OutputArgument : InputArgument
    {
        /// <summary>
        /// Allocates no buffer in this stub, unlike ScriptHookVDotNet; its value comes from the
        /// Natives table.
        /// </summary>
        public OutputArgument() : base(null) { }

        public T GetResult<T>()
        {
            return Convert<T>(Value);
        }
    }

    public enum PedHash : uint
    {
        Michael = 225514697,
        Franklin = 2602752943,
        Trevor = 2608926626
    }

    /// <summary>
    /// The models the console and the tests spawn, valued by the game's model hash.
    /// </summary>
    public enum VehicleHash : uint
    {
        Adder = 3078201489,
        Akuma = 1672195559,
        Banshee = 3253274834,
        Bati = 4180675781,
        Infernus = 418536135,
        Sultan = 970598228,
        Zentorno = 2891838741
    }
}
