// Stand-in for Unity's Input, Touch and TouchPhase: one pointer (mouse button 0, "Fire1", a single touch) set by the host.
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
        static Vector3 nextPosition, position, lastPosition;
        static bool nextHeld, held, wasHeld;

        // Host side: where the pointer is and whether it is pressed, taken at the start of the next frame.
        public static void SetPointer(Vector3 screenPosition, bool pressed) { nextPosition = screenPosition; nextHeld = pressed; }
        public static void ReleasePointer() { nextHeld = false; }

        // Forgets the pointer and the physics world's contacts and clicks (Engine.Reset calls it).
        public static void Reset()
        {
            nextPosition = position = lastPosition = Vector3.zero;
            nextHeld = held = wasHeld = false;
            PhysicsWorld.Clear();
        }

        internal static void BeginFrame()
        {
            lastPosition = position;
            wasHeld = held;
            position = nextPosition;
            held = nextHeld;
        }

        public static Vector3 mousePosition => position;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && held && !wasHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && !held && wasHeld;
        public static bool GetButton(string name) => name == "Fire1" && GetMouseButton(0);
        public static bool GetButtonDown(string name) => name == "Fire1" && GetMouseButtonDown(0);
        public static bool GetButtonUp(string name) => name == "Fire1" && GetMouseButtonUp(0);

        public static int touchCount => held || wasHeld ? 1 : 0;
        public static Touch[] touches => touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) };

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchCount) throw new ArgumentException("Index out of bounds.");
            TouchPhase phase = !held ? TouchPhase.Ended : !wasHeld ? TouchPhase.Began : position != lastPosition ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { position = position, deltaPosition = wasHeld ? (Vector2)(position - lastPosition) : Vector2.zero, phase = phase };
        }
    }
}
