// Stand-in for Unity's Input, Touch and TouchPhase: one pointer (mouse button 0, "Fire1", a single touch) or several fingers, set by the host.
using System;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        static Vector3 nextPosition, position;
        static bool nextHeld, held, wasHeld;
        static Vector3[] nextTouches = new Vector3[0], fingers = new Vector3[0], lastFingers = new Vector3[0];

        // Host side: where the pointer is and whether it is pressed, taken at the start of the next frame.
        public static void SetPointer(Vector3 screenPosition, bool pressed) { nextPosition = screenPosition; nextHeld = pressed; }
        public static void ReleasePointer() { nextHeld = false; }
        // Host side: several fingers on the screen at once from the next frame (a pinch); no positions lifts them all.
        public static void SetTouches(params Vector3[] screenPositions) { nextTouches = screenPositions; }

        // Forgets the pointer and the physics world's contacts and clicks (Engine.Reset calls it).
        public static void Reset()
        {
            nextPosition = position = Vector3.zero;
            nextHeld = held = wasHeld = false;
            nextTouches = fingers = lastFingers = new Vector3[0];
            PhysicsWorld.Clear();
        }

        internal static void BeginFrame()
        {
            wasHeld = held;
            position = nextPosition;
            held = nextHeld;
            lastFingers = fingers;
            fingers = nextTouches.Length > 0 ? nextTouches : held ? new[] { position } : new Vector3[0];
        }

        public static Vector3 mousePosition => position;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && held && !wasHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && !held && wasHeld;
        public static bool GetButton(string name) => name == "Fire1" && GetMouseButton(0);
        public static bool GetButtonDown(string name) => name == "Fire1" && GetMouseButtonDown(0);
        public static bool GetButtonUp(string name) => name == "Fire1" && GetMouseButtonUp(0);

        public static int touchCount => Math.Max(fingers.Length, lastFingers.Length);
        public static Touch[] touches { get { Touch[] all = new Touch[touchCount]; for (int i = 0; i < all.Length; i++) all[i] = GetTouch(i); return all; } }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchCount) throw new ArgumentException("Index out of bounds.");
            bool down = index < fingers.Length, was = index < lastFingers.Length;
            Vector3 at = down ? fingers[index] : lastFingers[index];
            TouchPhase phase = !down ? TouchPhase.Ended : !was ? TouchPhase.Began : at != lastFingers[index] ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { position = at, deltaPosition = down && was ? (Vector2)(at - lastFingers[index]) : Vector2.zero, phase = phase };
        }
    }
}
