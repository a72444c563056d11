// Stand-in for the game's script host (ScriptHookVDotNet v2 API): the game, its world and its people,
// with what the example and the tests need to set a scene and read it back.
using System.Collections.Generic;
using System.Linq;
using GTA.Math;

namespace GTA
{
    public static class Game
    {
        public static Player Player { get; } = new Player();

        public static float TimeScale { get; set; } = 1f;

        // The game's own time in ms, moved on by Script.Wait.
        public static int GameTime { get; internal set; }
    }

    public class Player
    {
        public Ped Character { get; set; }
    }

    public static class World
    {
        private static readonly List<Ped> peds = new List<Ped>();

        public static Ped CreatePed(Vector3 position)
        {
            var ped = new Ped { Position = position };
            peds.Add(ped);
            return ped;
        }

        public static void Delete(Ped ped)
        {
            peds.Remove(ped);
        }

        // Every person within radius of ped, ped left out, in the order they were made.
        public static Ped[] GetNearbyPeds(Ped ped, float radius)
        {
            return peds.Where(p => p != ped && Distance(p.Position, ped.Position) <= radius).ToArray();
        }

        private static float Distance(Vector3 a, Vector3 b)
        {
            return (float)System.Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y) + (a.Z - b.Z) * (a.Z - b.Z));
        }
    }

    public class Ped
    {
        public Vector3 Position { get; set; }

        // Degrees, 0 facing +Y, turning anticlockwise.
        public float Heading { get; set; }

        public Vector3 ForwardVector
        {
            get
            {
                double h = Heading * System.Math.PI / 180;
                return new Vector3((float)-System.Math.Sin(h), (float)System.Math.Cos(h), 0f);
            }
        }

        public bool IsAlive { get; private set; } = true;
        public bool IsSprinting { get; set; }
        public bool IsPersistent { get; set; }
        public bool AlwaysKeepTask { get; set; }
        public bool IsNoLongerNeeded { get; private set; }
        public bool InVehicle { get; set; }
        public Tasks Task { get; } = new Tasks();

        public bool IsInVehicle()
        {
            return InVehicle;
        }

        public void Kill()
        {
            IsAlive = false;
        }

        /// <summary>
        /// Here this only sets the flag and the person stays in the list; the game itself never
        /// removes them.
        /// </summary>
        public void MarkAsNoLongerNeeded()
        {
            IsNoLongerNeeded = true;
        }
    }

    // What a person was last told to do.
    public class Tasks
    {
        public string AnimationDictionary { get; private set; }
        public string AnimationName { get; private set; }
        public int StandStillDuration { get; private set; }

        public void ClearAllImmediately()
        {
            AnimationDictionary = null;
            AnimationName = null;
            StandStillDuration = 0;
        }

        public void StandStill(int duration)
        {
            StandStillDuration = duration;
        }

        /// <summary>
        /// This stub keeps only the dictionary and name and ignores speed, duration, lastAnimation
        /// and playbackRate, unlike the real method, which hands them all to the game's animation
        /// task; nothing here ends an animation after its duration.
        /// </summary>
        public void PlayAnimation(string animDict, string animName, float speed, int duration, bool lastAnimation, float playbackRate)
        {
            AnimationDictionary = animDict;
            AnimationName = animName;
        }
    }
}

namespace GTA.Math
{
    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static Vector3 operator *(Vector3 v, float scale)
        {
            return new Vector3(v.X * scale, v.Y * scale, v.Z * scale);
        }
    }
}
