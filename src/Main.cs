/*
 * Reads a key binding and three options from an INI file in the scripts folder, then acts only
 * when that key is pressed. On each press it takes the first ped found within 7 units of the
 * player. It moves that ped in front of the player, facing back toward them, and plays a paired
 * slap animation on both. It then kills the ped after a fixed wait. Slap picks the forehand (1) or
 * backhand (2) player clip, IsRandom replaces that choice with a coin flip on each press, and
 * IsSlowMotion slows game time at the start of the sequence. The tick handler is empty, so all the
 * work runs inside the key handler, which stays blocked in Script.Wait until the sequence ends.
 */
using System;
using System.Windows.Forms;

using GTA;
using GTA.Native;
using GTA.Math;

public partial class Main : Script
    {
        /// <summary>
        /// Sets the defaults first, then reads the INI file with GetValue, passing the same
        /// defaults. A key missing from the file therefore leaves Slap at 1, both flags off and the
        /// trigger key at J.
        /// </summary>
        public Main()
        {
            IsRandom = false;
            IsSlowMotion = false;
            Slap = 1;

            // IniFile
            IniSettings = ScriptSettings.Load("scripts\\BitchSlap.ini");

            // Event
            Tick += OnTick;
            KeyDown += OnKeyDown;

            // Script
            Interval = 1;
            // Slap is only compared with 1 and 2 below. With IsRandom off, any other value makes
            // the key press do nothing.
            Slap = IniSettings.GetValue<int>("Settings", "Slap", 1);
            IsSlowMotion = IniSettings.GetValue<bool>("Settings", "IsSlowMotion", false);
            // When IsRandom is true, Slap is never read during a key press and the clip is chosen
            // at random instead.
            IsRandom = IniSettings.GetValue<bool>("Settings", "IsRandom", false);

            // Controls
            DoBitchSlap = IniSettings.GetValue<Keys>("Controls", "BitchSlap", Keys.J);
        }

        // OnTick
        void OnTick(object sender, EventArgs e)
        {
        }

        // OnKeyDown
        void OnKeyDown(object sender, KeyEventArgs e)
        {
            // KeyCode excludes modifier keys, so a press with Shift or Ctrl held still matches the
            // configured key.
            if (e.KeyCode == DoBitchSlap)
            {
                // Searches a radius of 7 around the player character. If the returned array is
                // empty, the press is ignored.
                var peds = World.GetNearbyPeds(Game.Player.Character, 7);
                if (peds.Length > 0)
                {
                    // Uses the first array element as the target; the code does not sort the peds
                    // by distance.
                    Ped closestPed = peds[0];

                    // Random Slap 
                    if (IsRandom)
                    {
                        Random rng = new Random();
                        // Next(1, 3) excludes its upper bound, so the result is 1 or 2, each about
                        // half the time. A 1 plays the forehand clip and a 2 plays the backhand
                        // clip.
                        randomSlapChance = rng.Next(1, 3);
                        if (randomSlapChance == 1)
                        {
                            // Every branch repeats this guard: the ped must be on foot and alive,
                            // and the player must not be sprinting. IsSlowMotion only picks
                            // between two otherwise matching sequences.
                            if (!closestPed.IsInVehicle() && (!Game.Player.Character.IsSprinting && closestPed.IsAlive) && IsSlowMotion == false)
                            {
                                // Persistence keeps the game from removing the ped while the
                                // script moves and animates it. It is released again right after
                                // the kill.
                                closestPed.IsPersistent = true;
                                // Drops whatever the ped was doing at once, so the teleport and
                                // the new task below are not overridden by its old behaviour.
                                closestPed.Task.ClearAllImmediately();
                                // Places the ped 1.35 units ahead of the player. Example: player
                                // at (10, 20, 30) facing +Y gives pos (10, 21.35, 30), and the ped
                                // is set to (10, 21.35, 29) after the Z offset.
                                Vector3 pos = Game.Player.Character.Position + Game.Player.Character.ForwardVector * 1.35f;
                                closestPed.Position = new Vector3(pos.X, pos.Y, pos.Z - 1f);
                                // Turns the ped to face the player. Example: a player heading of
                                // 90 gives -90, which is the same direction as 270, pointing back
                                // at the player.
                                closestPed.Heading = Game.Player.Character.Heading - 180f;
                                // A very long stand-still task together with AlwaysKeepTask keeps
                                // the ped in place instead of fleeing or reacting during the clip.
                                closestPed.Task.StandStill(999999);
                                closestPed.AlwaysKeepTask = true;
                                // The player and victim clips come from the same dictionary and
                                // start one after the other, so they play as a matched takedown
                                // pair.
                                Game.Player.Character.Task.PlayAnimation("melee@unarmed@streamed_variations", "plyr_takedown_front_slap", 8f, -1, false, 0f);
                                closestPed.Task.PlayAnimation("melee@unarmed@streamed_variations", "victim_takedown_front_slap", 8f, -1, false, 0f);
                                // Blocks this script for 1250 ms so the animation can play out
                                // before the ped dies. The key handler does not return until the
                                // wait ends.
                                Script.Wait(1250);
                                closestPed.Kill();
                                // After the kill, persistence is turned off and the ped is marked
                                // as no longer needed, so the game is free to clean up the body.
                                closestPed.IsPersistent = false;
                                closestPed.MarkAsNoLongerNeeded();
                                closestPed = null;
                            }
                            else if (!closestPed.IsInVehicle() && (!Game.Player.Character.IsSprinting && closestPed.IsAlive) && IsSlowMotion == true)
                            {
                                // A time scale of 0.15 runs the game at 15% of normal speed. It is
                                // set before the ped is moved, so the whole setup happens slowed.
                                Game.TimeScale = 0.15f;
                                closestPed.IsPersistent = true;
                                closestPed.Task.ClearAllImmediately();
                                Vector3 pos = Game.Player.Character.Position + Game.Player.Character.ForwardVector * 1.35f;
                                closestPed.Position = new Vector3(pos.X, pos.Y, pos.Z - 1f);
                                closestPed.Heading = Game.Player.Character.Heading - 180f;
                                closestPed.Task.StandStill(999999);
                                closestPed.AlwaysKeepTask = true;
                                Game.Player.Character.Task.PlayAnimation("melee@unarmed@streamed_variations", "plyr_takedown_front_slap", 8f, -1, false, 0f);
                                closestPed.Task.PlayAnimation("melee@unarmed@streamed_variations", "victim_takedown_front_slap", 8f, -1, false, 0f);
                                // The game stays slowed for a 3000 ms wait and is then restored to
                                // 1. The same 1250 ms wait as the normal path follows before the
                                // kill, so this path waits 4250 ms in all.
                                Script.Wait(3000);
                                Game.TimeScale = 1f;
                                Script.Wait(1250);
                                closestPed.Kill();
                                closestPed.IsPersistent = false;
                                closestPed.MarkAsNoLongerNeeded();
                                closestPed = null;
                            }
                            else
                            {
                                // A failed guard ends the press with no effect on the ped or the
                                // player.
                                closestPed = null;
                            }
                        }
                        // randomSlapChance already holds 1 or 2 from above, so only one of the two
                        // random blocks runs on any press.
                        if (randomSlapChance == 2)
                        {
                            if (!closestPed.IsInVehicle() && (!Game.Player.Character.IsSprinting && closestPed.IsAlive) && IsSlowMotion == false)
                            {
                                // Temp Persistant
                                closestPed.IsPersistent = true;
                                closestPed.Task.ClearAllImmediately();
                                Vector3 pos = Game.Player.Character.Position + Game.Player.Character.ForwardVector * 1.35f;
                                closestPed.Position = new Vector3(pos.X, pos.Y, pos.Z - 1f);
                                closestPed.Heading = Game.Player.Character.Heading - 180f;
                                closestPed.Task.StandStill(999999);
                                closestPed.AlwaysKeepTask = true;
                                // Only the player clip differs from the forehand variant; the
                                // victim clip is the same in both.
                                Game.Player.Character.Task.PlayAnimation("melee@unarmed@streamed_variations", "plyr_takedown_front_backslap", 8f, -1, false, 0f);
                                closestPed.Task.PlayAnimation("melee@unarmed@streamed_variations", "victim_takedown_front_slap", 8f, -1, false, 0f);
                                Script.Wait(1250);
                                closestPed.Kill();
                                closestPed.IsPersistent = false;
                                closestPed.MarkAsNoLongerNeeded();
                                closestPed = null;
                            }
                            else if (!closestPed.IsInVehicle() && (!Game.Player.Character.IsSprinting && closestPed.IsAlive) && IsSlowMotion == true)
                            {
                                // Uses the same slow-motion timing as the forehand path: 3000 ms
                                // slowed, restore, then 1250 ms before the kill.
                                Game.TimeScale = 0.15f;
                                closestPed.IsPersistent = true;
                                closestPed.Task.ClearAllImmediately();
                                Vector3 pos = Game.Player.Character.Position + Game.Player.Character.ForwardVector * 1.35f;
                                closestPed.Position = new Vector3(pos.X, pos.Y, pos.Z - 1f);
                                closestPed.Heading = Game.Player.Character.Heading - 180f;
                                closestPed.Task.StandStill(999999);
                                closestPed.AlwaysKeepTask = true;
                                Game.Player.Character.Task.PlayAnimation("melee@unarmed@streamed_variations", "plyr_takedown_front_backslap", 8f, -1, false, 0f);
                                closestPed.Task.PlayAnimation("melee@unarmed@streamed_variations", "victim_takedown_front_slap", 8f, -1, false, 0f);
                                Script.Wait(3000);
                                Game.TimeScale = 1f;
                                Script.Wait(1250);
                                closestPed.Kill();
                                closestPed.IsPersistent = false;
                                closestPed.MarkAsNoLongerNeeded();
                                closestPed = null;
                            }
                            else
                            {
                                // The ped is left untouched when the guard fails.
                                closestPed = null;
                            }
                        }
                    }
                    // Slap Only
                    if (IsRandom == false && Slap == 1)
                    {
                        // Reached only with IsRandom off, so this path and the random path never
                        // both run on one press.
                        if (!closestPed.IsInVehicle() && (!Game.Player.Character.IsSprinting && closestPed.IsAlive) && IsSlowMotion == false)
                        {
                            closestPed.IsPersistent = true;
                            closestPed.Task.ClearAllImmediately();
                            Vector3 pos = Game.Player.Character.Position + Game.Player.Character.ForwardVector * 1.35f;
                            closestPed.Position = new Vector3(pos.X, pos.Y, pos.Z - 1f);
                            closestPed.Heading = Game.Player.Character.Heading - 180f;
                            closestPed.Task.StandStill(999999);
                            closestPed.AlwaysKeepTask = true;
                            Game.Player.Character.Task.PlayAnimation("melee@unarmed@streamed_variations", "plyr_takedown_front_slap", 8f, -1, false, 0f);
                            closestPed.Task.PlayAnimation("melee@unarmed@streamed_variations", "victim_takedown_front_slap", 8f, -1, false, 0f);
                            Script.Wait(1250);
                            closestPed.Kill();
                            closestPed.IsPersistent = false;
                            closestPed.MarkAsNoLongerNeeded();
                            closestPed = null;
                        }
                        else if (!closestPed.IsInVehicle() && (!Game.Player.Character.IsSprinting && closestPed.IsAlive) && IsSlowMotion == true)
                        {
                            // Same slowed sequence as in the random branch, always with the
                            // forehand clip.
                            Game.TimeScale = 0.15f;
                            closestPed.IsPersistent = true;
                            closestPed.Task.ClearAllImmediately();
                            Vector3 pos = Game.Player.Character.Position + Game.Player.Character.ForwardVector * 1.35f;
                            closestPed.Position = new Vector3(pos.X, pos.Y, pos.Z - 1f);
                            closestPed.Heading = Game.Player.Character.Heading - 180f;
                            closestPed.Task.StandStill(999999);
                            closestPed.AlwaysKeepTask = true;
                            Game.Player.Character.Task.PlayAnimation("melee@unarmed@streamed_variations", "plyr_takedown_front_slap", 8f, -1, false, 0f);
                            closestPed.Task.PlayAnimation("melee@unarmed@streamed_variations", "victim_takedown_front_slap", 8f, -1, false, 0f);
                            Script.Wait(3000);
                            Game.TimeScale = 1f;
                            Script.Wait(1250);
                            closestPed.Kill();
                            closestPed.IsPersistent = false;
                            closestPed.MarkAsNoLongerNeeded();
                            closestPed = null;
                        }
                        else
                        {
                            // Does nothing to the ped when it is in a vehicle or dead, or when the
                            // player is sprinting.
                            closestPed = null;
                        }
                    }
                    // Slap 2 always plays the backhand clip when random selection is off.
                    if (IsRandom == false && Slap == 2)
                    {
                        if (!closestPed.IsInVehicle() && (!Game.Player.Character.IsSprinting && closestPed.IsAlive) && IsSlowMotion == false)
                        {
                            closestPed.IsPersistent = true;
                            closestPed.Task.ClearAllImmediately();
                            Vector3 pos = Game.Player.Character.Position + Game.Player.Character.ForwardVector * 1.35f;
                            closestPed.Position = new Vector3(pos.X, pos.Y, pos.Z - 1f);
                            closestPed.Heading = Game.Player.Character.Heading - 180f;
                            closestPed.Task.StandStill(999999);
                            closestPed.AlwaysKeepTask = true;
                            Game.Player.Character.Task.PlayAnimation("melee@unarmed@streamed_variations", "plyr_takedown_front_backslap", 8f, -1, false, 0f);
                            closestPed.Task.PlayAnimation("melee@unarmed@streamed_variations", "victim_takedown_front_slap", 8f, -1, false, 0f);
                            Script.Wait(1250);
                            closestPed.Kill();
                            closestPed.IsPersistent = false;
                            closestPed.MarkAsNoLongerNeeded();
                            closestPed = null;
                        }
                        else if (!closestPed.IsInVehicle() && (!Game.Player.Character.IsSprinting && closestPed.IsAlive) && IsSlowMotion == true)
                        {
                            // Slowed backhand sequence; game time returns to normal before the
                            // final 1250 ms wait and the kill.
                            Game.TimeScale = 0.15f;
                            closestPed.IsPersistent = true;
                            closestPed.Task.ClearAllImmediately();
                            Vector3 pos = Game.Player.Character.Position + Game.Player.Character.ForwardVector * 1.35f;
                            closestPed.Position = new Vector3(pos.X, pos.Y, pos.Z - 1f);
                            closestPed.Heading = Game.Player.Character.Heading - 180f;
                            closestPed.Task.StandStill(999999);
                            closestPed.AlwaysKeepTask = true;
                            Game.Player.Character.Task.PlayAnimation("melee@unarmed@streamed_variations", "plyr_takedown_front_backslap", 8f, -1, false, 0f);
                            closestPed.Task.PlayAnimation("melee@unarmed@streamed_variations", "victim_takedown_front_slap", 8f, -1, false, 0f);
                            Script.Wait(3000);
                            Game.TimeScale = 1f;
                            Script.Wait(1250);
                            closestPed.Kill();
                            closestPed.IsPersistent = false;
                            closestPed.MarkAsNoLongerNeeded();
                            closestPed = null;
                        }
                        else
                        {
                            // The ped is not changed when the guard fails.
                            closestPed = null;
                        }
                    }
                }
            }
        }
    }
