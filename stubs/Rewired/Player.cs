// Stand-in for Rewired's Player: reads actions from the Input stand-in through ReInput's key map.
using System;
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        private readonly bool keyboard;

        internal Player(int id, bool keyboard)
        {
            this.id = id;
            this.keyboard = keyboard;
        }

        public int id { get; }

        // Buttons (and the positive side of an axis) as Rewired gives them.
        public bool GetButton(string actionName) => Any(actionName, false, Input.GetKey);

        public bool GetButtonDown(string actionName) => Any(actionName, false, Input.GetKeyDown);

        public float GetAxisRaw(string actionName)
        {
            return (Any(actionName, false, Input.GetKey) ? 1f : 0f) - (Any(actionName, true, Input.GetKey) ? 1f : 0f);
        }

        // Keyboard axes are not smoothed here.
        public float GetAxis(string actionName) => GetAxisRaw(actionName);

        private bool Any(string actionName, bool negative, Func<KeyCode, bool> test)
        {
            ReInput.Binding b = keyboard ? ReInput.Find(actionName) : null;
            if (b == null) return false;
            foreach (KeyCode k in negative ? b.Negative : b.Positive)
            {
                if (test(k)) return true;
            }
            return false;
        }
    }
}
