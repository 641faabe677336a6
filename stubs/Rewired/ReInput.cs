// Stand-in for Rewired's ReInput: the players and the fixed keyboard map that player 0 reads.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        // One action's keys: a button is held while a positive key is held; an axis is
        // +1 for a positive key, -1 for a negative key.
        internal sealed class Binding
        {
            public string Action;
            public KeyCode[] Positive;
            public KeyCode[] Negative;

            public Binding(string action, KeyCode[] positive, params KeyCode[] negative)
            {
                Action = action;
                Positive = positive;
                Negative = negative;
            }
        }

        // Player 0's keyboard map. Menus read Hori/Vert/Accept/Decline; flight reads
        // Throttle/Pitch/Yaw/Roll/Fire1/Fire2/LockOn/Cam*, so no key serves two actions on one screen.
        internal static readonly Binding[] KeyMap =
        {
            new Binding("Accept", new[] { KeyCode.Return, KeyCode.Space }),
            new Binding("Decline", new[] { KeyCode.Backspace }),
            new Binding("Pause", new[] { KeyCode.Escape, KeyCode.P }),
            new Binding("Hori", new[] { KeyCode.RightArrow }, KeyCode.LeftArrow),
            new Binding("Vert", new[] { KeyCode.UpArrow }, KeyCode.DownArrow),
            new Binding("Fire1", new[] { KeyCode.Z }),
            new Binding("Fire2", new[] { KeyCode.X }),
            new Binding("LockOn", new[] { KeyCode.C }),
            new Binding("Throttle", new[] { KeyCode.W }, KeyCode.S),
            new Binding("Pitch", new[] { KeyCode.R }, KeyCode.F),
            new Binding("Yaw", new[] { KeyCode.D }, KeyCode.A),
            new Binding("Roll", new[] { KeyCode.E }, KeyCode.Q),
            new Binding("CamHori", new[] { KeyCode.L }, KeyCode.J),
            new Binding("CamVert", new[] { KeyCode.I }, KeyCode.K),
            new Binding("ZoomCam", new[] { KeyCode.V }),
            new Binding("ToggleCam", new[] { KeyCode.T }),
            new Binding("ToggleControls", new[] { KeyCode.Tab }),
            new Binding("Assent", new[] { KeyCode.Y }),
            new Binding("Dissent", new[] { KeyCode.N }),
        };

        /// <summary>The keyboard map as text, one action a line, for --help and the README.</summary>
        public static string KeyMapText
        {
            get
            {
                var sb = new StringBuilder();
                foreach (Binding b in KeyMap)
                {
                    string keys = string.Join(", ", b.Positive);
                    if (b.Negative.Length > 0)
                    {
                        keys = string.Join(", ", b.Negative) + " (-) / " + keys + " (+)";
                    }
                    sb.AppendLine(b.Action.PadRight(16) + keys);
                }
                return sb.ToString();
            }
        }

        internal static Binding Find(string action)
        {
            foreach (Binding b in KeyMap)
            {
                if (b.Action == action) return b;
            }
            return null;
        }

        public static PlayerHelper players { get; } = new PlayerHelper();

        public sealed class PlayerHelper
        {
            private readonly Dictionary<int, Player> list = new Dictionary<int, Player>();

            /// <summary>Player 0 reads the keyboard; any other id is a player with no keys bound.</summary>
            public Player GetPlayer(int playerId)
            {
                if (!list.TryGetValue(playerId, out Player p))
                {
                    p = new Player(playerId, playerId == 0);
                    list[playerId] = p;
                }
                return p;
            }
        }
    }
}
