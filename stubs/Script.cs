// Stand-in for the game's script host (ScriptHookVDotNet v2 API): the members that Main calls, and
// PressKey, by which the host (here the example and the tests) delivers a key press to a script.
using System;
using System.Windows.Forms;

namespace GTA
{
    public abstract class Script
    {
#pragma warning disable CS0067 // the host raises Tick every Interval ms; nothing here runs a frame loop
        public event EventHandler Tick;
#pragma warning restore CS0067
        public event KeyEventHandler KeyDown;

        public int Interval { get; set; }

        // Returns at once: the game's clock moves on by ms at the game's time scale.
        public static void Wait(int ms)
        {
            Game.GameTime += (int)System.Math.Round(ms * Game.TimeScale);
        }

        public void PressKey(Keys key)
        {
            KeyDown?.Invoke(this, new KeyEventArgs(key));
        }
    }
}

namespace GTA.Native
{
    internal static class Function
    {
    }
}
