// Does the host's part for Main: run from the folder that holds scripts/, it sets the scene, makes a
// Main, delivers each key name read from standard input as a key press and prints what happened.
using System;
using System.Globalization;
using System.Windows.Forms;
using GTA;
using GTA.Math;

static class Program
{
    static void Main()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Game.Player.Character = World.CreatePed(new Vector3(0f, 0f, 0f));
        Ped person = World.CreatePed(new Vector3(0f, 3f, 0f));
        var script = new global::Main();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Keys key;
            if (!Enum.TryParse(line.Trim(), true, out key) || !Enum.IsDefined(typeof(Keys), key))
            {
                Console.WriteLine("{0}: no key name, skipped", line);
                continue;
            }
            // Animations played before this press have ended.
            Game.Player.Character.Task.ClearAllImmediately();
            int start = Game.GameTime;
            script.PressKey(key);
            Console.WriteLine("{0}: player {1}, person {2}; person at ({3:0.00}, {4:0.00}, {5:0.00}) heading {6:0}, {7}{8}; clock +{9} ms, time scale {10}",
                key, Game.Player.Character.Task.AnimationName ?? "none", person.Task.AnimationName ?? "none",
                person.Position.X, person.Position.Y, person.Position.Z, person.Heading,
                person.IsAlive ? "alive" : "dead", person.IsNoLongerNeeded ? ", no longer needed" : "",
                Game.GameTime - start, Game.TimeScale);
            if (person.IsNoLongerNeeded)
            {
                // The host clears the person away, and a new one stands in front of the player.
                World.Delete(person);
                person = World.CreatePed(new Vector3(0f, 3f, 0f));
            }
        }
    }
}
